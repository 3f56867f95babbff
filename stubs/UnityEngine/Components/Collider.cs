// Stand-in for UnityEngine.Collider, BoxCollider, SphereCollider and CapsuleCollider (Unity engine): shapes whose world bounds
// the stand-in physics (Physics.Raycast, CharacterController, Rigidbody) tests against.
namespace UnityEngine {
	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		public Vector3 ClosestPointOnBounds(Vector3 position) {
			var b = bounds;
			Vector3 lo = b.center - b.extents, hi = b.center + b.extents;
			return new Vector3(Mathf.Clamp(position.x, lo.x, hi.x), Mathf.Clamp(position.y, lo.y, hi.y), Mathf.Clamp(position.z, lo.z, hi.z));
		}

		// an upright capsule (along Y) around the local centre, scaled like the transform
		internal Bounds CapsuleBounds(Vector3 center, float radius, float height) {
			var s = transform.lossyScale;
			float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.z));
			float h = Mathf.Max(height * 0.5f * Mathf.Abs(s.y), r);
			return new Bounds(transform.TransformPoint(center), new Vector3(r, h, r) * 2f);
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = Vector3.one;

		// the box of the 8 corners as the transform moves, turns and scales them
		public override Bounds bounds {
			get {
				Vector3 lo = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), hi = -lo;
				for(int i = 0; i < 8; i++) {
					var local = center + new Vector3((i & 1) == 0 ? -size.x : size.x, (i & 2) == 0 ? -size.y : size.y, (i & 4) == 0 ? -size.z : size.z) * 0.5f;
					var p = transform.TransformPoint(local);
					lo = new Vector3(Mathf.Min(lo.x, p.x), Mathf.Min(lo.y, p.y), Mathf.Min(lo.z, p.z));
					hi = new Vector3(Mathf.Max(hi.x, p.x), Mathf.Max(hi.y, p.y), Mathf.Max(hi.z, p.z));
				}
				return new Bounds((lo + hi) * 0.5f, hi - lo);
			}
		}
	}

	public class SphereCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f;

		public override Bounds bounds {
			get {
				var s = transform.lossyScale;
				float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
				return new Bounds(transform.TransformPoint(center), Vector3.one * r * 2f);
			}
		}
	}

	public class CapsuleCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;

		public override Bounds bounds { get { return CapsuleBounds(center, radius, height); } }
	}
}
