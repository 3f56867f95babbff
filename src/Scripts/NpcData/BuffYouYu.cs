/*
 * Keeps the player's m_JYTalent.m_bYouYu true while attached and false after leave. m_NoUseParam
 * is never read.
 */
using UnityEngine;

namespace Buffs
{
    public class BuffYouYu : IBuffData
    {
        [Header("有余-破魔剑诀可打断普攻")]
        public int m_NoUseParam;

        public override void OnEntry(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnEntry(a, rtd);
            (a as Player).m_JYTalent.m_bYouYu = true;
        }

        public override void OnLeave(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnLeave(a, rtd);
            (a as Player).m_JYTalent.m_bYouYu = false;
        }

    }
}
