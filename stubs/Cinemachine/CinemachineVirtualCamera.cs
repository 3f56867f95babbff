// Stand-in for Cinemachine.CinemachineVirtualCamera (Cinemachine package): a camera that stays where it is placed and aims at LookAt.
namespace Cinemachine
{
	public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
	{
		internal override void UpdateCameraState(float deltaTime)
		{
			if (m_LookAt != null)
				transform.LookAt(m_LookAt.position);
		}
	}
}
