// Stand-in for UnityEngine.Events (Unity engine): UnityAction delegates and UnityEvent with runtime listeners.
using System;

namespace UnityEngine.Events {
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	// Runtime listeners live in one delegate: Instantiate drops them, as Unity drops runtime listeners.
	[Serializable]
	public class UnityEvent {
		UnityAction m_Calls;
		public void AddListener(UnityAction call) { m_Calls += call; }
		public void Invoke() { m_Calls?.Invoke(); }
	}

	[Serializable]
	public class UnityEvent<T0> {
		UnityAction<T0> m_Calls;
		public void AddListener(UnityAction<T0> call) { m_Calls += call; }
		public void Invoke(T0 arg0) { m_Calls?.Invoke(arg0); }
	}
}
