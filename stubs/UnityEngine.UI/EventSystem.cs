// Stand-in for UnityEngine.EventSystems (Unity engine): UIBehaviour, EventSystem selection and the work of its
// StandaloneInputModule (the axes and buttons that the driver sets for the keys and the pad), event data, handlers, ExecuteEvents.
using System.Collections.Generic;

namespace UnityEngine.EventSystems {
	public abstract class UIBehaviour : MonoBehaviour {
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}

	public class EventSystem : UIBehaviour {
		internal static EventSystem s_Current;
		GameObject m_CurrentSelected;
		bool m_SelectionGuard;

		// Unity's StandaloneInputModule with its default settings: the input names it reads, ten moves a second,
		// a held axis repeating after half a second.
		const string k_HorizontalAxis = "Horizontal", k_VerticalAxis = "Vertical", k_SubmitButton = "Submit", k_CancelButton = "Cancel";
		const float k_InputActionsPerSecond = 10f, k_RepeatDelay = 0.5f;
		float m_PrevActionTime;
		Vector2 m_LastMoveVector;
		int m_ConsecutiveMoveCount;
		bool m_MoveReleased = true;

		// The driver may add one; otherwise the first use makes one (a scene load destroys it, the next use makes another).
		public static EventSystem current {
			get {
				if(!s_Current) s_Current = new GameObject("EventSystem").AddComponent<EventSystem>();
				return s_Current;
			}
			set { s_Current = value; }
		}

		public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }

		public void SetSelectedGameObject(GameObject selected) {
			if(m_SelectionGuard) {
				Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
				return;
			}
			m_SelectionGuard = true;
			if(selected != m_CurrentSelected) {
				var data = new BaseEventData(this);
				ExecuteEvents.Execute(m_CurrentSelected, data, ExecuteEvents.deselectHandler);
				m_CurrentSelected = selected;
				ExecuteEvents.Execute(m_CurrentSelected, data, ExecuteEvents.selectHandler);
			}
			m_SelectionGuard = false;
		}

		void OnEnable() { s_Current = this; }

		// Each frame: the axes move the selection along its navigation, then Submit and Cancel go to the selected object.
		void Update() {
			if(s_Current != this) return;
			SendMoveEventToSelectedObject();
			SendSubmitEventToSelectedObject();
		}

		void SendSubmitEventToSelectedObject() {
			if(m_CurrentSelected == null) return;
			var data = new BaseEventData(this);
			if(Input.GetButtonDown(k_SubmitButton)) ExecuteEvents.Execute(m_CurrentSelected, data, ExecuteEvents.submitHandler);
			if(Input.GetButtonDown(k_CancelButton)) ExecuteEvents.Execute(m_CurrentSelected, data, ExecuteEvents.cancelHandler);
		}

		void SendMoveEventToSelectedObject() {
			float time = Time.unscaledTime;
			var movement = new Vector2(Input.GetAxisRaw(k_HorizontalAxis), Input.GetAxisRaw(k_VerticalAxis));
			if(movement == Vector2.zero) {
				m_ConsecutiveMoveCount = 0;
				m_MoveReleased = true;
				return;
			}
			// a fresh press always moves; a held axis waits out the delay, then repeats at the rate
			bool allow = m_MoveReleased;
			m_MoveReleased = false;
			bool similarDir = movement.x * m_LastMoveVector.x + movement.y * m_LastMoveVector.y > 0;
			if(!allow) {
				if(similarDir && m_ConsecutiveMoveCount == 1) allow = time > m_PrevActionTime + k_RepeatDelay;
				else allow = time > m_PrevActionTime + 1f / k_InputActionsPerSecond;
			}
			if(!allow) return;
			var data = new AxisEventData(this) { moveDir = DetermineMoveDirection(movement) };
			ExecuteEvents.Execute(m_CurrentSelected, data, ExecuteEvents.moveHandler);
			if(!similarDir) m_ConsecutiveMoveCount = 0;
			m_ConsecutiveMoveCount++;
			m_PrevActionTime = time;
			m_LastMoveVector = movement;
		}

		static MoveDirection DetermineMoveDirection(Vector2 v) {
			if(Mathf.Abs(v.x) > Mathf.Abs(v.y)) return v.x > 0 ? MoveDirection.Right : MoveDirection.Left;
			return v.y > 0 ? MoveDirection.Up : MoveDirection.Down;
		}
	}

	public enum MoveDirection { Left, Up, Right, Down, None }

	public class BaseEventData {
		protected readonly EventSystem m_EventSystem;
		public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
		public GameObject selectedObject {
			get { return m_EventSystem.currentSelectedGameObject; }
			set { m_EventSystem.SetSelectedGameObject(value); }
		}
	}

	public class AxisEventData : BaseEventData {
		public MoveDirection moveDir { get; set; }
		public AxisEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public class PointerEventData : BaseEventData {
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
	public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
	public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
	public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }
	public interface IMoveHandler : IEventSystemHandler { void OnMove(AxisEventData eventData); }

	// Sends an event to every active and enabled component of the target that handles it, as Unity's input module does.
	public static class ExecuteEvents {
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get { return (h, d) => h.OnPointerEnter((PointerEventData)d); } }
		public static EventFunction<IPointerExitHandler> pointerExitHandler { get { return (h, d) => h.OnPointerExit((PointerEventData)d); } }
		public static EventFunction<IPointerDownHandler> pointerDownHandler { get { return (h, d) => h.OnPointerDown((PointerEventData)d); } }
		public static EventFunction<IPointerUpHandler> pointerUpHandler { get { return (h, d) => h.OnPointerUp((PointerEventData)d); } }
		public static EventFunction<IPointerClickHandler> pointerClickHandler { get { return (h, d) => h.OnPointerClick((PointerEventData)d); } }
		public static EventFunction<ISelectHandler> selectHandler { get { return (h, d) => h.OnSelect(d); } }
		public static EventFunction<IDeselectHandler> deselectHandler { get { return (h, d) => h.OnDeselect(d); } }
		public static EventFunction<ISubmitHandler> submitHandler { get { return (h, d) => h.OnSubmit(d); } }
		public static EventFunction<ICancelHandler> cancelHandler { get { return (h, d) => h.OnCancel(d); } }
		public static EventFunction<IMoveHandler> moveHandler { get { return (h, d) => h.OnMove((AxisEventData)d); } }

		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler {
			if(target == null || !target.activeInHierarchy) return false;
			var handlers = new List<T>();
			foreach(var c in target.GetComponents<Component>())
				if(c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled)) handlers.Add(h);
			foreach(var h in handlers) functor(h, eventData);
			return handlers.Count > 0;
		}
	}
}
