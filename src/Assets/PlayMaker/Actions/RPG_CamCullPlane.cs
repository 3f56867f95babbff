/*
 * Sets the far clip plane of the Camera on targetObject to far, so geometry beyond that distance
 * is not rendered; nothing happens when targetObject is unset.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("摄像机裁剪平面")]
    public class RPG_CamCullPlane : FsmStateAction
    {
        [RequiredField]
        [Tooltip("摄像机对象")]
        [CheckForComponent(typeof(Camera))]
        public FsmGameObject targetObject;

        [Tooltip("远平面.")]
        public FsmFloat far;

        public override void OnEnter()
        {
            if (!targetObject.IsNone)
            {
                Camera cam = targetObject.Value.GetComponent<Camera>();
                cam.farClipPlane = far.Value;
            }
            Finish();
        }
    }
}
