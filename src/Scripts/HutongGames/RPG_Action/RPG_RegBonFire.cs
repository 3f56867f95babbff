/*
 * Registers the player and friend campfire teleport points in Team. RPG_CheckBonFire and
 * RPG_ReturnTrip both need these two points to be set.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("1RPG_Action")]
    [Tooltip("登记篝火点.")]
    public class RPG_RegBonFire : FsmStateAction
    {
        [RequiredField]
        [Tooltip("主角传送点")]
        public FsmGameObject plaPos;

        [RequiredField]
        [Tooltip("队友传送点")]
        public FsmGameObject friPos;

        public override void OnEnter()
        {
            Team.Get.bonFirePlayer = plaPos.Value;
            Team.Get.bonFireFriend = friPos.Value;
            Finish();
        }
    }
}
