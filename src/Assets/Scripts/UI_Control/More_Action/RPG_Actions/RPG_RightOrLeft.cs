/*
 * Decides whether the target is on the owner's left or right from the owner's own facing, ignoring
 * height. It sends leftEvent or rightEvent. If either object is missing, it sends neither and just
 * finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("判定target在gameObject的左边还是右边.")]
    public class RPG_RightOrLeft : FsmStateAction
    {
        [RequiredField]
        public FsmOwnerDefault gameObject;

        [RequiredField]
        [Tooltip("目标对象")]
        public FsmGameObject target = new FsmGameObject() { UseVariable = true };

        public FsmEvent leftEvent;
        public FsmEvent rightEvent;

        public RPG_RightOrLeft()
        {

        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            GameObject goTarget = target.Value;

            if (go && goTarget)
            {
                // The direction runs from the owner to the target. Flattening it keeps height
                // differences from affecting the side test.
                Vector3 dir = goTarget.transform.position - go.transform.position;
                dir.y = 0;
                dir.Normalize();

                // The dot product with the owner's right vector is positive for targets to the
                // right and negative for targets to the left.
                float d = Vector3.Dot(go.transform.right, dir); //google：向量夹角 dot
                // A d of exactly 0 goes to leftEvent. That includes targets straight ahead or
                // behind, and a target at the same horizontal position, where the normalized
                // direction is zero.
                if (d <= 0)
                {
                    Fsm.Event(leftEvent);
                }
                else
                {
                    Fsm.Event(rightEvent);
                }
            }

            Finish();
        }
    }
}
