/*
 * Player-only buff that links casts of SlotType.普攻 skills to SP. Each such cast spends m_CostSP.
 * Later hits from such skills put m_DamageBuffer on the target for m_Duration seconds. The cast
 * handler stores in _hasSP whether SP was positive before spending, and the hit handler reads it,
 * so a cast must be reported before its hits.
 */
using UnityEngine;

namespace Buffs
{
    public class BuffWanRen : IBuffData
    {
        [Header("万刃-普攻每击消耗x点剑意创建一个伤害buff")]
        [Tooltip("消耗剑意")]
        public int m_CostSP;
        [Tooltip("附加伤害。")]
        public IBuffData m_DamageBuffer;
        public float m_Duration = 0.618f;

        private bool _hasSP;
        
        public override void OnEntry(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnEntry(a, rtd);

            a.funOnCastSkill += OnCastSkill;
            a.funOnHitOther += OnHitOther;
            
            (a as Player).m_JYTalent.m_bWanRen = true;
        }

        public override void OnLeave(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnLeave(a, rtd);

            a.funOnCastSkill -= OnCastSkill;
            a.funOnHitOther -= OnHitOther;

            (a as Player).m_JYTalent.m_bWanRen = false;
        }

        private void OnCastSkill(Actor a, SkillNode sk)
        {
            if (sk.m_SlotType == SkillNode.SlotType.普攻)
            {
                Player p = a as Player;
                // This is checked before the subtraction, so with 1 SP and a cost of 3 the swing
                // still counts as charged.
                _hasSP = p.m_JYTalent.SP > 0;
                p.m_JYTalent.AddSP(-m_CostSP);
                
            }
        }

        private void OnHitOther(Actor a, Actor other, SkillNode sk)
        {
            if (_hasSP && sk.m_SlotType == SkillNodeBase.SlotType.普攻)
            {
                // Targets for which the skill's ExistHurtObj already reports true get no extra
                // buff.
                if (!sk.ExistHurtObj(other.gameObject))
                {
                    other.m_Buffer.AddBuffer(m_DamageBuffer, m_Duration, a.gameObject, sk);
                }
            }
        }

    }
}
