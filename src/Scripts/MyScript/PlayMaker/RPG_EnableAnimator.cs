/*
 * PlayMaker action that enables or disables the Animator on the owner object according to bSet and
 * finishes immediately; objects without an Animator are ignored.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("设置Anmator.")]
    public class RPG_EnableAnimator : FsmStateAction
    {
        [Tooltip("目标对象")]
        [RequiredField]
        public FsmOwnerDefault parent;
        public FsmBool bSet;

        public RPG_EnableAnimator()
        {
            // bSet starts as a variable reference, so the inspector offers an FSM bool variable
            // rather than a literal checkbox.
            bSet = new FsmBool() { UseVariable = true };
        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(parent);
            if (go)
            {
                Animator ani = go.GetComponent<Animator>();
                if (ani)
                {
                    ani.enabled = bSet.Value;
                }
            }
            Finish();
        }
    }
}
