/*
 * Adds m_Factor to the player's m_StrFactor and m_DamageFixed to its m_DamageFixed on entry, then
 * subtracts the same amounts on leave, so overlapping sources stack additively.
 */
using UnityEngine;

namespace Buffs
{
    public class BuffJianZhen : IBuffData
    {
        [Header("剑阵-天遁剑阵内,攻击提升x%")]
        [Range(0, 100f)]
        public float m_Factor;
        public int m_DamageFixed = 1;

        public override void OnEntry(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnEntry(a, rtd);
            // Treats the actor as a Player. The add and the subtract must stay paired for the
            // totals to return to their prior values.
            var p = a as Player;
            p.m_JYTalent.m_StrFactor += m_Factor;
            p.m_JYTalent.m_DamageFixed += m_DamageFixed;
        }
        public override void OnLeave(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnLeave(a, rtd);
            var p = a as Player;
            p.m_JYTalent.m_StrFactor -= m_Factor;
            p.m_JYTalent.m_DamageFixed -= m_DamageFixed;
        }
    }
}
