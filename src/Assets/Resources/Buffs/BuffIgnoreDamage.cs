/*
 * Raises the actor's ignoreHurt to m_IgnoreDamage and optionally sets FState.无敌. This happens on
 * entry and on every fixed-data pass. Leaving zeroes both values and then calls the buffer's
 * FixedData.
 */
using UnityEngine;

namespace Buffs
{
    public class BuffIgnoreDamage : IBuffData
    {
        [Header("减伤-忽视伤害x%")]
        [Tooltip("忽视的伤害x%")]
        [Range(0, 100f)]
        public float m_IgnoreDamage;
        [Tooltip("设置无敌状态")]
        public bool m_WuDi;

        public override void OnEntry(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnEntry(a, rtd);
            OnFixedData(a);
        }
        public override void OnFixedData(Actor a)
        {
            base.OnFixedData(a);
            // Only a higher value overrides. With 30 already set, a 20 buff changes nothing, and
            // the 无敌 state is left untouched too.
            if (a.m_TempAttr.ignoreHurt < m_IgnoreDamage) {
                a.m_TempAttr.ignoreHurt = m_IgnoreDamage;
                if (m_WuDi) {
                    a.fstate = FState.无敌;
                }
            }
        }
        public override void OnLeave(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnLeave(a, rtd);
            a.m_TempAttr.ignoreHurt = 0;
            a.fstate = FState.None;
            a.m_Buffer.FixedData();
        }
    }
}
