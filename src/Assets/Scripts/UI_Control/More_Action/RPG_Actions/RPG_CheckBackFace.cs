/*
 * Tests whether the owner object stands behind targetObject, within a cone of angle degrees around
 * the direction straight back from the target's facing. Only horizontal positions count. It sends
 * trueEvent or falseEvent, then finishes at once. A missing object counts as not behind.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("判定gameObject是否在targetObject的背后.")]
    public class RPG_CheckBackFace : FsmStateAction
    {
        [RequiredField]
        public FsmOwnerDefault gameObject;

        [RequiredField]
        [Tooltip("目标对象")]
        public FsmGameObject targetObject = new FsmGameObject() { UseVariable = true };

        [RequiredField]
        [HasFloatSlider(0f, 90f)]
        [Tooltip("存储值")]
        public FsmFloat angle = 15f;

        public FsmEvent trueEvent;
        public FsmEvent falseEvent;

        public RPG_CheckBackFace()
        {
        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            GameObject goTarget = targetObject.Value;
            if (go && goTarget)
            {
                Vector3 dir = go.transform.position - goTarget.transform.position;
                // Dropping the height difference and normalizing makes the dot product below
                // depend only on the horizontal angle.
                dir.y = 0;
                dir.Normalize();
                // Because both vectors have length 1, d is the cosine of the angle between the
                // target's facing and the direction from the target to the owner. A value of -1
                // means the owner is directly behind.
                float d = Vector3.Dot(goTarget.transform.forward, dir); //google：向量夹角 dot
                // With the default angle of 15, cos is about 0.966, so d must be below -0.966.
                // That means the owner is within 15 degrees of directly behind. With angle 90 the
                // bound is about 0, so anything behind the target's side line passes.
                if (d < -Mathf.Cos(Mathf.Deg2Rad * angle.Value))
                {
                    Fsm.Event(trueEvent);
                }
                else
                {
                    Fsm.Event(falseEvent);
                }
            }
            else
            {
                Fsm.Event(falseEvent);
            }

            Finish();
        }
    }
}
