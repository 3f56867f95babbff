/*
 * One-shot counter for a Player. The first hit taken breaks the current skill, casts
 * m_CounterSkill at the attacker, plays m_CounterEffs untracked, and removes this buff by ID. If
 * the player knows cxSkill, cxBuff is queued. Otherwise, if it knows yrSkill, yrBuff is queued.
 * Each queued buff lasts its matching duration.
 */
using UnityEngine;

namespace Buffs
{
    public class BuffXinRen : IBuffData
    {
        [Header("心刃属性")]
        [Tooltip("反击技能")]
        public SkillNode m_CounterSkill;
        public BPNode[] m_CounterEffs;

        [Header("残心配置")]
        public SkillNodeBase cxSkill;
        public IBuffData cxBuff;
        public float cxDuration;

        [Header("游刃配置")]
        public SkillNodeBase yrSkill;
        public IBuffData yrBuff;
        public float yrDuration;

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
            BindEffect(me, m_CounterEffs, false);

            if (p.m_Skill.Exist(cxSkill.ID))
            {
                // The add is deferred 0.618 s through CoroutineMgr, so it lands after this buff
                // has already been removed on the last line.
                Singleton<CoroutineMgr>.Get.Invoke(() => {
                    p.m_Buffer.AddBuffer(cxBuff, 
                        cxDuration);
                }, 0.618f);
            }
            else if (p.m_Skill.Exist(yrSkill.ID))
            {
                Singleton<CoroutineMgr>.Get.Invoke(() => {
                    p.m_Buffer.AddBuffer(yrBuff, 
                        yrDuration);
                }, 0.618f);
            }

            p.m_Buffer.RemoveBuffer(ID);

        }

    }
}
