/*
 * While attached, each combo change recomputes the player's m_zyDamage from the team's current
 * combo hit count. m_ComboHit thresholds pair with m_DamageFactor bonuses by index.
 */
using System;
using UnityEngine;

namespace Buffs
{
    public class BuffZhouYu : IBuffData
    {
        [Header("骤雨-连击数到达x伤害增加y%")]
        public int[] m_ComboHit;
        [Range(0, 100)]
        public float[] m_DamageFactor;

        public override void OnEntry(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnEntry(a, rtd);

            (a as Player).funOnComboModified += OnComboModified;
        }

        public override void OnLeave(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnLeave(a, rtd);

            (a as Player).funOnComboModified -= OnComboModified;
        }

        private void OnComboModified(Actor a)
        {
            Player p = a as Player;
            p.m_JYTalent.m_zyDamage = 0;
            // Scans from the end and keeps the first threshold reached, so thresholds must ascend.
            // With thresholds 10, 20 and bonuses 5, 12, a 15-hit combo gives 5, and under 10 gives
            // 0.
            for (int i = m_ComboHit.Length - 1; i >= 0; i--)
            {
                if (Singleton<Team>.Get.combo.hit >= m_ComboHit[i])
                {
                    p.m_JYTalent.m_zyDamage = m_DamageFactor[i];
                    break;
                }
            }
        }
        
    }
}
