// Stand-in for UnityEngine.Physics and RaycastHit (Unity engine): rays are tested against the world bounds of every enabled
// collider on an active object (a real ray/box test), honouring layer masks; ignored collider pairs are remembered.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public struct RaycastHit {
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public class Physics {
		public const int DefaultRaycastLayers = ~(1 << 2);   // every layer but "Ignore Raycast"
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		static readonly HashSet<(Collider, Collider)> _ignored = new HashSet<(Collider, Collider)>();

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true) {
			if(ignore) _ignored.Add((collider1, collider2));
			else { _ignored.Remove((collider1, collider2)); _ignored.Remove((collider2, collider1)); }
		}
		internal static bool Ignored(Collider a, Collider b) { return _ignored.Contains((a, b)) || _ignored.Contains((b, a)); }

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) {
			return Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			return Cast(origin, direction, maxDistance, layerMask, null, out hitInfo);
		}

		// the nearest collider the ray enters within maxDistance; skip leaves colliders out
		internal static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, Func<Collider, bool> skip, out RaycastHit hit) {
			hit = default(RaycastHit);
			bool found = false;
			var dir = direction.normalized;
			foreach(var c in Object.FindObjectsOfType<Collider>()) {
				if(!c.enabled || ((1 << c.gameObject.layer) & layerMask) == 0 || (skip != null && skip(c))) continue;
				if(RayBox(origin, dir, c.bounds, out float t, out Vector3 n) && t <= maxDistance && (!found || t < hit.distance)) {
					hit = new RaycastHit { point = origin + dir * t, normal = n, distance = t, collider = c };
					found = true;
				}
			}
			return found;
		}

		// slab test; a ray that starts inside the box does not hit it, as in Unity
		static bool RayBox(Vector3 o, Vector3 d, Bounds b, out float t, out Vector3 normal) {
			t = 0f; normal = Vector3.zero;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = 0;
			for(int i = 0; i < 3; i++) {
				float oi = At(o, i), di = At(d, i), lo = At(b.center, i) - At(b.extents, i), hi = At(b.center, i) + At(b.extents, i);
				if(Mathf.Abs(di) < 1e-8f) { if(oi < lo || oi > hi) return false; continue; }
				float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
				if(Math.Min(t1, t2) > tmin) { tmin = Math.Min(t1, t2); axis = i; }
				tmax = Math.Min(tmax, Math.Max(t1, t2));
				if(tmin > tmax) return false;
			}
			if(tmin < 0f) return false;
			t = tmin;
			float s = At(d, axis) > 0 ? -1f : 1f;
			normal = axis == 0 ? new Vector3(s, 0f, 0f) : axis == 1 ? new Vector3(0f, s, 0f) : new Vector3(0f, 0f, s);
			return true;
		}

		static float At(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }
	}
}
