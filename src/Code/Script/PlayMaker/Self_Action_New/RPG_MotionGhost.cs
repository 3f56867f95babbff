/*
 * Adds an SP_MotionGhost component to the target and starts it with the given duration, interval
 * and fade time, then finishes at once. RPG_CloseMotionGhost removes that component again.
 */
using UnityEngine;
using ActionSP;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("运动残影")]
    public class RPG_MotionGhost : FsmStateAction
    {
        [Tooltip("指定对象")]
        public FsmOwnerDefault targetObject;

        [Tooltip("指定材质：不指定时使用下面的默认shader替代渲染")]
        public FsmMaterial speMaterial;

        [Tooltip("默认Shader")]
        public Shader defaultShader;

        [Tooltip("持续时间")]
        public FsmFloat duration = 2;

        [Tooltip("间隔")]
        public FsmFloat interval = 0.05f;

        [Tooltip("淡出时间")]
        public FsmFloat fadeTime = 0.3f;

        public RPG_MotionGhost()
        {
        }

        public override void OnEnter()
        {
            GameObject target = base.Fsm.GetOwnerDefaultTarget(targetObject);
            if (target)
            {
                // A new component is added on each entry, even if the target already has one.
                SP_MotionGhost component = target.AddComponent<SP_MotionGhost>();

                // A set material takes priority; when there is none, or the variable is unset, the
                // defaultShader overload of Play is used instead.
                if (!speMaterial.IsNone && null != speMaterial.Value)
                {
                    component.Play(duration.Value, interval.Value, fadeTime.Value, speMaterial.Value);
                }
                else
                {
                    component.Play(duration.Value, interval.Value, fadeTime.Value, defaultShader);
                }
            }

            base.Finish();
        }
    }
}
