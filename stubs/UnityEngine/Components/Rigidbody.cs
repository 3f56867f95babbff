// Stand-in for UnityEngine.Rigidbody and ForceMode (Unity engine): forces change the velocity, and each physics step moves
// the body (with gravity); a fall stops on the first collider below.
namespace UnityEngine {
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	// a MonoBehaviour here (a Component in Unity) so the stand-in frame loop calls its FixedUpdate
	public class Rigidbody : MonoBehaviour {
		public Vector3 velocity;
		public bool isKinematic;
		public bool useGravity = true;
		public float mass = 1f;

		// the stand-in's physics step is the frame, so Force and Acceleration act over Time.deltaTime
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) {
			if(isKinematic) return;
			switch(mode) {
				case ForceMode.Force: velocity += force / mass * Time.deltaTime; break;
				case ForceMode.Acceleration: velocity += force * Time.deltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				case ForceMode.VelocityChange: velocity += force; break;
			}
		}

		void FixedUpdate() {
			if(isKinematic) return;
			float dt = Time.deltaTime;
			if(useGravity) velocity += Physics.gravity * dt;
			var step = velocity * dt;
			if(step.y < 0f) {
				var own = GetComponent<Collider>();
				var from = own != null ? own.bounds.center - new Vector3(0f, own.bounds.extents.y, 0f) : transform.position;
				if(Physics.Cast(from, Vector3.down, -step.y, Physics.DefaultRaycastLayers,
					c => c.gameObject == gameObject || c.isTrigger || (own != null && Physics.Ignored(own, c)), out var hit)) {
					step = new Vector3(step.x, -hit.distance, step.z);
					velocity = Vector3.zero;
				}
			}
			transform.position += step;
		}
	}
}
