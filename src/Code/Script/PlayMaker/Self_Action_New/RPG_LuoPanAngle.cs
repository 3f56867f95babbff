/*
 * Copies the angle value into the static ResMgr.angleLuoPan field on entry and finishes
 * immediately.
 */
using UnityEngine;
using ActionSP;


namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("设置罗盘偏移角.")]
    public class RPG_LuoPanAngle : FsmStateAction
    {
        [Tooltip("对齐到的目标.")]
        [RequiredField]
        public FsmFloat angle;

        public RPG_LuoPanAngle()
        {
            this.angle = new FsmFloat { UseVariable = true };
        }

        public override void OnEnter()
        {
            ResMgr.angleLuoPan = angle.Value;

            this.Finish();
        }
    }
}
