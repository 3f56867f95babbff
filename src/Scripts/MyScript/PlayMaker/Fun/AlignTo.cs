/*
 * Two PlayMaker actions that do their work once on state entry and then finish. The first copies a
 * target's world position and rotation onto the owner, then optionally sets its active state and
 * its Actor AI. The second drops an object to the ground and undoes the move when the height
 * change exceeds a limit.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("把物体对齐到另一个物体(位置和三个轴的朝向).")]
    public class RPG_AlignTo : FsmStateAction
    {
        [Tooltip("执行者.")]
        [RequiredField]
        public FsmOwnerDefault gameObject;
        [Tooltip("对齐到的目标.")]
        [RequiredField]
        public FsmOwnerDefault targetObject;
        [Tooltip("修正到激活.")]
        public FsmBool modifiedToActive;
        [Tooltip("修正到激活.")]
        public FsmBool modifiedAIToActive;

        public RPG_AlignTo()
        {
            // Marking both as variables leaves IsNone true until one is assigned, so each toggle
            // is skipped by default.
            modifiedToActive = new FsmBool() { UseVariable = true };
            modifiedAIToActive = new FsmBool() { UseVariable = true };
        }

        public override void OnEnter()
        {
            GameObject a = Fsm.GetOwnerDefaultTarget(gameObject);
            GameObject b = Fsm.GetOwnerDefaultTarget(targetObject);
            // Unity's bool conversion also treats destroyed objects as missing.
            if (!a || !b)
            {
                Finish();
                Debug.LogWarning("err: " + a + " AlignTo " + b);
                return;
            }

            a.transform.position = b.transform.position;
            a.transform.rotation = b.transform.rotation;

            if(!modifiedToActive.IsNone)
            {
                a.SetActive(modifiedToActive.Value);
            }

            if(!modifiedAIToActive.IsNone)
            {
                a.GetComponent<Actor>().SetAI(modifiedAIToActive.Value);
            }

            Finish();
        }
    }
    [ActionCategory("0RPG_New")]
    [Tooltip("把物体拉到地表.")]
    public class RPG_ToGround : FsmStateAction
    {
        [Tooltip("执行者.")]
        [RequiredField]
        public FsmOwnerDefault gameObject;
        public FsmFloat yAccepted;

        public RPG_ToGround()
        {
            yAccepted = new FsmFloat() { UseVariable = true };
        }

        public override void OnEnter()
        {
            GameObject a = Fsm.GetOwnerDefaultTarget(gameObject);
            if (a)
            {
                // The start position is saved before grounding so the drop can be measured and
                // reverted.
                Vector3 v = a.transform.position;
                BaseFun.ToGround(a);
                if (!(yAccepted.IsNone))
                {
                    // For example, a start y of 5 grounded to 1 with yAccepted 2 differs by 4, so
                    // y goes back to 5. With yAccepted 5 the grounded position stays.
                    if (Mathf.Abs(a.transform.position.y - v.y) > yAccepted.Value)
                    {
                        a.transform.position = v;
                    }
                }
            }
            Finish();
        }
    }
}
