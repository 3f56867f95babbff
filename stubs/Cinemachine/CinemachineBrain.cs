// Stand-in for Cinemachine.CinemachineBrain (Cinemachine package): each frame puts its camera on the live virtual camera of highest priority, blending on a change.
using UnityEngine;

namespace Cinemachine
{
	/// <summary>
	/// Each LateUpdate ages the running blend and switches to the highest-priority camera, blending
	/// from the old one unless the style is Cut or the time is zero. It then updates that camera
	/// and copies its pose.
	/// </summary>
	public class CinemachineBrain : MonoBehaviour
	{
		public CinemachineBlendDefinition m_DefaultBlend = new CinemachineBlendDefinition(CinemachineBlendDefinition.Style.EaseInOut, 2f);

		CinemachineVirtualCameraBase _active;

		public CinemachineBlend ActiveBlend { get; private set; }
		public ICinemachineCamera ActiveVirtualCamera { get { return _active; } }

		void LateUpdate()
		{
			float dt = Time.deltaTime;
			if (ActiveBlend != null)
			{
				ActiveBlend.TimeInBlend += dt;
				if (ActiveBlend.IsComplete || ActiveBlend.CamA == null)
					ActiveBlend = null;
			}
			var best = CinemachineVirtualCameraBase.Highest();
			if (best != _active)
			{
				bool blend = _active != null && best != null && m_DefaultBlend.m_Style != CinemachineBlendDefinition.Style.Cut && m_DefaultBlend.m_Time > 0f;
				ActiveBlend = blend ? new CinemachineBlend(_active, best, m_DefaultBlend) : null;
				_active = best;
			}
			if (_active == null)
				return;
			_active.UpdateCameraState(dt);
			if (ActiveBlend != null)
			{
				var a = ActiveBlend.CamA.transform;
				float w = ActiveBlend.BlendWeight;
				transform.position = Vector3.Lerp(a.position, _active.transform.position, w);
				transform.rotation = Quaternion.Lerp(a.rotation, _active.transform.rotation, w);
			}
			else
			{
				transform.position = _active.transform.position;
				transform.rotation = _active.transform.rotation;
			}
		}
	}
}
