// Stand-in for Cinemachine.CinemachineBlendDefinition (Cinemachine package): how the brain blends from one camera to the next.
using System;
using UnityEngine;

namespace Cinemachine
{
	[Serializable]
	public struct CinemachineBlendDefinition
	{
		public enum Style { Cut, EaseInOut, EaseIn, EaseOut, HardIn, HardOut, Linear, Custom }

		public Style m_Style;
		public float m_Time;
		public AnimationCurve m_CustomCurve;

		public CinemachineBlendDefinition(Style style, float time)
		{
			m_Style = style;
			m_Time = time;
			m_CustomCurve = null;
		}

		// the weight of the new camera at fraction t (0..1) of the blend
		internal float Weight(float t)
		{
			t = Mathf.Clamp01(t);
			switch (m_Style)
			{
				case Style.Cut: return 1f;
				case Style.EaseInOut: return t * t * (3f - 2f * t);
				case Style.EaseIn: return t * t;
				case Style.EaseOut: return 1f - (1f - t) * (1f - t);
				case Style.HardIn: return t * t * t;
				case Style.HardOut: return 1f - (1f - t) * (1f - t) * (1f - t);
				case Style.Custom: return m_CustomCurve != null && m_CustomCurve.length > 0 ? Mathf.Clamp01(m_CustomCurve.Evaluate(t)) : t;
				default: return t;
			}
		}
	}
}
