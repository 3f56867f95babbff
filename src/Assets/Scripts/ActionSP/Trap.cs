/*
 * Keeps a trap's PlayMakerFSM switched off from Awake until TrapActive turns it on. The activation
 * mode chosen in the inspector and the cached transform are only stored here.
 */
using UnityEngine;

namespace ActionSP
{
    public class Trap : MonoBehaviour
    {
        public enum ActiveType
        {
            无,
            引火激活,
            灭火激活
        };
        [Tooltip("激活方式")]
        public ActiveType m_ActiveType = ActiveType.无;

        PlayMakerFSM _fsm = null;

        Transform _myTr;
        public Transform myTr
        {
            get
            {
                return _myTr;
            }
        }
        void Awake()
        {
            _myTr = transform;
            _fsm = GetComponent<PlayMakerFSM>();
            // GetComponent returns null when the object has no PlayMakerFSM, so this line throws
            // in that case.
            _fsm.enabled = false;
        }

        public void TrapActive()
        {
            _fsm.enabled = true;
        }
    }
}
