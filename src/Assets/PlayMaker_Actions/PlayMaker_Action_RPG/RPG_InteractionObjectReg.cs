/*
 * Adds the owner game object to the shared ResMgr.jiaohu collection at most once and finishes. A
 * missing owner is ignored.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("1RPG_Action")]
    [Tooltip("添加交互对象.")]
    public class RPG_InteractionObjectReg : FsmStateAction
    {
        [RequiredField]
        [Tooltip("控制的对象")]
        public FsmOwnerDefault gameObject;

        public override void OnEnter()
        {
            GameObject myGo = Fsm.GetOwnerDefaultTarget(gameObject);
            if (myGo)
            {
                // The Contains check keeps the collection free of duplicates when the state is
                // entered repeatedly.
                if (!ResMgr.jiaohu.Contains(myGo))
                {
                    ResMgr.jiaohu.Add(myGo);
                }
            }
            Finish();
        }
    }
}
