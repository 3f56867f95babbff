/*
 * Branches on whether both campfire points are registered in Team. It sends succEvent when both
 * the player and friend points exist, sends failEvent otherwise, and then finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("1RPG_Action")]
    [Tooltip("检测附近的篝火点.")]
    public class RPG_CheckBonFire : FsmStateAction
    {
        public FsmEvent succEvent;
        public FsmEvent failEvent;

        public override void OnEnter()
        {
            if (Team.Get.bonFirePlayer && Team.Get.bonFireFriend)
                Fsm.Event(succEvent);
            else
                Fsm.Event(failEvent);
            Finish();
        }
    }
}
