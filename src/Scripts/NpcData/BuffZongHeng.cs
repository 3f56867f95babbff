/*
 * While attached, each SP change sets the player's m_zhDamage to m_DamageFactor times the whole
 * tenths of SPMax currently held.
 */
using UnityEngine;

namespace Buffs
{
    public class BuffZongHeng : IBuffData
    {
        [Header("纵横-剑意每增加10%，增加伤害x%")]
        [Range(0, 100)]
        public float m_DamageFactor;

        public override void OnEntry(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnEntry(a, rtd);

            (a as Player).funOnSPModified += OnSPModified;
        }

        public override void OnLeave(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnLeave(a, rtd);

            (a as Player).funOnSPModified -= OnSPModified;
        }

        private void OnSPModified(Actor a)
        {
            Player p = a as Player;
            // SP 45 of SPMax 100 gives n = 4, so a factor of 3 yields 12.
            int n = (int)(p.m_JYTalent.SP * 10 / p.m_JYTalent.SPMax);
            p.m_JYTalent.m_zhDamage = n * m_DamageFactor;
        }
    }

}
