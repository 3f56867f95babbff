/*
 * Checks whether the owner's Box has a registered event. It writes the answer to storeResult and
 * sends trueEvent or falseEvent. If the owner or its Box is missing, no event is sent and
 * storeResult is left unchanged.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("检查宝箱.")]
    public class RPG_CheckBox : FsmStateAction
    {
        [RequiredField]
        [Tooltip("执行者.")]
        public FsmOwnerDefault gameObject;

        [UIHint(UIHint.Variable)]
		public FsmBool storeResult;

        public FsmEvent trueEvent;
        public FsmEvent falseEvent;

        public RPG_CheckBox()
        {

        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            if (go)
            {
                ActionSP.Box box = go.GetComponent<ActionSP.Box>();
                if (box)
                {
                    // Only a positive m_EventID is looked up. An ID of 0 or below is always false,
                    // even if the gevent collection contains it.
                    if (box.m_EventID > 0 && ResMgr.gevent.Contains(box.m_EventID))
                    {
                        storeResult.Value = true;
                        Fsm.Event(trueEvent);
                    }
                    else
                    {
                        storeResult.Value = false;
                        Fsm.Event(falseEvent);
                    }
                }
            }

            Finish();
        }
    }
}
