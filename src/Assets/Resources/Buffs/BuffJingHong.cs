/*
 * Rewards a well-timed dodge. Casting a 腾挪 slot skill arms _firstHit. On the next hit, if m_Buff
 * is on the actor, it binds m_hitEff, adds m_SPGet to the player's SP and flashes the SP display.
 * That hit disarms the flag whether or not the reward is given.
 */
using UnityEngine;

namespace Buffs
{
    public class BuffJingHong : IBuffData
    {
        [Tooltip("完美闪避：存在下面Buffer时受到攻击")]
        public IBuffData m_Buff;
        [Header("惊鸿-完美闪避时回复x点剑意")]
        [Tooltip("完美闪避时的受身特效")]
        public BPNode[] m_hitEff;
        [Tooltip("瞬间回复x剑意值")]
        public int m_SPGet;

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
                _firstHit = false;
                if (me.m_Buffer.ContainBuffer(m_Buff)) {
                    BindEffect(me, m_hitEff, true, false);
                    (me as Player).m_JYTalent.AddSP(m_SPGet);
                    ResMgr.UI_Role.SPFlash();
                }
            }
        }
    }
}
