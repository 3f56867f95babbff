/*
 * Calls Team's RefrashVar once on entry and finishes immediately. It takes no parameters and sends
 * no events.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("刷新脚本全局变量")]
    public class RPG_RefrashVar : FsmStateAction
    {
        public override void OnEnter()
        {
            Team.Get.RefrashVar();
            Finish();
        }
    }
}
