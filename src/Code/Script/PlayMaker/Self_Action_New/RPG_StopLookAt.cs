/*
 * Stops a look-at by destroying the SP_LookAt component on the owner or a chosen object, then
 * finishes at once. With no object or no component, it only finishes.
 */
using ActionSP;
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("停止持续看向目标.")]
    public class RPG_StopLookAt : FsmStateAction
    {
        [Tooltip("The GameObject to rotate.")]
        [RequiredField]
        public FsmOwnerDefault gameObject;

        public RPG_StopLookAt()
        {

        }

        public override void OnEnter()
        {
            GameObject go = base.Fsm.GetOwnerDefaultTarget(this.gameObject);
            if (go)
            {
                SP_LookAt lookSP = go.GetComponent<SP_LookAt>();
                if (lookSP)
                {
                    // Unity carries out Destroy at the end of the frame, not at once.
                    GameObject.Destroy(lookSP);
                }
            }

            base.Finish();
        }
    }
}
