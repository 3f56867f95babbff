/*
 * Counter-casts a skill after a dodge. Casting a 腾挪 slot skill arms _firstHit. The next hit on the
 * actor disarms it and, if every buff in m_Buff is present and m_CastSkill is cooled, casts
 * m_CastSkill from the actor at the attacker. Entry adds both handlers and leave removes them.
 */
using UnityEngine;

namespace Buffs
{
    public class BuffJianXing : IBuffData
    {
        [Header("剑行：存在m_Buff时受击，释放m_Skill")]
        public IBuffData[] m_Buff;
        [Tooltip("释放技能")]
        public SkillNode m_CastSkill;

        /// <summary>
        /// Kept on this buff object rather than in the per-actor runtime data.
        /// </summary>
        bool _firstHit;

        public override void OnEntry(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnEntry(a, rtd);
            a.funOnCastSkill += OnCastSkill;
            a.funOnHitMe += OnHitMe;
        }
        public override void OnLeave(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnLeave(a, rtd);
            a.funOnCastSkill -= OnCastSkill;
            a.funOnHitMe -= OnHitMe;
        }

        void OnCastSkill(Actor a, SkillNode sk)
        {
            if (sk.m_SlotType == SkillNodeBase.SlotType.腾挪) {
                _firstHit = true;
            }
        }

        void OnHitMe(Actor me, Actor other, SkillNode sk)
        {
            if (_firstHit) {
                // Cleared before the checks, so only the first hit after a dodge counts, even when
                // the conditions fail.
                _firstHit = false;
                if (CheckCondition(me)) {//检测前置条件
                    if (m_CastSkill && m_CastSkill.IsCooled()) {//释放技能条件
                        m_CastSkill.Cast(me.gameObject, other.gameObject);
                    }
                }
            }
        }

        bool CheckCondition(Actor me)
        {
            // An empty m_Buff array passes; any single missing buff fails.
            foreach (var item in m_Buff) {
                if (!me.m_Buffer.ContainBuffer(item)) {
                    return false;
                }
            }
            return true;
        }
    }
}
