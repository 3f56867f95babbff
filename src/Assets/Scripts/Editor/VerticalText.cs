/*
竖排文字，横向无限向左排序，非Shader
*/
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Six stream vertices per glyph; elements 0 and 2 are opposite corners, so their midpoint is the
/// glyph centre.
/// </summary>
[RequireComponent(typeof(Text))]
[AddComponentMenu("UI/Effects/VerticalText")]
public class VerticalText : BaseMeshEffect {
	public override void ModifyMesh(VertexHelper vh) {
		if (!IsActive() || vh.currentVertCount == 0) {
			return;
		}

		List<UIVertex> vertices = new List<UIVertex>();
		vh.GetUIVertexStream(vertices);

		Text text = GetComponent<Text>();
		TextGenerator gen = text.cachedTextGenerator;

		for (int i = 0; i < gen.characterCountVisible; ++i) {
			UIVertex vert_1 = vertices[i * 6];
			UIVertex vert_2 = vertices[i * 6 + 2];

			Vector3 tmpTrans = Vector3.Lerp(vert_1.position, vert_2.position, 0.5f);

			Matrix4x4 m1 = Matrix4x4.TRS(tmpTrans * -1, Quaternion.identity, Vector3.one);
			Matrix4x4 m2 = Matrix4x4.TRS(new Vector3(tmpTrans.y, -tmpTrans.x, tmpTrans.z), Quaternion.identity, Vector3.one);

			// Net move is p - c + (c.y, -c.x, c.z), so each glyph stays upright and keeps its
			// shape: a centre at (10, 0) goes to (0, -10), and one at (0, -20) goes to (-20, 0).
			Matrix4x4 m3 = m2 * m1;

			for (int j = 0; j < 6; ++j) {
				UIVertex vert = vertices[i * 6 + j];
				vert.position = m3.MultiplyPoint(vert.position);
				vertices[i * 6 + j] = vert;
			}
		}

		// Clear first, since adding the stream appends to existing vertices.
		vh.Clear();
		vh.AddUIVertexTriangleStream(vertices);
	}
}
