/*
 * Reads whether a game object is active in the hierarchy, stores the result in a bool variable and
 * fires the true or false event. OnEnter runs the check once and finishes unless everyFrame is
 * set, in which case OnUpdate repeats it each frame.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("判定GO是否激活.")]
    public class RPG_GOIsVisable : FsmStateAction
    {
        [RequiredField]
        [Tooltip("控制的对象")]
        public FsmOwnerDefault gameObject;
        [Tooltip("完成事件")]
        public FsmEvent trueEvent;
        [Tooltip("完成事件")]
        public FsmEvent falseEvent;
        [UIHint(UIHint.Variable)]
        [Tooltip("Store the result in a bool variable.")]
        public FsmBool storeResult;
        public bool everyFrame;

        public override void OnEnter()
        {
            DoIsVisible();
            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            DoIsVisible();
        }

        void DoIsVisible()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            if (go)
            {
                // activeInHierarchy is false when any parent is inactive, even if the object
                // itself is active.
                var isVisi = go.activeInHierarchy;
                storeResult.Value = isVisi;
                Fsm.Event(isVisi ? trueEvent : falseEvent);
            }
        }


    }

}
