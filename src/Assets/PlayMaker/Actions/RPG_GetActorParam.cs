/*
 * Reads one actor parameter through ActorParamBase.GetParam and writes it to both store and
 * intStore, then finishes. When there is no owner GameObject, neither output is written.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("获取Actor参数.")]
    public class RPG_GetActorParam : FsmStateAction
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

        [ActionSection("输出")]
        [Tooltip("获取的值.")]
        public FsmFloat store;
        public FsmInt intStore;

        private Actor _actor;

        public RPG_GetActorParam()
        {
            m_InParam = new FsmObject { UseVariable = true };
            store = new FsmFloat { UseVariable = true };
            intStore = new FsmInt { UseVariable = true };
        }

        public override void OnEnter()
        {
            GameObject owner = Fsm.GetOwnerDefaultTarget(gameObject);
            if (owner)
            {
                Actor actor = owner.GetComponent<Actor>();
                store.Value = ActorParamBase.GetParam(m_Type, actor, m_InParam);
                // GetParam runs a second time and its result is truncated, so when store holds
                // 2.7, intStore holds 2.
                intStore.Value = (int)ActorParamBase.GetParam(m_Type, actor, m_InParam);
            }
            Finish();
        }
    }
}
