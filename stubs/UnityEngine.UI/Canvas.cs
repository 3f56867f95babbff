// Stand-in for UnityEngine Canvas, CanvasRenderer, TextGenerator and TextAnchor (Unity engine, UI module): held values.
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine {
	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }

	public sealed class Canvas : Behaviour {
		public bool overrideSorting { get; set; }
		public int sortingOrder { get; set; }
	}

	public sealed class CanvasRenderer : Component {
		Color m_Color = Color.white;
		public void SetColor(Color color) { m_Color = color; }
		public Color GetColor() { return m_Color; }
		public void SetAlpha(float alpha) { m_Color.a = alpha; }
		public float GetAlpha() { return m_Color.a; }
	}

	public class TextGenerator {
		static readonly Regex s_Tags = new Regex(@"</?(b|i)>|<(size|color|material)=[^>]*>|</(size|color|material)>|<quad[^>]*>");
		internal string m_Text = "";

		// Characters that are drawn: the text without its rich-text tags and line breaks.
		public int characterCountVisible { get { return s_Tags.Replace(m_Text, "").Count(c => !char.IsControl(c)); } }
	}
}
