/*
 * Writes m_ParamValue into the owner's Actor through ActorParamBase.SetParam and finishes in the
 * same frame. With no owner GameObject, nothing changes. Whether the value is set, added or scaled
 * by max HP depends on m_Type.
 */
using UnityEngine;
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("设置Actor参数.")]
    public class RPG_SetActorParam : FsmStateAction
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


        public RPG_SetActorParam()
        {

        }

        public override void OnEnter()
        {
            GameObject owner = Fsm.GetOwnerDefaultTarget(gameObject);
            if (owner)
            {
                Actor actor = owner.GetComponent<Actor>();
                ActorParamBase.SetParam(m_Type, actor, m_ParamValue.Value);
            }
            Finish();
        }
    }
}
