// Stand-in for UnityEngine.UIVertex and UnityEngine.UI VertexHelper, BaseMeshEffect, Shadow, Outline (Unity uGUI).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine {
	public struct UIVertex {
		public Vector3 position;
		/// <summary>
		/// A Color here; Unity's UIVertex holds a Color32 and also normals, tangents and UVs.
		/// </summary>
		public Color color;
	}
}

namespace UnityEngine.UI {
	// The vertices of a graphic as a triangle stream (three per triangle).
	public class VertexHelper {
		readonly List<UIVertex> m_Verts = new List<UIVertex>();

		public int currentVertCount { get { return m_Verts.Count; } }
		public void Clear() { m_Verts.Clear(); }
		public void AddUIVertexTriangleStream(List<UIVertex> verts) { m_Verts.AddRange(verts); }
		public void GetUIVertexStream(List<UIVertex> stream) { stream.Clear(); stream.AddRange(m_Verts); }
	}

	public abstract class BaseMeshEffect : UIBehaviour {
		public abstract void ModifyMesh(VertexHelper vh);
	}

	public class Shadow : BaseMeshEffect {
		[SerializeField] protected Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
		[SerializeField] protected Vector2 m_EffectDistance = new Vector2(1f, -1f);

		// Puts a copy of verts[start..end) offset by (x, y) in the effect colour under the originals, which move to the end.
		protected void ApplyShadow(List<UIVertex> verts, int start, int end, float x, float y) {
			for(int i = start; i < end; ++i) {
				var vt = verts[i];
				verts.Add(vt);
				vt.position = new Vector3(vt.position.x + x, vt.position.y + y, vt.position.z);
				var c = m_EffectColor;
				// Always scaled by the vertex alpha here; Unity's Shadow does this only while
				// useGraphicAlpha is on.
				c.a *= verts[i].color.a;
				vt.color = c;
				verts[i] = vt;
			}
		}

		public override void ModifyMesh(VertexHelper vh) {
			if(!IsActive()) return;
			var verts = new List<UIVertex>();
			vh.GetUIVertexStream(verts);
			ApplyShadow(verts, 0, verts.Count, m_EffectDistance.x, m_EffectDistance.y);
			vh.Clear();
			vh.AddUIVertexTriangleStream(verts);
		}
	}

	public class Outline : Shadow {
		public override void ModifyMesh(VertexHelper vh) {
			if(!IsActive()) return;
			var verts = new List<UIVertex>();
			vh.GetUIVertexStream(verts);
			float x = m_EffectDistance.x, y = m_EffectDistance.y;
			int start = 0, end = verts.Count;
			ApplyShadow(verts, start, end, x, y);
			start = end; end = verts.Count;
			ApplyShadow(verts, start, end, x, -y);
			start = end; end = verts.Count;
			ApplyShadow(verts, start, end, -x, y);
			start = end; end = verts.Count;
			ApplyShadow(verts, start, end, -x, -y);
			vh.Clear();
			vh.AddUIVertexTriangleStream(verts);
		}
	}
}
