// Stand-in for UnityEngine.AudioSource and AudioClip (Unity engine): no sound is made; a source plays for its clip's length
// of real (unscaled) time, as Unity's audio ignores Time.timeScale.
using UnityEngine.Audio;

namespace UnityEngine {
	public class AudioClip : Object {
		public float length = 1f;   // seconds; a placeholder clip lasts one second
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public float spatialBlend;
		public AudioMixerGroup outputAudioMixerGroup;
		bool _playing;
		float _startTime, _oneShotEnd = float.NegativeInfinity;

		public bool isPlaying {
			get {
				if(!isActiveAndEnabled) return false;
				float now = Time.unscaledTime;
				return (_playing && clip != null && (loop || now - _startTime < clip.length)) || now < _oneShotEnd;
			}
		}

		public void Play() { _playing = true; _startTime = Time.unscaledTime; }
		public void Stop() { _playing = false; _oneShotEnd = float.NegativeInfinity; }
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale) {
			_oneShotEnd = Mathf.Max(_oneShotEnd, Time.unscaledTime + clip.length);
		}

		// as Unity does it: a temporary object that plays the clip and is destroyed after the clip's length
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f) {
			var go = new GameObject("One shot audio");
			go.transform.position = position;
			var source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.spatialBlend = 1f;
			source.volume = volume;
			source.Play();
			Destroy(go, clip.length * (Time.timeScale < 0.01f ? 0.01f : Time.timeScale));
		}
	}
}
