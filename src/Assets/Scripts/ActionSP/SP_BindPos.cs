/*
 * Each LateUpdate, moves this object to the target's position plus a world offset, ignoring
 * rotation; with no target set, Awake uses the parent.
 */
using UnityEngine;

namespace ActionSP
{
    public class SP_BindPos : MonoBehaviour
    {
        public Transform m_target;

        public Vector3 m_offset = Vector3.zero;

        private Transform _myTr;

        void Awake()
        {
            _myTr = transform;

            if (null == m_target) { m_target = _myTr.parent; }
        }

        void LateUpdate()
        {
            if (m_target)
            {
                _myTr.position = m_target.position + m_offset;
            }
        }
    }
}
