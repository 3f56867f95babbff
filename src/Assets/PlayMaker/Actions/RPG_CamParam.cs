/*
 * Copies the clear flags, background colour and far clip plane from an SP_CamParam component on
 * the owner GameObject onto the Camera of targetObject. Each lookup is checked, so a missing
 * owner, component, target or Camera leaves the camera unchanged. The action finishes in the same
 * frame it enters, whatever happens.
 */
using UnityEngine;
using ActionSP;
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("摄像机参数")]
    public class RPG_CamParam : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(SP_CamParam))]
        [Tooltip("摄像机参数配置")]
        public FsmOwnerDefault gameObject;
        [CheckForComponent(typeof(Camera))]
        [Tooltip("摄像机对象")]
        public FsmGameObject targetObject;

        public RPG_CamParam()
        {
        }

        public override void OnEnter()
        {
            GameObject owner = Fsm.GetOwnerDefaultTarget(gameObject);
            if (null != owner)
            {
                SP_CamParam param = owner.GetComponent<SP_CamParam>();
                if (param && targetObject.Value)
                {
                    Camera cam = targetObject.Value.GetComponent<Camera>();
                    if (cam)
                    {
                        cam.clearFlags = param.m_ClearFlags;
                        cam.backgroundColor = param.m_Color;
                        cam.farClipPlane = param.m_FarPlane;
                    }
                }
            }
            Finish();
        }
    }
}
