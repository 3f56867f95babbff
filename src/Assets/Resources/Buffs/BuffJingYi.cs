/*
 * On entry, removes from the actor the buffs in each listed DBuffState; leaving adds nothing
 * beyond the base.
 */
using UnityEngine;

namespace Buffs
{
    public class BuffJingYi : IBuffData
    {
        [Header("净衣-驱散的状态")]
        public DBuffState[] m_Dispel;

        public override void OnEntry(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnEntry(a, rtd);
            // Runs once at entry, so matching buffs added later stay.
            foreach (var item in m_Dispel) {
                a.m_Buffer.RemoveBufferByState(item);
            }
        }
        public override void OnLeave(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnLeave(a, rtd);
        }
    }
}
