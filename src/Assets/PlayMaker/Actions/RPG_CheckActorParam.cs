/*
 * ActorParamBase maps each Type to a read or a write on an Actor, casting the actor to Player,
 * Friend, Role or Monster as the type needs. The get, set and check actions all go through it.
 * RPG_CheckActorParam reads one parameter and compares it with m_Param, or with m_IntParam when
 * that is set, then sends lessThan, equal or greaterThan. It caches the resolved Actor in _actor,
 * resolves a BodyPart to its host, and can repeat the check every frame.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    public class ActorParamBase
    {
        /// <summary>
        /// The numeric values follow declaration order, as the trailing comments show, so inserting
        /// or reordering members changes the number of every member after that point.
        /// </summary>
        public enum Type
        {
            生命比,//0
            等级,//1
            体力,//2
            怪物类型,//3
            生命比增量,//4
            剑意比,//5
            Skill1CD,//6
            Skill2CD,//7
            Skill3CD,//8
            SkillXPCD,//9
            剑意值,//10
            保留,//11
            被背击,//12
            Killer属性,//13
            战斗状态,//14
            协战技CD,//15
            技能等级,// 16
            受伤值,
            炁,
            生命值,
            最大生命值,
            被激怒系数,
        }

        public ActorParamBase()
        {
        }

        /// <summary>
        /// Returns the parameter as a float. Flag-like types return 1 for true and -1 for false.
        /// Most CD and flag cases return -1 when the actor lacks the needed type. Cases that read
        /// through p, r or m without a check require the actor to be that type.
        /// </summary>
        public static float GetParam(Type t, Actor a, FsmObject param)
        {
            Player p = a as Player;
            Friend f = a as Friend;
            Role r = a as Role;
            Monster m = a as Monster;
            switch (t)
            {
                case Type.最大生命值:
                    return a.maxHP;
                case Type.生命值:
                    return a.curHP;
                case Type.生命比:
                    // The float cast keeps the ratio fractional when both values are integers: 30
                    // of 120 gives 0.25.
                    return (float)a.curHP / a.maxHP;
                case Type.等级:
                    return a.level;
                case Type.体力:
                    return r.m_CurAttr.curVitality;
                case Type.怪物类型:
                    return (int)m.data.monType;
                case Type.生命比增量:
                    Debug.Log("无效的类型.");
                    return 0;
                case Type.剑意比:
                    return p.m_JYTalent.SP / p.m_JYTalent.SPMax;
                case Type.剑意值:
                    return p.m_JYTalent.SP;
                case Type.Skill1CD:
                    // A Role takes precedence over a Monster here, and any other actor gets -1.
                    return r ? r.skill.skill1.GetCD() : (m ? m.data.skill1.GetCD() : -1);
                case Type.Skill2CD:
                    return r ? r.skill.skill2.GetCD() : (m ? m.data.skill2.GetCD() : -1);
                case Type.Skill3CD:
                    return m ? m.data.skill3.GetCD() : -1;
                case Type.SkillXPCD:
                    return m ? m.data.skillXP.GetCD() : -1;
                case Type.保留:
                    return 0;
                case Type.被背击:
                    // Returns 1 only for a Monster whose killerBackHit is set; every other case
                    // returns -1.
                    return (m && m.killerBackHit) ? 1 : -1;
                case Type.Killer属性:
                    return -1;
                case Type.战斗状态:
                    return (r && r.IsFighting) ? 1 : -1;
                case Type.协战技CD:
                    return f ? f.Skill.xzSkill.GetCD() : -1;
                case Type.技能等级:
                    // param must hold a GameObject carrying a SkillNodeBase; its ID selects which
                    // level the Role's skill set reports.
                    GameObject o = param.Value as GameObject;
                    return r.skill.QueryLevel(o.GetComponent<SkillNodeBase>().ID);
                case Type.受伤值:
                    return a.m_TempAttr.lostMaxHpFactor;
                case Type.炁:
                    return r.m_CurAttr.curQi;
                case Type.被激怒系数:
                    return a.m_TempAttr.jinu;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Writes v into the chosen field, truncating it with (int) where the target is an integer,
        /// so 0.9 becomes 0. Types with no case here, such as the CD types, change nothing.
        /// </summary>
        public static void SetParam(Type t, Actor a, float v)
        {
            Player p = a as Player;
            Role r = a as Role;
            Monster m = a as Monster;
            switch (t)
            {
                case Type.最大生命值:
                    if (r)
                    {
                        r.m_CurAttr.maxHp = (int)v;
                    }
                    else if (m)
                    {
                        m.m_FightAttr.m_HP = (int)v;
                    }
                    break;
                case Type.生命值:
                    if (r)
                    {
                        r.m_CurAttr.curHp = (int)v;
                    }
                    else if (m)
                    {
                        m.m_curHp = (int)v;
                    }
                    break;
                case Type.生命比:
                    // Sets HP by ratio, passing the difference to ResumeHp: with maxHP 200, v 0.5
                    // and curHP 40, newHP is 100 and 60 is resumed.
                    int newHP = (int)(a.maxHP * v);
                    a.ResumeHp(newHP - a.curHP, true);
                    break;
                case Type.等级:
                    m.SetLevel((int)v);
                    break;
                case Type.体力:
                    p.m_CurAttr.curVitality = (int)v;
                    break;
                case Type.生命比增量:
                    // Unlike 生命比, this adds v times maxHP on top of current HP: v 0.1 with maxHP
                    // 200 resumes 20.
                    a.ResumeHp((int)(a.maxHP * v), true);
                    break;
                case Type.剑意比:
                    // Adds rather than sets: v is scaled by SPMax and the result is passed to
                    // AddSP.
                    p.m_JYTalent.AddSP((int)(p.m_JYTalent.SPMax * v));
                    break;
                case Type.剑意值:
                    p.m_JYTalent.AddSP((int)v);
                    break;
                case Type.受伤值:
                    a.m_TempAttr.lostMaxHpFactor = v;
                    break;
                case Type.炁:
                    r.m_CurAttr.curQi = (int)v;
                    break;
                case Type.被激怒系数:
                    a.m_TempAttr.jinu = v;
                    break;
                default:
                    break;
            }
        }
    }

    [ActionCategory("0RPG_New")]
    [Tooltip("检查Actor参数.")]
    public class RPG_CheckActorParam : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(Actor))]
        [Tooltip("执行者.")]
        public FsmOwnerDefault gameObject;

        [ActionSection("输入")]
        [Tooltip("参数类型.")]
        public ActorParamBase.Type m_Type;
        [Tooltip("输入参数.")]
        public FsmObject m_InParam;


        /// <summary>
        /// The slider hints at 0 to 1, which suits the ratio types; other types can go past 1.
        /// </summary>
        [ActionSection("对比")]
        [Tooltip("对比值.")]
        [HasFloatSlider(0, 1)]
        public FsmFloat m_Param;

        [Tooltip("对比值.")]
        public FsmInt m_IntParam;

        [ActionSection("事件")]
        public FsmEvent lessThan;
        public FsmEvent equal;
        public FsmEvent greaterThan;
        [Tooltip("Repeat every frame")]
        public bool everyFrame;

        /// <summary>
        /// Cleared on each OnEnter, resolved once, then reused by every OnUpdate while the state
        /// runs.
        /// </summary>
        private Actor _actor;

        public RPG_CheckActorParam()
        {
            m_InParam = new FsmObject { UseVariable = true };
            m_Param = new FsmFloat { UseVariable = true };
            m_IntParam = new FsmInt { UseVariable = true };
        }

        public override void OnEnter()
        {
            _actor = null;
            DoCheck();
            // Without everyFrame the action finishes after one check. With it, OnUpdate repeats
            // the check and sends an event every frame.
            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoCheck();
        }

        private void DoCheck()
        {
            if(null == _actor)
            {
                GameObject owner = Fsm.GetOwnerDefaultTarget(gameObject);
                if (owner)
                {
                    IActor act = owner.GetComponent<IActor>();
                    // A BodyPart is resolved to its host, so checking a part reads the values of
                    // the actor that owns it.
                    if(act is BodyPart)
                    {
                        _actor = act.host;
                    }
                    else
                    {
                        _actor = act as Actor;
                    }
                }
            }
            if (_actor)
            {
                float value = ActorParamBase.GetParam(m_Type, _actor, m_InParam);
                // While m_IntParam is unset, the float comparison is used. Binding an int switches
                // to a truncated integer comparison.
                if (m_IntParam.IsNone)
                {
                    // Values within 0.0001 count as equal: 0.49995 against 0.5 sends equal.
                    if (Mathf.Abs(value - m_Param.Value) <= 0.0001f)
                    {
                        Fsm.Event(equal);
                    }
                    else if (value < m_Param.Value)
                    {
                        Fsm.Event(lessThan);
                    }
                    else
                    {
                        Fsm.Event(greaterThan);
                    }
                }
                else
                {
                    // The cast truncates toward zero: 2.9 becomes 2, so comparing it with 2 sends
                    // equal.
                    int intValue = (int)value;
                    if (intValue == m_IntParam.Value)
                    {
                        Fsm.Event(equal);
                    }
                    else if (intValue < m_IntParam.Value)
                    {
                        Fsm.Event(lessThan);
                    }
                    else
                    {
                        Fsm.Event(greaterThan);
                    }
                }
            }
        }
    }
}
