// Stand-in for UnityEngine.UI Selectable, Navigation, Button, Slider, Scrollbar and InputField (Unity uGUI).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	[Serializable]
	public struct Navigation {
		public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }

		[SerializeField] Mode m_Mode;
		[SerializeField] Selectable m_SelectOnUp;
		[SerializeField] Selectable m_SelectOnDown;
		[SerializeField] Selectable m_SelectOnLeft;
		[SerializeField] Selectable m_SelectOnRight;

		public Mode mode { get { return m_Mode; } set { m_Mode = value; } }
		public Selectable selectOnUp { get { return m_SelectOnUp; } set { m_SelectOnUp = value; } }
		public Selectable selectOnDown { get { return m_SelectOnDown; } set { m_SelectOnDown = value; } }
		public Selectable selectOnLeft { get { return m_SelectOnLeft; } set { m_SelectOnLeft = value; } }
		public Selectable selectOnRight { get { return m_SelectOnRight; } set { m_SelectOnRight = value; } }
	}

	public class Selectable : UIBehaviour, IMoveHandler {
		[SerializeField] Navigation m_Navigation = new Navigation { mode = Navigation.Mode.Automatic };
		[SerializeField] bool m_Interactable = true;
		[SerializeField] Graphic m_TargetGraphic;

		public Navigation navigation { get { return m_Navigation; } set { m_Navigation = value; } }
		public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }
		public Image image { get { return m_TargetGraphic as Image; } set { m_TargetGraphic = value; } }

		// Turning it off while selected drops the selection, as in Unity.
		public bool interactable {
			get { return m_Interactable; }
			set {
				m_Interactable = value;
				var es = EventSystem.s_Current;
				if(!value && es && es.currentSelectedGameObject == gameObject) es.SetSelectedGameObject(null);
			}
		}

		protected virtual void Awake() {
			if(m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>();
		}

		// The input module's move: the selection goes to the active neighbour in that direction.
		public virtual void OnMove(AxisEventData eventData) {
			Selectable next;
			switch(eventData.moveDir) {
				case MoveDirection.Left: next = Neighbour(m_Navigation.selectOnLeft, Navigation.Mode.Horizontal, Vector3.left); break;
				case MoveDirection.Right: next = Neighbour(m_Navigation.selectOnRight, Navigation.Mode.Horizontal, Vector3.right); break;
				case MoveDirection.Up: next = Neighbour(m_Navigation.selectOnUp, Navigation.Mode.Vertical, Vector3.up); break;
				case MoveDirection.Down: next = Neighbour(m_Navigation.selectOnDown, Navigation.Mode.Vertical, Vector3.down); break;
				default: return;
			}
			if(next != null && next.IsActive()) eventData.selectedObject = next.gameObject;
		}

		// Explicit: the linked one. A mode that allows this axis: of the other interactable ones ahead in that direction,
		// the nearest, each step sideways counting against it.
		Selectable Neighbour(Selectable link, Navigation.Mode axis, Vector3 dir) {
			if(m_Navigation.mode == Navigation.Mode.Explicit) return link;
			if((m_Navigation.mode & axis) == 0) return null;
			dir = transform.rotation * dir;
			Selectable nearest = null;
			float least = float.MaxValue;
			foreach(var other in FindObjectsOfType<Selectable>()) {
				if(other == this || !other.IsActive() || !other.interactable || other.navigation.mode == Navigation.Mode.None) continue;
				// Offsets run between transform positions here; Unity measures from the point on
				// this rect's edge in the move direction to each other rect's centre.
				Vector3 offset = other.transform.position - transform.position;
				float ahead = Vector3.Dot(offset, dir);
				if(ahead <= 0f) continue;
				float cost = offset.sqrMagnitude / ahead;
				if(cost < least) { least = cost; nearest = other; }
			}
			return nearest;
		}
	}

	// A driver presses it with ExecuteEvents.Execute(go, data, ExecuteEvents.pointerClickHandler / submitHandler).
	public class Button : Selectable, IPointerClickHandler, ISubmitHandler {
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } }

		void Press() {
			if(!IsActive() || !interactable) return;
			m_OnClick.Invoke();
		}

		/// <summary>
		/// Every click presses here; Unity's Button returns early on clicks by any but the left
		/// pointer button.
		/// </summary>
		public virtual void OnPointerClick(PointerEventData eventData) { Press(); }
		public virtual void OnSubmit(BaseEventData eventData) { Press(); }
	}

	public class Slider : Selectable {
		[SerializeField] RectTransform m_FillRect;
		[SerializeField] float m_MinValue = 0f;
		[SerializeField] float m_MaxValue = 1f;
		[SerializeField] float m_Value;

		public RectTransform fillRect { get { return m_FillRect; } set { m_FillRect = value; } }
		public float minValue { get { return m_MinValue; } set { m_MinValue = value; this.value = m_Value; } }
		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; this.value = m_Value; } }
		/// <summary>
		/// Only clamps here; Unity's Slider also rounds when wholeNumbers is set, raises
		/// onValueChanged on a change and resizes fillRect.
		/// </summary>
		public virtual float value { get { return m_Value; } set { m_Value = Mathf.Clamp(value, m_MinValue, m_MaxValue); } }
	}

	public class Scrollbar : Selectable {
		[SerializeField] float m_Size = 0.2f;
		public float size { get { return m_Size; } set { m_Size = Mathf.Clamp01(value); } }
	}

	// Typing: while focused (ActivateInputField), each frame's Input.inputString is typed in; '\b' deletes, Enter ends the edit.
	public class InputField : Selectable, IDeselectHandler {
		[Serializable]
		public class SubmitEvent : UnityEvent<string> { }

		[SerializeField] string m_Text = "";
		[SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
		bool m_AllowInput;

		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public SubmitEvent onEndEdit { get { return m_OnEndEdit; } }

		public void ActivateInputField() {
			if(!IsActive() || !interactable) return;
			// Input starts at once here; Unity's InputField waits for its next update to start
			// taking input.
			m_AllowInput = true;
			if(EventSystem.current.currentSelectedGameObject != gameObject) EventSystem.current.SetSelectedGameObject(gameObject);
		}

		public void DeactivateInputField() {
			if(!m_AllowInput) return;
			m_AllowInput = false;
			m_OnEndEdit.Invoke(m_Text);
		}

		public virtual void OnDeselect(BaseEventData eventData) { DeactivateInputField(); }

		void Update() {
			if(!m_AllowInput) return;
			foreach(char c in Input.inputString) {
				if(c == '\b') { if(m_Text.Length > 0) m_Text = m_Text.Substring(0, m_Text.Length - 1); }
				else if(c == '\n' || c == '\r') { DeactivateInputField(); return; }
				else m_Text += c;
			}
		}
	}
}
