// Stand-in for UnityEngine.SceneManagement (Unity engine): scenes are not files here; loading one drops what is
// not DontDestroyOnLoad, then the driver's builder puts into it what that scene's job needs, then sceneLoaded fires.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement {
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene {
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
		public bool isLoaded { get { return true; } }
		public bool IsValid() { return name != null; }
		public string path { get { return "Assets/Scenes/" + name + ".unity"; } }
		public GameObject[] GetRootGameObjects() { return Engine.Roots().ToArray(); }
	}

	public static class SceneManager {
		/// The build settings' scene list (index -> name), set by the driver.
		public static List<string> buildScenes = new List<string> { "Login" };
		/// The driver's builder: fills a freshly loaded scene with its objects.
		public static Action<Scene> sceneBuilder;
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityAction<Scene> sceneUnloaded;
		static Scene _active = new Scene { name = "Login", buildIndex = 0 };

		public static Scene GetActiveScene() { return _active; }
		public static int sceneCount { get { return 1; } }
		public static int sceneCountInBuildSettings { get { return buildScenes.Count; } }

		public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) {
			var name = sceneBuildIndex >= 0 && sceneBuildIndex < buildScenes.Count ? buildScenes[sceneBuildIndex] : "Scene" + sceneBuildIndex;
			Load(new Scene { name = name, buildIndex = sceneBuildIndex }, mode);
		}
		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) {
			Load(new Scene { name = sceneName, buildIndex = buildScenes.IndexOf(sceneName) }, mode);
		}

		static void Load(Scene scene, LoadSceneMode mode) {
			// like Unity, the load completes at the end of the frame (the next one, when called between frames)
			Engine._endOfFrame += () => DoLoad(scene, mode);
		}

		static void DoLoad(Scene scene, LoadSceneMode mode) {
			if(mode == LoadSceneMode.Single) {
				foreach(var r in Engine.Roots().ToArray()) if(!r._dontDestroy) Engine.DestroyNow(r);
				var old = _active;
				sceneUnloaded?.Invoke(old);
				_active = scene;
				Time.LevelLoaded();
			}
			sceneBuilder?.Invoke(scene);
			sceneLoaded?.Invoke(scene, mode);
		}

		internal static void Reset() { _active = new Scene { name = buildScenes.FirstOrDefault() ?? "Login", buildIndex = 0 }; }
	}
}
