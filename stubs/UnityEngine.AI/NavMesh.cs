// Stand-in for UnityEngine.AI.NavMesh, NavMeshPath, NavMeshHit, NavMeshPathStatus and OffMeshLink (Unity engine). No navmesh is baked:
// its surface is the top of the scene's colliders (not characters or triggers), or the ground plane y = 0 where none lies below,
// and every path is the straight line from start to end.
namespace UnityEngine.AI {
	public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }

	public struct NavMeshHit {
		public Vector3 position { get; set; }
	}

	public class NavMeshPath {
		public Vector3[] corners { get; internal set; } = new Vector3[0];
		public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
		public void ClearCorners() { corners = new Vector3[0]; }
	}

	public class NavMesh {
		public const int AllAreas = -1;

		// the surface point straight below (or, under the ground plane, above) sourcePosition within maxDistance
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask) {
			hit = default(NavMeshHit);
			if(Physics.Cast(sourcePosition, Vector3.down, maxDistance, Physics.DefaultRaycastLayers, c => c.isTrigger || c is CharacterController, out var rh)) {
				hit.position = rh.point;
				return true;
			}
			if(Mathf.Abs(sourcePosition.y) > maxDistance) return false;
			hit.position = new Vector3(sourcePosition.x, 0f, sourcePosition.z);
			return true;
		}

		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path) {
			path.corners = new[] { sourcePosition, targetPosition };
			path.status = NavMeshPathStatus.PathComplete;
			return true;
		}
	}

	public class OffMeshLink : Behaviour {
		public Transform startTransform;
		public Transform endTransform;
	}
}
