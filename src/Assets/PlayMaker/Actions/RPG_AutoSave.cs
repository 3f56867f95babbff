/*
 * Saves the game by passing 0 and the object in replacementGO to Record.Save, then shows a short
 * centred notice for showDur seconds if showTip is set.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("自动存盘.")]
    public class RPG_AutoSave : FsmStateAction
    {
        [Tooltip("存盘时，主控玩家的替身对象（存盘时存的是这个对象的坐标）")]
        public FsmGameObject replacementGO;

        [Tooltip("是否提示")]
        public FsmBool showTip = true;
        public FsmFloat showDur = 3.0f;

        public override void OnEnter()
        {
            Record.Save(0, replacementGO.Value);
            if (showTip.Value)
            {
                ResMgr.ShowCenterTip("<color=red>自动存盘</color>完成", showDur.Value, true, false, TextAnchor.MiddleCenter, 0.6f);
            }
            Finish();
        }
    }
}
