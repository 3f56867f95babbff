/*
 * Speed buff that applies only while the player's m_bJiRen flag is set. Each frame compares the
 * flag with the cached bakJiRen and calls OnFixedData only when it flips. That sets speed to 1 +
 * m_SpeedUp/100 (20 gives 1.2) or back to 1. The icon is hidden while the cached flag is off.
 */
using System;
using UnityEngine;

namespace Buffs
{
    public class BuffYuFeng : IBuffData
    {
        [Header("御风-极刃状态下，移动速度加成x%")]
        [Range(0, 100)]
        public float m_SpeedUp;

        private bool bakJiRen = false;

        public override bool isShowIcon
        {
            get
            {
                return bakJiRen? base.isShowIcon : false;
            }
        }

        public override void OnPerFrame(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnPerFrame(a, rtd);

            Player p = a as Player;
            if (bakJiRen != p.m_JYTalent.m_bJiRen)
            {
                bakJiRen = p.m_JYTalent.m_bJiRen;
                OnFixedData(a);
            }
        }

        public override void OnFixedData(Actor a)
        {
            base.OnFixedData(a);
            Player p = a as Player;
            if (p.m_JYTalent.m_bJiRen)
            {
                a.OnSpeed(1 + m_SpeedUp / 100);
            }
            else
            {
                p.OnSpeed(1);
            }
        }
    }
}
