// Stand-in for Cinemachine.CinemachineVirtualCameraBase (Cinemachine package): priority, targets, and the list of live cameras the brain picks from.
using System.Collections.Generic;
using UnityEngine;

namespace Cinemachine
{
	public abstract class CinemachineVirtualCameraBase : MonoBehaviour, ICinemachineCamera
	{
		static readonly List<CinemachineVirtualCameraBase> s_Live = new List<CinemachineVirtualCameraBase>();

		public int m_Priority = 10;
		public Transform m_Follow;
		public Transform m_LookAt;

		public int Priority { get { return m_Priority; } set { m_Priority = value; } }
		public virtual Transform Follow { get { return m_Follow; } set { m_Follow = value; } }
		public Transform LookAt { get { return m_LookAt; } set { m_LookAt = value; } }

		void OnEnable()
		{
			s_Live.Remove(this);
			s_Live.Add(this);
		}

		void OnDisable() { s_Live.Remove(this); }

		// the live camera with the highest priority; on a tie the one enabled last
		internal static CinemachineVirtualCameraBase Highest()
		{
			CinemachineVirtualCameraBase best = null;
			for (int i = s_Live.Count - 1; i >= 0; i--)
			{
				var v = s_Live[i];
				if (v == null || !v.isActiveAndEnabled)
					continue;
				if (best == null || v.m_Priority > best.m_Priority)
					best = v;
			}
			return best;
		}

		// moves this camera's transform to where it should be this frame
		internal abstract void UpdateCameraState(float deltaTime);
	}
}
