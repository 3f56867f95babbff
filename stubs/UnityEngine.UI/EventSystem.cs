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

		// the input module's state: an axis held since the last move, and when a held axis moves the selection again
		bool m_AxisHeld;
		float m_NextMoveTime;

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

		// The input module's work each frame, by Unity's default input names: a press of Horizontal or Vertical moves the
		// selection (held, it moves again after half a second, then ten times a second); Submit and Cancel go to the selected object.
		void Update() {
			if(s_Current != this) return;
			var axes = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));
			if(axes == Vector2.zero) m_AxisHeld = false;
			else if(!m_AxisHeld || Time.unscaledTime >= m_NextMoveTime) {
				m_NextMoveTime = Time.unscaledTime + (m_AxisHeld ? 0.1f : 0.5f);
				m_AxisHeld = true;
				var dir = Mathf.Abs(axes.x) > Mathf.Abs(axes.y) ? (axes.x > 0 ? MoveDirection.Right : MoveDirection.Left) : (axes.y > 0 ? MoveDirection.Up : MoveDirection.Down);
				ExecuteEvents.Execute(m_CurrentSelected, new AxisEventData(this) { moveDir = dir }, ExecuteEvents.moveHandler);
			}
			if(Input.GetButtonDown("Submit")) ExecuteEvents.Execute(m_CurrentSelected, new BaseEventData(this), ExecuteEvents.submitHandler);
			if(Input.GetButtonDown("Cancel")) ExecuteEvents.Execute(m_CurrentSelected, new BaseEventData(this), ExecuteEvents.cancelHandler);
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
