// Stand-in for UnityEngine.CharacterController, ControllerColliderHit and CollisionFlags (Unity engine): Move moves the transform;
// a downward move stops on the first collider below, which is reported to OnControllerColliderHit; moving, it enters and
// leaves trigger colliders as a kinematic body does (OnTriggerEnter/Stay/Exit, those of Rigidbody colliders left to their body).
namespace UnityEngine {
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public class ControllerColliderHit {
		public Collider collider { get; internal set; }
		public Vector3 moveDirection { get; internal set; }
	}

	public class CharacterController : Collider {
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		public float stepOffset = 0.3f;
		public Vector3 velocity { get; private set; }
		int _frame = -1;
		System.Collections.Generic.HashSet<(Collider, Collider)> _contacts = new System.Collections.Generic.HashSet<(Collider, Collider)>();

		public override Bounds bounds { get { return CapsuleBounds(center, radius, height); } }

		public CollisionFlags Move(Vector3 motion) {
			var flags = CollisionFlags.None;
			var dir = motion.normalized;
			if(motion.y < 0f) {
				var b = bounds;
				var foot = new Vector3(b.center.x + motion.x, b.center.y - b.extents.y, b.center.z + motion.z);
				if(Physics.Cast(foot, Vector3.down, -motion.y, Physics.DefaultRaycastLayers,
					c => c.gameObject == gameObject || c.isTrigger || Physics.Ignored(this, c), out var hit)) {
					motion.y = -hit.distance;
					flags = CollisionFlags.Below;
					var info = new ControllerColliderHit { collider = hit.collider, moveDirection = dir };
					gameObject.SendMessage("OnControllerColliderHit", info, SendMessageOptions.DontRequireReceiver);
				}
			}
			transform.position += motion;
			velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
			if(_frame != Time.frameCount) {   // a trigger pass once a frame, with the colliders that no Rigidbody moves
				_frame = Time.frameCount;
				_contacts = Rigidbody.Triggers(new Collider[] { this }, c => c == this || c.GetComponentInParent<Rigidbody>() != null, _contacts);
			}
			return flags;
		}
	}
}
