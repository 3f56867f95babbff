/*
 * Adds m_Factor (limited to -100..0, so a reduction) to the actor's temporary mingzhong on entry
 * and subtracts it again on leave, so the two must pair.
 */
using UnityEngine;

namespace Buffs
{
    public class BuffShiHun : IBuffData
    {
        [Header("失魂-命中下降x%")]
        [Range(-100, 0)]
        public float m_Factor;

        public override void OnEntry(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnEntry(a, rtd);

            a.m_TempAttr.mingzhong += m_Factor;
        }

        public override void OnLeave(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnLeave(a, rtd);
            
            a.m_TempAttr.mingzhong -= m_Factor;
        }

    }
}
