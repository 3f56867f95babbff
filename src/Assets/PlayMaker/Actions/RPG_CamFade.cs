/*
 * Starts a camera cross-fade from fromCam to toCam. OnEnter collects the GameObjects from
 * keepObjs, adds a new SP_CamFade component to fromCam's GameObject, and calls its FadeTo with
 * both cameras, the material, the duration and the delay. When isFinishImm is true, the action
 * finishes at once and passes no callback. Otherwise it passes Finish as the callback, so the
 * state waits for SP_CamFade to end the fade.
 */
using UnityEngine;
using ActionSP;
using System;
using System.Collections.Generic;
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("摄像机淡入淡出.")]
    public class RPG_CamFade : FsmStateAction
    {
        [RequiredField]
        [Tooltip("源摄像机")]
        public Camera fromCam;
        [RequiredField]
        [Tooltip("目标摄像机")]
        public Camera toCam;
        [RequiredField]
        [Tooltip("切换所用材质")]
        public FsmMaterial mat;
        [Tooltip("保留的对象")]
        public FsmGameObject[] keepObjs;
        [Tooltip("切换过程持续时间")]
        public FsmFloat duration = 2.4f;
        [Tooltip("延迟消失")]
        public FsmFloat delaydisapear = 0.01f;
        [Tooltip("是否立即完成")]
        public FsmBool isFinishImm = false;

        public RPG_CamFade()
        {
        }

        public override void OnEnter()
        {
            List<GameObject> re = new List<GameObject>();
            // keepObjs is iterated directly, so it must be a non-null array; an empty array gives
            // an empty keep list.
            foreach (FsmGameObject obj in keepObjs)
            {
                re.Add(obj.Value);
            }
            SP_CamFade componentTo = fromCam.gameObject.AddComponent<SP_CamFade>();
            if (isFinishImm.Value)
            {
                componentTo.FadeTo(fromCam, toCam, mat.Value, re.ToArray(), duration.Value, delaydisapear.Value, null);
                Finish();
            }
            else
            {
                componentTo.FadeTo(fromCam, toCam, mat.Value, re.ToArray(), duration.Value, delaydisapear.Value, Finish);
            }
        }
    }
}
