/*
 * PlayMaker state action that moves the executor toward a target. OnEnter caches the Actor and
 * both transforms and takes a first step. OnUpdate repeats that step while everyFrame is set or
 * there is no Actor; otherwise it waits for the agent's isFinish. With an Actor the step drives
 * its navigation agent, and OnExit clears that agent's path.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("2RPG_AI")]
    [Tooltip("靠近目标.")]
    public class RPG_CloseTo : FsmStateAction
    {
        [RequiredField]
        [Tooltip("执行者")]
        public FsmOwnerDefault gameObject;

        [RequiredField]
        [Tooltip("目标")]
        public FsmGameObject targetObject;

        [Tooltip("移动速度")]
        public FsmFloat closeSpeed;

        [Tooltip("每帧更新目标位置")]
        public FsmBool everyFrame = true;

        [Tooltip("忽略高度")]
        public bool ignoreY;

        [Tooltip("是否朝向目标")]
        public bool faceToTarget;

        Actor _myActor;
        Transform _myTr;
        Transform _targetTr;

        public RPG_CloseTo()
        {

        }

        public override void OnEnter()
        {
            _myActor = Fsm.GetOwnerDefaultTarget(gameObject).GetComponent<Actor>();
            // Without an Actor the owner's own transform is used, and Do moves it by Translate
            // instead of the agent.
            _myTr = _myActor ? _myActor.myTr : Fsm.GetOwnerDefaultTarget(gameObject).transform;
            _targetTr = targetObject.Value.transform;
            Do();
        }

        public override void OnExit()
        {
            if (_myActor)
            {
                _myActor.agent.ResetPath();
            }
        }

        public override void OnUpdate()
        {
            if (everyFrame.Value || !_myActor)
            {
                Do();
            }
            else
            {
                if (_myActor.agent.isFinish)
                {
                    Finish();
                }
            }
        }

        void Do()
        {
            Vector3 target = _targetTr.position;
            // Flattening the target to the executor's height makes LookAt turn only around the
            // vertical axis.
            target.y = _myTr.position.y;
            if (faceToTarget)
            {
                _myTr.LookAt(target);
            }
            if (_myActor)
            {
                if (_myActor.agent.enabled)
                {
                    _myActor.agent.SetDestination(BaseFun.ClosestPointOnBounds(_targetTr, _myTr.position));
                    _myActor.agent.speed = closeSpeed.Value;
                }
                else
                {
                    // A disabled agent ends the action instead of moving.
                    Finish();
                }
            }
            else
            {
                Vector3 dir = _targetTr.position - _myTr.position;
                if(ignoreY)
                {
                    dir.y = 0;
                }
                dir.Normalize();  
                // Scaling by Time.deltaTime makes closeSpeed units per second, and Translate
                // defaults to local space.
                _myTr.Translate(dir * closeSpeed.Value * Time.deltaTime);
            }
        }
    }
}
