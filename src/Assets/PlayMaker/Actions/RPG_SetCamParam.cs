/*
 * Applies clearFlag to the Camera on targetObject, along with lightColor and farPlane when those
 * are set. It does this once on enter, or every frame when everyFrame is true.
 */
using UnityEngine;
using ActionSP;
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("设置摄像机参数")]
    public class RPG_SetCamParam : FsmStateAction
    {
        [CheckForComponent(typeof(Camera))]
        [Tooltip("摄像机对象")]
        public FsmGameObject targetObject;
        public FsmColor lightColor;
        public bool everyFrame;
        /// <summary>
        /// These defaults give a newly added action a solid-colour clear and a far plane of 1000.
        /// </summary>
        public FsmFloat farPlane = 1000;
        public CameraClearFlags clearFlag = CameraClearFlags.SolidColor;

        public RPG_SetCamParam()
        {
        }

        public override void OnEnter()
        {
            DoSetCamParam();
            if (!everyFrame)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            if (everyFrame)
            {
                DoSetCamParam();
            }
        }

        private void DoSetCamParam()
        {
            Camera cam =  targetObject.Value.GetComponent<Camera>();
            cam.clearFlags = clearFlag;
            // An unset colour or far plane leaves the camera's own value in place. clearFlag has
            // no unset state, so it is written every time.
            if (! lightColor.IsNone)
            {
                cam.backgroundColor = lightColor.Value;
            }
            if (!farPlane.IsNone)
            {
                cam.farClipPlane = farPlane.Value;
            }
        }
    }
}
