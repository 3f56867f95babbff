/*
 * Gives a Player a configured skill in one slot while the buff lasts and puts the old skill back
 * when it ends. OnEntry keeps the replaced skill in _bak, and OnLeave passes _bak back through the
 * same helper, so OnEntry must run first.
 */
using UnityEngine;

namespace Buffs
{
    public class BuffTempSkill : IBuffData
    {
        [Header("临时技能属性")]
        [Tooltip("Buff持续期间获得的临时技能")]
        public SkillNodeBase m_Skill;

        /// <summary>
        /// Skill replaced on entry; stays null when the actor is not a Player or m_Skill is not a
        /// SkillNode.
        /// </summary>
        private SkillNodeBase _bak;

        public override void OnEntry(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnEntry(a, rtd);

            _bak = SetTempSkill(a, m_Skill);
        }

        public override void OnLeave(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnLeave(a, rtd);

            SetTempSkill(a, _bak);
        }

        /// <summary>
        /// The slot is picked from m_Skill rather than skb, so the restore targets the same slot.
        /// Returns the slot's previous skill, or null for unhandled types.
        /// </summary>
        private SkillNodeBase SetTempSkill(Actor a, SkillNodeBase skb)
        {
            SkillNodeBase bak = null;

            SkillNode sk = m_Skill as SkillNode;
            if (!sk)
            {
                return bak;
            }

            Player p = a as Player;
            if (null == p)
            {
                return bak;
            }

            switch(sk.m_MainType)
            {
                case SkillNodeBase.MainType.厥阴:
                    switch (sk.m_SlotType)
                    {
                        case SkillNodeBase.SlotType.普攻:
                            if (p)
                            {
                                bak = p.m_JYTalent.m_PuGongTemp;
                                p.m_JYTalent.m_PuGongTemp = skb as SkillNode;
                                p.m_Skill.hasModified = true;
                            }
                            break;
                        case SkillNodeBase.SlotType.技能2:
                            if (p)
                            {
                                bak = p.m_JYTalent.m_Skill2;
                                p.m_JYTalent.m_Skill2 = skb as SkillNode;
                                p.m_Skill.hasModified = true;
                            }
                            break;
                    }
                    break;
            }
            return bak;
        }

    }
}
