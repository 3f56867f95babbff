/*
 * Raises the player's m_SPBrainDelay to JiuLi on entry if it is lower. On leave it zeroes the
 * value only if it still equals JiuLi, so a larger value set elsewhere is kept.
 */
using UnityEngine;

namespace Buffs
{
    public class BuffJiu : IBuffData
    {
        [Header("酒-脱战后剑意不流失")]
        public float JiuLi = 10;
        public override void OnEntry(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnEntry(a, rtd);
            var p = a as Player;
            // Actors that are not a Player are skipped.
            if (p && p.m_JYTalent.m_SPBrainDelay < JiuLi) {
                p.m_JYTalent.m_SPBrainDelay = JiuLi;
            }
        }
        public override void OnLeave(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnLeave(a, rtd);
            var p = a as Player;
            if (p && p.m_JYTalent.m_SPBrainDelay == JiuLi) {
                p.m_JYTalent.m_SPBrainDelay = 0;
            }
        }
    }
}
