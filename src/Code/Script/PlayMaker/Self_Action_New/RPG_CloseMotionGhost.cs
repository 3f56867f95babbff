/*
 * Removes the SP_MotionGhost component that RPG_MotionGhost adds, from the owner or a chosen
 * object, then finishes at once.
 */
using UnityEngine;
using ActionSP;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("关闭运动残影")]
    public class RPG_CloseMotionGhost : FsmStateAction
    {
        [Tooltip("指定对象")]
        public FsmOwnerDefault targetObject;

        public RPG_CloseMotionGhost() { }

        public override void OnEnter()
        {
            GameObject go = base.Fsm.GetOwnerDefaultTarget(targetObject);
            if (go)
            {
                SP_MotionGhost component = go.GetComponent<SP_MotionGhost>();
                if (component)
                {
                    // GetComponent returns a single instance, so if several were added, each entry
                    // removes just one.
                    GameObject.Destroy(component);
                }
            }
            base.Finish();
        }
    }
}
