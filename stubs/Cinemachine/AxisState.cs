// Stand-in for Cinemachine.AxisState (Cinemachine package): an input-driven axis value with range and wrap.
using System;

namespace Cinemachine
{
	[Serializable]
	public struct AxisState
	{
		public float Value;
		public float m_MaxSpeed;
		public string m_InputAxisName;
		public float m_MinValue;
		public float m_MaxValue;
		public bool m_Wrap;

		public AxisState(float minValue, float maxValue, bool wrap, float maxSpeed, string inputAxisName)
		{
			m_MinValue = minValue;
			m_MaxValue = maxValue;
			m_Wrap = wrap;
			m_MaxSpeed = maxSpeed;
			m_InputAxisName = inputAxisName;
			Value = (minValue + maxValue) / 2f;
		}

		// reads the input axis, moves Value by it; true when it changed
		public bool Update(float deltaTime)
		{
			float before = Value;
			if (!string.IsNullOrEmpty(m_InputAxisName) && CinemachineCore.GetInputAxis != null)
				Value += CinemachineCore.GetInputAxis(m_InputAxisName) * m_MaxSpeed * deltaTime;
			float range = m_MaxValue - m_MinValue;
			if (m_Wrap && range > 0f)
			{
				while (Value > m_MaxValue) Value -= range;
				while (Value < m_MinValue) Value += range;
			}
			else if (Value > m_MaxValue) Value = m_MaxValue;
			else if (Value < m_MinValue) Value = m_MinValue;
			return Value != before;
		}
	}
}
