/*
 * Removes the owner game object from ResMgr.jiaohu, the collection RPG_InteractionObjectReg adds
 * to, then finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("1RPG_Action")]
    [Tooltip("移除交互对象.")]
    public class RPG_InteractionObjectRemove : FsmStateAction
    {
        [RequiredField]
        [Tooltip("移除的对象")]
        public FsmOwnerDefault gameObject;

        public override void OnEnter()
        {
            GameObject myGo = Fsm.GetOwnerDefaultTarget(gameObject);
            // A missing owner finishes early without touching the collection.
            if (myGo == null)
            {
                Finish();
                return;
            }
            ResMgr.jiaohu.Remove(myGo);
            Finish();
        }
    }
}
