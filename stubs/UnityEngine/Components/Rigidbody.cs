// Stand-in for UnityEngine.Rigidbody and ForceMode (Unity engine): forces change the velocity, and each physics step moves
// the body (with gravity); a fall stops on the first collider below; a trigger among its colliders and the others they
// overlap sends OnTriggerEnter/Stay/Exit to both objects, as Unity does for pairs with a rigidbody.
using System.Collections.Generic;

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

		HashSet<(Collider, Collider)> _contacts = new HashSet<(Collider, Collider)>();

		void FixedUpdate() {
			_contacts = Triggers(GetComponentsInChildren<Collider>(), c => {
				var body = c.GetComponentInParent<Rigidbody>();
				return body == this || (body != null && body.GetInstanceID() < GetInstanceID());
			}, _contacts);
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

		// a trigger pass of a mover's colliders against the others but those that skip leaves to another pass (its own, a
		// pair with another body that one's if its id is lower): overlapping world bounds (touching counts, as Bounds.Intersects)
		// send OnTriggerEnter/Stay, the contacts that ended OnTriggerExit; returns the contacts now
		internal static HashSet<(Collider, Collider)> Triggers(Collider[] movers, System.Func<Collider, bool> skip, HashSet<(Collider, Collider)> before) {
			var now = new HashSet<(Collider, Collider)>();
			foreach(var own in movers)
				foreach(var c in Object.FindObjectsOfType<Collider>()) {
					if(!own.enabled || !c.enabled || skip(c) || !(own.isTrigger || c.isTrigger) || Physics.Ignored(own, c)) continue;
					Bounds a = own.bounds, b = c.bounds;
					if(Mathf.Abs(a.center.x - b.center.x) <= a.extents.x + b.extents.x && Mathf.Abs(a.center.y - b.center.y) <= a.extents.y + b.extents.y
						&& Mathf.Abs(a.center.z - b.center.z) <= a.extents.z + b.extents.z) now.Add((own, c));
				}
			foreach(var p in now) Send(p, before.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach(var p in before) if(!now.Contains(p)) Send(p, "OnTriggerExit");
			return now;
		}

		// none to or from a destroyed collider
		static void Send((Collider, Collider) p, string message) {
			if(!p.Item1 || !p.Item2) return;
			p.Item1.gameObject.SendMessage(message, p.Item2, SendMessageOptions.DontRequireReceiver);
			p.Item2.gameObject.SendMessage(message, p.Item1, SendMessageOptions.DontRequireReceiver);
		}
	}
}
