/*
 * On entry, passes each m_Skills entry's m_ID together with m_SP to the player's talent ZhiJie,
 * one call per skill.
 */
using UnityEngine;

namespace Buffs
{
    public class BuffZhiJie : IBuffData
    {
        [Header("知节-指定技能节省x点剑意")]
        [Tooltip("节省的SP点")]
        public int m_SP;
        [Tooltip("目标技能")]
        public SkillNode[] m_Skills;

        public override void OnEntry(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnEntry(a, rtd);

            foreach(var sk in m_Skills)
            {
                (a as Player).m_JYTalent.ZhiJie(sk.m_ID, m_SP);
            }
        }
    }
}
