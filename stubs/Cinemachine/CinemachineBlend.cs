// Stand-in for Cinemachine.CinemachineBlend (Cinemachine package): a running blend between two virtual cameras.
namespace Cinemachine
{
	/// <summary>
	/// A zero Duration gives weight 1 at once. Otherwise Definition.Weight shapes
	/// TimeInBlend/Duration.
	/// </summary>
	public class CinemachineBlend
	{
		internal CinemachineVirtualCameraBase CamA;
		internal CinemachineVirtualCameraBase CamB;
		internal CinemachineBlendDefinition Definition;

		public float Duration { get; set; }
		public float TimeInBlend { get; set; }

		internal CinemachineBlend(CinemachineVirtualCameraBase a, CinemachineVirtualCameraBase b, CinemachineBlendDefinition def)
		{
			CamA = a;
			CamB = b;
			Definition = def;
			Duration = def.m_Time;
		}

		public float BlendWeight { get { return Duration <= 0f ? 1f : Definition.Weight(TimeInBlend / Duration); } }
		public bool IsComplete { get { return TimeInBlend >= Duration; } }
	}
}
