// Stand-in for UnityEngine.Animator, AnimatorStateInfo and AnimatorUpdateMode (Unity engine): keeps the parameters and the current
// state; there are no clips, so every state lasts stateLength seconds and its normalizedTime runs on with the frames.
using System.Collections.Generic;

namespace UnityEngine {
	public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }

	public struct AnimatorStateInfo {
		internal string _name;
		public float length { get; internal set; }
		public float normalizedTime { get; internal set; }
		public bool loop { get; internal set; }
		public bool IsName(string name) { return name == _name || name == "Base Layer." + _name; }
	}

	// a MonoBehaviour here (a Behaviour in Unity) so the stand-in frame loop calls its Update
	public class Animator : MonoBehaviour {
		readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
		readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
		string _state = "";
		float _normalizedTime;

		public float speed = 1f;
		public AnimatorUpdateMode updateMode;
		public float stateLength = 1f;   // seconds a state takes (the stand-in has no clips)
		public bool stateLoop;

		public void SetFloat(string name, float value) { _floats[name] = value; }
		public float GetFloat(string name) { return _floats.TryGetValue(name, out var v) ? v : 0f; }
		public void SetBool(string name, bool value) { _bools[name] = value; }
		public bool GetBool(string name) { return _bools.TryGetValue(name, out var v) && v; }
		// no transitions consume it here, so a trigger stays set
		public void SetTrigger(string name) { _bools[name] = true; }

		// normalizedTime -infinity: keep the time when the state is already playing, else start it
		public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
		public void Play(string stateName, int layer, float normalizedTime) {
			if(!float.IsNegativeInfinity(normalizedTime)) _normalizedTime = normalizedTime;
			else if(stateName != _state) _normalizedTime = 0f;
			_state = stateName;
		}
		// the stand-in does not blend: the new state starts at once
		public void CrossFade(string stateName, float normalizedTransitionDuration) { Play(stateName, -1, float.NegativeInfinity); }
		public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset) {
			Play(stateName, layer, normalizedTimeOffset);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
			return new AnimatorStateInfo { _name = _state, length = stateLength, normalizedTime = _normalizedTime, loop = stateLoop };
		}

		void Update() {
			float dt = updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
			_normalizedTime += dt * speed / stateLength;
		}
	}
}
