/*
 * Sends trueEvent when the team's current friend exists and its data ID equals the chosen friend
 * value cast to int, otherwise falseEvent, then finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("是否为激活的队友")]
    public class RPG_IsActiveFriend : FsmStateAction
    {
        public ItemData.iStatus friend;
        public FsmEvent trueEvent;
        public FsmEvent falseEvent;

        public override void OnEnter()
        {
            // The null check comes first, so an empty friend slot takes falseEvent instead of
            // reading data from a null friend.
            if (null != Team.Get.friend && (int)friend == Team.Get.friend.data.ID)
            {
                Fsm.Event(trueEvent);
            }
            else
            {
                Fsm.Event(falseEvent);
            }
            Finish();
        }
    }
}
