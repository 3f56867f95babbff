// Stand-in for PlayMaker's (HutongGames.PlayMaker) FsmStateAction: the base of every action; the Fsm calls its virtuals.
using System;
using System.Collections;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	/// <summary>
	/// Init binds the Fsm and state, Begin clears the finished and entered flags, and Finish sets
	/// finished; the hooks are empty, and coroutines run on the Fsm's owner.
	/// </summary>
	[Serializable]
	public abstract class FsmStateAction
	{
		[SerializeField] private bool enabled = true;
		[NonSerialized] private Fsm fsm;
		[NonSerialized] private FsmState state;
		[NonSerialized] private bool finished;
		[NonSerialized] internal bool Entered;

		public Fsm Fsm => fsm;
		public FsmState State => state;
		public GameObject Owner => fsm?.GameObject;
		public bool Enabled { get => enabled; set => enabled = value; }
		public bool Finished => finished;

		internal void Init(Fsm ownerFsm, FsmState ownerState)
		{
			fsm = ownerFsm;
			state = ownerState;
		}

		internal void Begin()
		{
			finished = false;
			Entered = false;
		}

		public void Finish() { finished = true; }

		public virtual void Reset() { }
		public virtual void OnPreprocess() { }
		public virtual void OnEnter() { }
		public virtual void OnUpdate() { }
		public virtual void OnLateUpdate() { }
		public virtual void OnFixedUpdate() { }
		public virtual void OnExit() { }
		public virtual void DoTriggerEnter(Collider other) { }
		public virtual void DoTriggerStay(Collider other) { }
		public virtual void DoTriggerExit(Collider other) { }
		public virtual string ErrorCheck() => string.Empty;

		public Coroutine StartCoroutine(IEnumerator routine) => fsm.Owner.StartCoroutine(routine);
		public void StopCoroutine(Coroutine routine) { fsm.Owner.StopCoroutine(routine); }

		public void LogWarning(string text) { Debug.LogWarning(LogPrefix() + text); }
		public void LogError(string text) { Debug.LogError(LogPrefix() + text); }

		private string LogPrefix() => (fsm != null ? fsm.Name : "") + " : " + (state != null ? state.Name : "") + " : " + GetType().Name + " : ";
	}
}
