/*
 * One-shot counter for a Player. The first hit taken breaks its current skill, casts
 * m_CounterSkill from the player at the attacker, and plays m_CounterEffs. It then removes this
 * buff by ID so it reacts only once.
 */
using UnityEngine;

namespace Buffs
{
    public class BuffXuanChong : IBuffData
    {
        [Header("悬重-使用指定技能反击")]
        [Tooltip("反击技能")]
        public SkillNode m_CounterSkill;
        public BPNode[] m_CounterEffs;

        public override void OnEntry(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnEntry(a, rtd);

            a.funOnHitMe += OnHitMe;
        }

        public override void OnLeave(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnLeave(a, rtd);

            a.funOnHitMe -= OnHitMe;
        }

        private void OnHitMe(Actor me, Actor other, SkillNode sk)
        {
            Player p = me as Player;
            p.OnSkillBreak();
            p.curSkill = m_CounterSkill;
            p.curSkill.Cast(me.gameObject, other.gameObject);
            // Passed as unmanaged so DestroyEffects on leave does not remove these effects.
            BindEffect(me, m_CounterEffs, false);

            p.m_Buffer.RemoveBuffer(ID);

        }

    }
}
