/*
 * Hands control back to the player. Team.Get.OnGetCtrl receives the fade delay, and the deployed
 * friend may be shown again. The joystick and camera control flags in ResMgr are set only for
 * inputs that have been bound.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// UI中获取人为控制.
    /// </summary>
    [ActionCategory("0RPG_New")]
    [Tooltip("显示摇杆、技能、角色状态面板，并获取对角色的人为控制。")]
    public class RPG_GetControl : FsmStateAction
    {
        [Tooltip("界面消隐延时")]
        public FsmFloat duration;

        [Tooltip("设置输入控制")]
        public FsmBool joySet;

        [Tooltip("设置摄像机控制")]
        public FsmBool camSet;

        [Tooltip("是否隐藏掉出战的队友")]
        public FsmBool showFriend;

        public RPG_GetControl()
        {
            // The delay defaults to 0.6. The bool inputs start as unbound variable slots, so any
            // left unset leave the existing settings alone.
            duration = 0.6f;

            joySet = new FsmBool { UseVariable = true };
            camSet = new FsmBool { UseVariable = true };
            showFriend = new FsmBool { UseVariable = true };
        }

        public override void OnEnter()
        {
            Team.Get.OnGetCtrl(duration.Value);

            if (!showFriend.IsNone)
            {
                // Only a true value acts; false leaves the friend as it is. When it acts,
                // OnHide(false) and then UpdateGetCtrl are called in that order.
                if (showFriend.Value && Team.Get.friend)
                {
                    Team.Get.friend.OnHide(false);
                    Team.Get.friend.UpdateGetCtrl();
                }
            }

            if(!joySet.IsNone)
                ResMgr.manulCtrl = joySet.Value;
            if (!camSet.IsNone)
            {
                ResMgr.camCtrl = camSet.Value;
                // camCtrlBak receives the same value as camCtrl, keeping the two in step.
                ResMgr.camCtrlBak = camSet.Value;
            }
            Finish();
        }
    }
}
