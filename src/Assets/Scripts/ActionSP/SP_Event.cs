/*
 * Adds or removes an event id in ResMgr.gevent when ModifyEvent is called.
 */
using HutongGames.PlayMaker.Actions;
using UnityEngine;

namespace ActionSP
{
    public class SP_Event : MonoBehaviour
    {
        public InteEvent m_FunEvent;
        public int m_Event;

        public bool m_bSet = true;

        public void ModifyEvent()
        {
            // m_Event is used only when m_FunEvent is 无.
            int e = m_FunEvent == InteEvent.无 ? m_Event : (int)m_FunEvent;

            if (m_bSet) { ResMgr.gevent.Add(e); }
            else { ResMgr.gevent.Remove(e); }
        }
    }
}
