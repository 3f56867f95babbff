// Stand-in for UnityEngine.Animation (Unity engine, legacy): remembers which clip plays; there are no clips, so one lasts clipLength seconds.
namespace UnityEngine {
	public class Animation : Behaviour {
		string _playing;
		float _start;
		public float clipLength = 1f;

		public void Play(string animation) { _playing = animation; _start = Time.time; }
		public bool IsPlaying(string name) { return isActiveAndEnabled && name == _playing && Time.time - _start < clipLength; }
	}
}
