// Stand-in for UnityEngine.Video.VideoPlayer and VideoClip (Unity engine): no frames are decoded; playback time runs over the clip's length.
namespace UnityEngine.Video {
	public class VideoClip : Object {
		public double length = 1;   // seconds; a placeholder clip lasts one second
	}

	// a MonoBehaviour here (a Behaviour in Unity) so the stand-in frame loop calls its Update
	public class VideoPlayer : MonoBehaviour {
		public VideoClip clip;
		public double time;
		public bool isPlaying { get; private set; }

		public void Play() { if(clip != null) isPlaying = true; }
		public void Stop() { isPlaying = false; time = 0; }

		void Update() {
			if(!isPlaying) return;
			time += Time.deltaTime;
			if(clip == null || time >= clip.length) Stop();
		}
	}
}
