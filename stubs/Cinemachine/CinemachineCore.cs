// Stand-in for Cinemachine.CinemachineCore and ICinemachineCamera (Cinemachine package): the input hook and the camera contract.
using UnityEngine;

namespace Cinemachine
{
	public interface ICinemachineCamera
	{
		int Priority { get; set; }
		Transform Follow { get; set; }
		Transform LookAt { get; set; }
	}

	public sealed class CinemachineCore
	{
		public delegate float AxisInputDelegate(string axisName);

		// read by every AxisState that has an input axis name; the game points it at its own joystick mapping
		public static AxisInputDelegate GetInputAxis = Input.GetAxis;
	}
}
