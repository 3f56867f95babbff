/*
 * Moves the acting Actor away from a target on the ground plane for a random distance, then idles
 * and ends the state. OnEnter picks a local direction, animation and duration from the actor's
 * facing. OnUpdate then moves the actor each frame until that time runs out, optionally turning it
 * to keep facing the target.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// 远离目标
    /// </summary>
    [ActionCategory("2RPG_AI")]
    [Tooltip("远离目标.")]
    public class RPG_FarAwayDirect : FsmStateAction
    {
        [RequiredField]
        [Tooltip("执行者")]
        public FsmOwnerDefault gameObject;
        [RequiredField]
        [Tooltip("目标")]
        public FsmGameObject targetObject;
        public FsmFloat moveSpeed;
        public FsmFloat minRadius;
        public FsmFloat maxRadius;
        public FsmBool faceTargetObj;

        public FsmString aniForward;
        public FsmString aniBack;
        public FsmString aniIdle;
        [Tooltip("完成事件")]
        public FsmEvent finishEvent;

        Actor _myActor;
        Transform _targetTr;

        /// <summary>
        /// Remaining move time in seconds. OnEnter sets it and OnUpdate counts it down to decide
        /// when to finish.
        /// </summary>
        float _dur;
        Vector3 _dir;

        public RPG_FarAwayDirect()
        {
            minRadius = 4f;
            maxRadius = 6f;
            faceTargetObj = false;

            aniForward = new FsmString { UseVariable = true };
            aniBack = new FsmString { UseVariable = true };
            aniIdle = new FsmString { UseVariable = true };
        }

        public override void OnEnter()
        {
            _myActor = Fsm.GetOwnerDefaultTarget(gameObject).GetComponent<Actor>();

            _targetTr = targetObject.Value.transform;

            // Vector from target to actor, flattened so only horizontal facing matters in the dot
            // test below.
            Vector3 dir = _myActor.myTr.position - _targetTr.position;
            dir.y = 0f;

            // A positive dot means the actor already faces away from the target, so walking
            // forward gains distance. Otherwise, or when it must keep facing the target, it walks
            // backwards in local space.
            if (!faceTargetObj.Value && Vector3.Dot(_myActor.myTr.forward, dir) > 0f)
            {
                _dir = Vector3.forward;

                if (!aniForward.IsNone)
                    _myActor.ani.Play(aniForward.Value);
            }
            else
            {
                _dir = Vector3.back;

                if (!aniBack.IsNone)
                    _myActor.ani.Play(aniBack.Value);
            }

            // Time is distance over speed: with radii 4 and 6 and speed 2, the move lasts between
            // 2 and 3 seconds.
            _dur = Random.Range(minRadius.Value, maxRadius.Value) / moveSpeed.Value;

            if (faceTargetObj.Value)
                _myActor.FaceTo(_targetTr.position);
        }

        public override void OnUpdate()
        {
            if (_dur > 0)
            {
                // Translate uses the actor's local axes, so forward or back follows its current
                // rotation, including any turn made by FaceTo.
                _myActor.myTr.Translate(_dir * moveSpeed.Value * Time.deltaTime);
                _dur -= Time.deltaTime;

                if (faceTargetObj.Value)
                    _myActor.FaceTo(_targetTr.position);
            }
            else
            {
                if (!aniIdle.IsNone)
                    _myActor.ani.Play(aniIdle.Value);

                Fsm.Event(finishEvent);
                Finish();
            }
        }
    }
}
