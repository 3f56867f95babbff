/*
 * Picks one SkillNode from the owner's Actor according to castType, casts it at target, and stores
 * the FSM that Cast returns in skillFsm. The actor is cast to Monster, Role and Friend at the same
 * time, and each case reads from whichever of these is non-null or leaves the skill null. A null
 * skill sends failEvent instead of casting. So does a skill that is still cooling down while
 * ignoreCD is false. The action finishes in the frame it enters, whether or not the cast happened.
 */
using UnityEngine;
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("2RPG_AI")]
    [Tooltip("释放技能.")]
    public class RPG_CastSkill : FsmStateAction
    {
        [RequiredField]
        [Tooltip("控制的对象")]
        public FsmOwnerDefault gameObject;
        /// <summary>
        /// Chooses which slot the switch reads; an unhandled value leaves the skill null and leads
        /// to failEvent.
        /// </summary>
        [Tooltip("施法类型")]
        public InteSkillType castType;
        [Tooltip("施法目标")]
        public FsmGameObject target;
        [Tooltip("忽略CD")]
        public FsmBool ignoreCD;
        [Tooltip("释放技能所创建的技能fsm")]
        public FsmObject skillFsm;
        [Tooltip("施法失败")]
        public FsmEvent failEvent;

        public RPG_CastSkill()
        {
            // ignoreCD starts true, so a newly added action casts regardless of cooldown until it
            // is switched off.
            this.ignoreCD = true;
            // skillFsm starts as a variable slot, so the FSM returned by Cast can be bound to an
            // FSM variable.
            this.skillFsm = new FsmObject { UseVariable = true };
        }

        public override void OnEnter()
        {
            GameObject owner = Fsm.GetOwnerDefaultTarget(gameObject);
            if (owner == null)
            {
                Finish();
                return;
            }
            Actor actor = owner.GetComponent<Actor>();
            // Each as-cast gives null when the actor is not of that type. The ternaries below try
            // Monster first, then Role or Friend, and fall back to null.
            Monster m = actor as Monster;
            Role r = actor as Role;
            Friend f = actor as Friend;
            SkillNode skill = null;
            // While the actor's buffer holds DBuffState.封印, the switch is skipped, skill stays
            // null and failEvent is sent.
            if (!actor.m_Buffer.ContainSState(DBuffState.封印))
            {
                switch (castType)
                {
                    // The L/R variants read the Monster's data as BossData, so they require a
                    // Monster owner whose data is a BossData.
                    case InteSkillType.pugongL:
                        skill = (m.data as BossData).pugongL;
                        break;
                    case InteSkillType.pugongR:
                        skill = (m.data as BossData).pugongR;
                        break;
                    case InteSkillType.pugong2L:
                        skill = (m.data as BossData).pugong2L;
                        break;
                    case InteSkillType.pugong2R:
                        skill = (m.data as BossData).pugong2R;
                        break;
                    case InteSkillType.pugong3L:
                        skill = (m.data as BossData).pugong3L;
                        break;
                    case InteSkillType.pugong3R:
                        skill = (m.data as BossData).pugong3R;
                        break;
                    case InteSkillType.pugong:
                        // Example: for a Role owner m is null, so r.skill.pugong is used. A Friend
                        // gets null here and fails.
                        skill = (m) ? m.pugong1 : ((r) ? r.skill.pugong : null);
                        break;
                    case InteSkillType.pugong2:
                        skill = (m) ? m.pugong2 : ((r) ? r.skill.pugong2 : null);
                        break;
                    case InteSkillType.pugong3:
                        skill = (m) ? m.pugong3 : ((r) ? r.skill.pugong3 : null);
                        break;
                    case InteSkillType.pugong4:
                        skill = (m) ? m.pugong4 : ((r) ? r.skill.pugong4 : null);
                        break;
                    case InteSkillType.skill1:
                        skill = (m) ? m.skill1 : ((r) ? r.skill.skill1 : null);
                        break;
                    case InteSkillType.skill2:
                        skill = (m) ? m.skill2 : ((r) ? r.skill.skill2 : null);
                        break;
                    case InteSkillType.skill3:
                        skill = (m) ? m.skill3 : (null);
                        break;
                    case InteSkillType.skill4:
                        skill = (m) ? m.skill4 : (null);
                        break;
                    case InteSkillType.skill5:
                        skill = (m) ? m.skill5 : (null);
                        break;
                    case InteSkillType.skillxp:
                        // skillxp uses the Monster's skillXP or, for a Friend, Skill.xpSkill; a
                        // Role gets null and fails.
                        skill = (m) ? m.skillXP : ((f) ? f.Skill.xpSkill : null);
                        break;
                    case InteSkillType.协战技:
                        skill = (f) ? f.Skill.xzSkill : null;
                        break;
                    case InteSkillType.Roll:
                        skill = (r) ? r.skill.roll : null;
                        break;
                    default:
                        break;
                }
            }
            if (skill)
            {
                if (ignoreCD.Value || skill.IsCooled())
                {
                    // The chosen skill is recorded as curSkill on a Monster or Role owner before
                    // casting; a Friend owner records nothing.
                    if (m)
                    {
                        m.curSkill = skill;
                    }
                    if (r)
                    {
                        r.curSkill = skill;
                    }
                    // Each successful cast overwrites skillFsm with whatever Cast returns.
                    skillFsm.Value = skill.Cast(owner, target.Value);
                }
                else
                {
                    Fsm.Event(failEvent);
                }
            }
            else
            {
                Fsm.Event(failEvent);
            }
            // Finish runs after any event has been sent, so every path ends the action in this
            // frame.
            Finish();
        }
    }
}
