// Stand-in for UnityEngine.Camera (Unity engine): keeps the values the scripts set and read, projects points with a real perspective, and a render clears its target texture.
namespace UnityEngine {
	public class Camera : Behaviour {
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0.019607844f);
		public RenderTexture targetTexture;
		public int lastRenderFrame { get; private set; } = -1;

		// the first enabled camera tagged MainCamera on an active object
		public static Camera main {
			get {
				foreach(var c in FindObjectsOfType<Camera>()) if(c.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

		// screen pixels (x, y) and the distance in front of the camera (z)
		public Vector3 WorldToScreenPoint(Vector3 position) {
			var p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float tan = (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), aspect = (float)pixelWidth / pixelHeight;
			float nx = p.x / (p.z * tan * aspect), ny = p.y / (p.z * tan);
			return new Vector3((nx + 1f) * 0.5f * pixelWidth, (ny + 1f) * 0.5f * pixelHeight, p.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) {
			float tan = (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), aspect = (float)pixelWidth / pixelHeight;
			float nx = position.x / pixelWidth * 2f - 1f, ny = position.y / pixelHeight * 2f - 1f;
			var p = new Vector3(nx * tan * aspect * position.z, ny * tan * position.z, position.z);
			return transform.position + transform.rotation * p;
		}

		// the stand-in draws no geometry: a render clears the target texture as clearFlags say
		public void Render() {
			lastRenderFrame = Time.frameCount;
			if(targetTexture == null || (clearFlags != CameraClearFlags.SolidColor && clearFlags != CameraClearFlags.Skybox)) return;
			for(int i = 0; i < targetTexture._gpu.Length; i++) targetTexture._gpu[i] = backgroundColor;
		}
	}

	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Nothing = 4 }
}
