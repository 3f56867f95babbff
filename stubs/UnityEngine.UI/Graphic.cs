// Stand-in for UnityEngine.UI Graphic, Image and Text (Unity uGUI): they hold what the scripts set and read.
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	[RequireComponent(typeof(CanvasRenderer))]
	public abstract class Graphic : UIBehaviour {
		[SerializeField] Color m_Color = Color.white;
		/// <summary>
		/// Setting the colour only stores it; Unity also marks the graphic's vertices dirty so it
		/// is redrawn.
		/// </summary>
		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic {
		[SerializeField] Sprite m_Sprite;
		[SerializeField] float m_FillAmount = 1f;
		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}

	public class Text : MaskableGraphic {
		[SerializeField] string m_Text = "";
		[SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;
		TextGenerator m_TextCache;

		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
		public TextGenerator cachedTextGenerator {
			get {
				if(m_TextCache == null) m_TextCache = new TextGenerator();
				// Each read hands the generator the current text, whereas Unity's only reflects
				// the text after mesh generation.
				m_TextCache.m_Text = m_Text;
				return m_TextCache;
			}
		}
	}
}
