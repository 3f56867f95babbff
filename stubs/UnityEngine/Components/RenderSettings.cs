// Stand-in for UnityEngine.RenderSettings (Unity engine): the scene's skybox material.
namespace UnityEngine {
	public class RenderSettings {
		public static Material skybox = new Material { name = "Default-Skybox" };
	}
}
