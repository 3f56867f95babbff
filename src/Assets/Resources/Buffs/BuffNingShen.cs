/*
 * Adds m_Factor to the actor's temp huixin on entry and removes the same amount on leave, so
 * several instances stack additively.
 */
using UnityEngine;

namespace Buffs
{
    public class BuffNingShen : IBuffData
    {
        [Header("凝神-增加会心x%")]
        [Range(0, 100f)]
        public float m_Factor;

        public override void OnEntry(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnEntry(a, rtd);
            a.m_TempAttr.huixin += m_Factor;
        }
        public override void OnLeave(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnLeave(a, rtd);
            a.m_TempAttr.huixin -= m_Factor;
        }
    }
}
