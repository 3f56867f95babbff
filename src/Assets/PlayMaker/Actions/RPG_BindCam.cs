/*
 * Binds the camera through CamBinder and turns on camera axis control only when activeAxisInput is
 * set and a camBrain exists; it never turns control off.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("绑定摄像机")]
    public class RPG_BindCam : FsmStateAction
    {
        [Tooltip("激活坐标轴输入.")]
        public FsmBool activeAxisInput = new FsmBool() { UseVariable = true };

        public override void OnEnter()
        {
            Singleton<CamBinder>.Get.Bind();
            if (activeAxisInput.Value && Singleton<CamBinder>.Get.camBrain)
            {
                ResMgr.camCtrl = true;
            }
            Finish();
        }
    }
}
