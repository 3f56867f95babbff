/*
 * Holds a scene's display name and location as inspector-set strings.
 */
using UnityEngine;

namespace ActionSP
{
    public class SP_SceneName : MonoBehaviour
    {
        [Tooltip("场景名字")]
        public string m_SceneName;
        [Tooltip("所在地")]
        public string m_Location;
    }
}
