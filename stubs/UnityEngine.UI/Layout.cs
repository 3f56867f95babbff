// Stand-in for UnityEngine.UI ScrollRect, RectMask2D, LayoutGroup and GridLayoutGroup (Unity uGUI): held values.
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	public class ScrollRect : UIBehaviour {
		[SerializeField] RectTransform m_Content;
		[SerializeField] RectTransform m_Viewport;
		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
	}

	public class RectMask2D : UIBehaviour {
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	/// <summary>
	/// Unlike Unity's, no layout group here arranges its children: padding, cell size and spacing
	/// are only stored.
	/// </summary>
	public abstract class LayoutGroup : UIBehaviour {
		[SerializeField] protected RectOffset m_Padding = new RectOffset();
		public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
	}

	public class GridLayoutGroup : LayoutGroup {
		[SerializeField] protected Vector2 m_CellSize = new Vector2(100f, 100f);
		[SerializeField] protected Vector2 m_Spacing = Vector2.zero;
		public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
		public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }
	}
}
