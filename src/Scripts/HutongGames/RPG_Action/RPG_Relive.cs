/*
 * Revives the team at this FSM owner's position through Team.Relive. showEffect decides whether
 * the revive effect is shown.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("复活点.")]
    public class RPG_Relive : FsmStateAction
    {
        [Tooltip("是否显示复活特效")]
        public FsmBool showEffect;

        public override void OnEnter()
        {
            Team.Get.Relive(Owner.transform.position, showEffect.Value);
            Finish();
        }
    }
}
