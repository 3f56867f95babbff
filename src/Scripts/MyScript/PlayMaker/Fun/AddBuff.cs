/*
 * Two PlayMaker actions that apply a buff to the Actor on a target object and then finish in the
 * same frame. RPG_AddBuff uses a fixed buff asset and duration with no caster. RPG_AddBuffEx reads
 * the buff, duration, caster and skill from FSM variables and routes by m_BuffType to either an
 * Actor's m_Buffer or a Role's m_LastingBuffer. Both skip targets whose component is inactive,
 * disabled or dead.
 */
using UnityEngine;
using Buffs;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("添加BUFF.")]
    public class RPG_AddBuff : FsmStateAction
    {
        [Tooltip("目标对象")]
        [RequiredField]
        public FsmOwnerDefault gameObject;
        [Tooltip("附加Buff")]
        public IBuffData m_AttachedBuff;
        [Tooltip("Buff持续时间")]
        public float m_BuffDuration;

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            if (go)
            {
                Actor act = go.GetComponent<Actor>();
                // Inactive, disabled or dead Actors are skipped without a message; only a missing
                // Actor component is logged.
                if (act)
                {
                    if (act.isActiveAndEnabled && !act.IsDead())
                    {
                        act.m_Buffer.AddBuffer(m_AttachedBuff, m_BuffDuration, null);
                    }
                }
                else
                {
                    Debug.LogError("对象不存在Actor", go);
                }
            }
            Finish();
        }
    }

    [ActionCategory("0RPG_New")]
    [Tooltip("添加BUFF.")]
    public class RPG_AddBuffEx : FsmStateAction
    {
        [Tooltip("目标对象")]
        [RequiredField]
        public FsmOwnerDefault gameObject;
        [Tooltip("buff类型")]
        public BuffType m_BuffType;
        [Tooltip("附加Buff")]
        public FsmObject buff;
        [Tooltip("Buff持续时间")]
        public FsmFloat duration;
        [Tooltip("施加者")]
        public FsmGameObject caster;
        [Tooltip("技能")]
        public FsmObject skill;

        /// <summary>
        /// Each input starts as a variable reference, so the inspector offers FSM variable pickers
        /// instead of literal fields.
        /// </summary>
        public RPG_AddBuffEx()
        {
            buff = new FsmObject() { UseVariable = true };
            duration = new FsmFloat() { UseVariable = true };
            caster = new FsmGameObject() { UseVariable = true };
            skill = new FsmObject() { UseVariable = true };
        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            if (go)
            {
                switch (m_BuffType)
                {
                    case BuffType.普通buff:
                        {
                            Actor act = go.GetComponent<Actor>();
                            if (act && act.isActiveAndEnabled && !act.IsDead())
                            {
                                // The `as` cast yields null when the assigned object is not an
                                // IBuffData.
                                act.m_Buffer.AddBuffer(buff.Value as IBuffData, duration.Value, caster.Value, skill.Value);
                            }
                        }
                        break;
                    case BuffType.永久buff:
                        {
                            Role act = go.GetComponent<Role>();
                            if (act && act.isActiveAndEnabled && !act.IsDead())
                            {
                                // The lasting buffer is given a duration of -1, and the duration
                                // input is ignored in this branch. A BuffType value not listed
                                // here adds nothing.
                                act.m_LastingBuffer.AddBuffer(buff.Value as IBuffData, -1, caster.Value, skill.Value);
                            }
                        }
                        break;
                }
            }
            Finish();
        }
    }
}
