/*
 * Moves the owner along a Bezier path. It sets the path's CameraPathBezier view settings and plays
 * its CameraPathBezierAnimator from the start over duration seconds. OnEnter subscribes OnFinish
 * to the animator's AnimationFinished event and can start a run animation. OnFinish plays the stop
 * animation, can clear X and Z rotation, unsubscribes, finishes and sends finishEvent. With
 * isFinishImm the action finishes on entry, but the subscription stays, so OnFinish still runs
 * when the path ends.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("沿指定曲线移动物体.")]
    public class RPG_MoveTo : FsmStateAction
    {
        [Tooltip("移动的物体.")]
        [RequiredField]
        public FsmOwnerDefault gameObject;

        [ActionSection("沿指定曲线")]
        [Tooltip("沿曲线.")]
        [RequiredField]
        [CheckForComponent(typeof(CameraPathBezierAnimator))]
        [CheckForComponent(typeof(CameraPathBezier))]
        public FsmGameObject alongPathObject;

        [Tooltip("朝向控制")]
        public CameraPathBezier.viewmodes viewMode;

        [Tooltip("朝向目标时指定目标")]
        public FsmGameObject viewTarget;

        [Tooltip("指定上方向")]
        public FsmGameObject viewUp;

        [Tooltip("持续时间.")]
        public FsmFloat duration;

        [Tooltip("移动结束时，归零XZ轴的旋转.")]
        public FsmBool modifyFov;

        [Tooltip("移动结束时，归零XZ轴的旋转.")]
        public FsmBool isXZReset;

        [Tooltip("是否立即完成.")]
        public FsmBool isFinishImm;

        [Tooltip("完成事件.")]
        public FsmEvent finishEvent;

        [Tooltip("修正到激活.")]
        public FsmBool modifiedToActive;

        [ActionSection("自动播放指定动作")]
        public FsmString autoPlayRun = "run";
        public FsmString autoStopRun = "idle";

        private Animator _ani;
        /// <summary>
        /// Kept from OnEnter so OnFinish can reach the moved transform and unsubscribe from the
        /// same animator.
        /// </summary>
        private CameraPathBezierAnimator _alongPathAni;

        public RPG_MoveTo()
        {
            this.viewTarget = new FsmGameObject { UseVariable = true };
            this.viewUp = new FsmGameObject { UseVariable = true };
            this.modifyFov = new FsmBool { UseVariable = true };
            this.isXZReset = new FsmBool { UseVariable = true };
            this.isFinishImm = new FsmBool { UseVariable = true };
            this.modifiedToActive = new FsmBool { UseVariable = true };
        }

        public override void OnEnter()
        {
            _ani = null;

            GameObject targetGo = Fsm.GetOwnerDefaultTarget(gameObject);
            if (!targetGo)
            {
                Debug.LogWarning("err: own obj is null.");
                return;
            }

            // An unset modifiedToActive leaves the owner's active state alone; a set one forces it
            // on or off before moving.
            if (!modifiedToActive.IsNone)
            {
                targetGo.SetActive(modifiedToActive.Value);
            }

            CameraPathBezier path = alongPathObject.Value.GetComponent<CameraPathBezier>();
            path.mode = viewMode;
            // Unset or empty view target and up objects are passed to the path as null.
            path.target = !viewTarget.IsNone && viewTarget.Value ? viewTarget.Value.transform : null;
            path.m_Up = !viewUp.IsNone && viewUp.Value ? viewUp.Value.transform : null;


            _alongPathAni = alongPathObject.Value.GetComponent<CameraPathBezierAnimator>();
            _alongPathAni.animationTarget = targetGo.transform;
            _alongPathAni.pathTime = duration.Value;
            _alongPathAni.AnimationFinished += OnFinish;
            // isCamera is true only when modifyFov is true and the moved object has a Camera.
            _alongPathAni.isCamera = modifyFov.Value && targetGo.GetComponent<Camera>() != null;
            _alongPathAni.Seek(0);
            _alongPathAni.Play();

            _ani = targetGo.GetComponent<Animator>();
            // An empty state name turns off automatic playback; otherwise the state restarts at
            // normalized time 0.
            if (autoPlayRun.Value.Length > 0 && _ani)
                _ani.Play(autoPlayRun.Value, -1, 0);

            if (isFinishImm.Value)
            {
                Finish();
            }
        }

        private void OnFinish()
        {
            if (autoStopRun.Value.Length > 0 && _ani)
                _ani.Play(autoStopRun.Value, -1, 0);

            if (isXZReset.Value)
            {
                // Keeping only the Y Euler angle of the local rotation levels the object, so (10,
                // 90, 5) becomes (0, 90, 0).
                var angle = _alongPathAni.animationTarget.localRotation.eulerAngles;
                angle.x = 0;
                angle.z = 0;
                _alongPathAni.animationTarget.localRotation = Quaternion.Euler(angle);
            }

            _alongPathAni.AnimationFinished -= OnFinish;

            Finish();
            Fsm.Event(finishEvent);
        }
    }
}
