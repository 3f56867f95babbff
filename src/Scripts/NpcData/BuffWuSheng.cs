/*
 * Sets the player's m_JYTalent.m_bWuSheng while the buff is attached and clears it on leave.
 * m_NoUseParam is never read.
 */
using UnityEngine;

namespace Buffs
{
    public class BuffWuSheng : IBuffData
    {
        [Header("无生-极刃状态下，普通攻击解锁第五段")]
        public int m_NoUseParam;

        public override void OnEntry(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnEntry(a, rtd);
            (a as Player).m_JYTalent.m_bWuSheng = true;
        }

        public override void OnLeave(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnLeave(a, rtd);
            (a as Player).m_JYTalent.m_bWuSheng = false;
        }
        
    }
}
