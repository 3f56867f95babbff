// Stand-in for Cinemachine.CinemachineFreeLook (Cinemachine package): orbits Follow by two input axes (X: heading, Y: rig height).
// The heading (m_XAxis) is taken relative to Follow's heading at the moment Follow is assigned (the binding that locks to the
// target on assign): 0 is behind the target as it faced then. That frame is kept afterwards: the camera does not turn with its target.
using System;
using UnityEngine;

namespace Cinemachine
{
	public class CinemachineFreeLook : CinemachineVirtualCameraBase
	{
		[Serializable]
		public struct Orbit
		{
			public float m_Height;
			public float m_Radius;
			public Orbit(float h, float r) { m_Height = h; m_Radius = r; }
		}

		public AxisState m_XAxis = new AxisState(-180f, 180f, true, 300f, "Mouse X");
		public AxisState m_YAxis = new AxisState(0f, 1f, false, 2f, "Mouse Y");

		// top, middle, bottom rig
		public Orbit[] m_Orbits = new Orbit[] { new Orbit(4.5f, 1.75f), new Orbit(2.5f, 3f), new Orbit(0.4f, 1.3f) };

		// Follow's heading when it was assigned
		float m_BindingHeading;

		public override Transform Follow
		{
			get { return m_Follow; }
			set { m_Follow = value; m_BindingHeading = value != null ? value.eulerAngles.y : 0f; }
		}

		internal override void UpdateCameraState(float deltaTime)
		{
			m_XAxis.Update(deltaTime);
			m_YAxis.Update(deltaTime);
			if (m_Follow == null)
				return;
			float y = m_YAxis.Value;
			Orbit a = y >= 0.5f ? m_Orbits[1] : m_Orbits[2];
			Orbit b = y >= 0.5f ? m_Orbits[0] : m_Orbits[1];
			float t = y >= 0.5f ? (y - 0.5f) * 2f : y * 2f;
			float height = Mathf.Lerp(a.m_Height, b.m_Height, t);
			float radius = Mathf.Lerp(a.m_Radius, b.m_Radius, t);
			Quaternion heading = Quaternion.Euler(0f, m_BindingHeading + m_XAxis.Value, 0f);
			transform.position = m_Follow.position + heading * new Vector3(0f, height, -radius);
			if (m_LookAt != null)
				transform.LookAt(m_LookAt.position);
			else
				transform.rotation = heading;
		}
	}
}
