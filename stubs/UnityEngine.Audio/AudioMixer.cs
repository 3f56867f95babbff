// Stand-in for UnityEngine.Audio.AudioMixer and AudioMixerGroup (Unity engine): a mixer keeps its exposed float parameters.
using System.Collections.Generic;

namespace UnityEngine.Audio {
	public class AudioMixer : Object {
		readonly Dictionary<string, float> _params = new Dictionary<string, float>();

		public void SetFloat(string name, float value) { _params[name] = value; }
		public bool GetFloat(string name, out float value) { return _params.TryGetValue(name, out value); }
	}

	public class AudioMixerGroup : Object {
		AudioMixer _mixer;
		// a group always belongs to a mixer; a placeholder group gets its own
		public AudioMixer audioMixer { get { return _mixer ?? (_mixer = new AudioMixer { name = name }); } set { _mixer = value; } }
	}
}
