/*
 * Teleports the player, and the friend if present, to the registered campfire points, copying each
 * point's position and rotation. It sends succEvent, or failEvent when either point is missing.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("1RPG_Action")]
    [Tooltip("回到附近的篝火点.")]
    public class RPG_ReturnTrip : FsmStateAction
    {
        public FsmEvent succEvent;
        public FsmEvent failEvent;

        public override void OnEnter()
        {
            if (Team.Get.bonFirePlayer && Team.Get.bonFireFriend)
            {
                // The player is moved without a null check, while the friend is moved only if one
                // exists.
                Team.Get.player.myTr.position = Team.Get.bonFirePlayer.transform.position;
                Team.Get.player.myTr.rotation = Team.Get.bonFirePlayer.transform.rotation;
                if (Team.Get.friend)
                {
                    Team.Get.friend.myTr.position = Team.Get.bonFireFriend.transform.position;
                    Team.Get.friend.myTr.rotation = Team.Get.bonFireFriend.transform.rotation;
                }                
                Fsm.Event(succEvent);
            }
            else
                Fsm.Event(failEvent);
            Finish();
        }
    }
}
