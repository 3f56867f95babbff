// Stand-in for UnityEngine.Renderer, MeshRenderer and SkinnedMeshRenderer (Unity engine): keeps enabled, sortingOrder and the materials,
// with Unity's rule that reading .material/.materials gives this renderer its own copies.
namespace UnityEngine {
	public class Renderer : Component {
		public bool enabled = true;
		public int sortingOrder;
		public Material[] sharedMaterials = new Material[0];

		public Material sharedMaterial {
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set { if(sharedMaterials.Length == 0) sharedMaterials = new Material[1]; sharedMaterials[0] = value; }
		}

		public Material material {
			get {
				if(sharedMaterials.Length == 0) sharedMaterials = new[] { new Material { name = "Default-Material" } };
				return Own(0);
			}
			set { sharedMaterial = value; }
		}

		public Material[] materials {
			get {
				var r = new Material[sharedMaterials.Length];
				for(int i = 0; i < r.Length; i++) r[i] = Own(i);
				return r;
			}
			set { sharedMaterials = (Material[])value.Clone(); }
		}

		Material Own(int i) {
			var m = sharedMaterials[i];
			if(m == null || m._owner == this) return m;
			var copy = new Material(m) { name = m.name + " (Instance)", _owner = this };
			sharedMaterials[i] = copy;
			return copy;
		}
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer {
		public Mesh sharedMesh;

		// there are no bones to pose here: the snapshot is the mesh as it is
		public void BakeMesh(Mesh mesh) {
			mesh.vertices = sharedMesh != null ? (Vector3[])sharedMesh.vertices.Clone() : new Vector3[0];
		}
	}
}
