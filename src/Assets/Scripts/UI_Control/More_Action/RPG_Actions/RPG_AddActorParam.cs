/*
 * Adds a number to one of an Actor's parameters: it finds the Actor on the owner object, reads the
 * current value of the chosen parameter type, then writes back that value plus m_ParamValue.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("设置Actor参数.")]
    public class RPG_AddActorParam : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(Actor))]
        [Tooltip("执行者.")]
        public FsmOwnerDefault gameObject;

        [Tooltip("参数类型.")]
        public ActorParamBase.Type m_Type;

        [Tooltip("获取的值.")]
        public FsmFloat m_ParamValue;

        private Actor _actor;

        public RPG_AddActorParam()
        {

        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            if (go)
            {
                Actor actor = go.GetComponent<Actor>();
                FsmObject obj = new FsmObject();
                // The value is read first so the write is relative, not absolute. For example, a
                // current value of 10 and m_ParamValue of 5 sets 15, and m_ParamValue of -5 sets
                // 5.
                float val = ActorParamBase.GetParam(m_Type, actor, obj);
                ActorParamBase.SetParam(m_Type, actor, val + m_ParamValue.Value);
            }
            Finish();
        }
    }
}
