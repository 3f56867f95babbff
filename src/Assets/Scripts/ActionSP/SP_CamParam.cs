/*
 * Stores camera far-plane, clear-flag and background-colour settings; it applies nothing itself.
 */
using UnityEngine;

namespace ActionSP
{
    public class SP_CamParam : MonoBehaviour
    {
        public float m_FarPlane = 50;
        public CameraClearFlags m_ClearFlags = CameraClearFlags.Color;
        public Color m_Color = Color.black;
    }
}
