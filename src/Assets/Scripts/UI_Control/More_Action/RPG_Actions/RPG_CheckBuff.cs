/*
 * PlayMaker state action that, on entering its state, finds the target's Actor and fires trueEvent
 * if its buffer contains m_Buff, otherwise falseEvent, then finishes at once.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("检测BUFF.")]
    public class RPG_CheckBuff : FsmStateAction
    {
        [RequiredField]
        [Tooltip("目标对象")]
        public FsmOwnerDefault gameObject;

        [Tooltip("附加Buff")]
        public Buffs.IBuffData m_Buff;

        public FsmEvent trueEvent;
        public FsmEvent falseEvent;

        public RPG_CheckBuff()
        {

        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            // With no target object neither event is sent; the action just finishes.
            if (go)
            {
                Actor actor = go.GetComponent<Actor>();
                if (actor && actor.m_Buffer.ContainBuffer(m_Buff))
                {
                    Fsm.Event(trueEvent);
                }
                else
                {
                    Fsm.Event(falseEvent);
                }

            }
            Finish();
        }
    }
}
