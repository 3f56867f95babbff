/*
 * Adds the owner target to ResMgr.triggerTransportObj and finishes. A null target adds nothing,
 * but the action still finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("1RPG_Action")]
    [Tooltip("登记一个剧情模式下的传送点触发对象.")]
    public class RPG_RegTriggerTransportObject : FsmStateAction
    {
        [RequiredField]
        [Tooltip("控制的对象")]
        public FsmOwnerDefault gameObject;

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            if(null==go)
            {
                Finish();
                return;
            }

            ResMgr.triggerTransportObj.Add(go);
            Finish();
        }
    }
}
