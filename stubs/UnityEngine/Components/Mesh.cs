// Stand-in for UnityEngine.Mesh and MeshFilter (Unity engine): a mesh keeps its vertices; a filter holds the mesh its renderer draws.
namespace UnityEngine {
	public class Mesh : Object {
		public Vector3[] vertices = new Vector3[0];
	}

	public class MeshFilter : Component {
		public Mesh mesh;
	}
}
