// Stand-in for UnityEngine.Time (Unity engine): simulated time, advanced by Engine.Tick.
namespace UnityEngine {
	public static class Time {
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		/// <summary>
		/// This advances only by the simulated step passed to Advance, unlike Unity, which reads
		/// the real clock.
		/// </summary>
		public static float realtimeSinceStartup { get; private set; }
		public static float timeSinceLevelLoad { get { return time - _levelStart; } }
		public static float fixedDeltaTime = 0.02f;
		public static float fixedTime { get { return time; } }
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static int frameCount { get; private set; }
		public static float timeScale = 1f;
		static float _levelStart;

		internal static void Advance(float dt) {
			frameCount++;
			unscaledDeltaTime = dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
			unscaledTime += dt;
			realtimeSinceStartup += dt;
		}
		internal static void LevelLoaded() { _levelStart = time; }
		internal static void Reset() {
			deltaTime = unscaledDeltaTime = time = unscaledTime = realtimeSinceStartup = _levelStart = 0f;
			frameCount = 0; timeScale = 1f;
		}
	}
}
