/*
 * Adds m_Factor to the actor's temp tili on entry and subtracts it on leave, so negative factors
 * lower it.
 */
using UnityEngine;

namespace Buffs
{
    public class BuffNaYuan : IBuffData
    {
        [Header("纳元-加快体力恢复x%")]
        [Range(-100, 100f)]
        public float m_Factor;

        public override void OnEntry(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnEntry(a, rtd);
            // The change is additive, so several such buffs stack and each removes only its own
            // share.
            a.m_TempAttr.tili += m_Factor;
        }
        public override void OnLeave(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnLeave(a, rtd);
            a.m_TempAttr.tili -= m_Factor;
        }
    }
}
