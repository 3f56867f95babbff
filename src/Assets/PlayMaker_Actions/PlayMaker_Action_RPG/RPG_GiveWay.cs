/*
 * Sends the acting Actor through its navigation agent to a point a set radius from the target, on
 * the side the actor already stands, and fires the finish event on arrival. OnUpdate polls the
 * agent each frame and, when faceTargetObj is set, keeps the actor turned toward the target.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("2RPG_AI")]
    [Tooltip("远离目标.")]
    public class RPG_GiveWay : FsmStateAction
    {
        [RequiredField]
        [Tooltip("执行者")]
        public FsmOwnerDefault gameObject;
        [RequiredField]
        [Tooltip("目标")]
        public FsmGameObject targetObject;
        public FsmFloat moveSpeed;
        public FsmFloat radius;
        public FsmFloat minAngle = 30f;
        public FsmFloat maxAngle = 60f;
        [Tooltip("完成事件")]
        public FsmEvent finishEvent;
        public FsmBool faceTargetObj = false;
        private Actor myActor;
        private Transform targetTr;

        public override void OnEnter()
        {
            myActor = Fsm.GetOwnerDefaultTarget(gameObject).GetComponent<Actor>();
            targetTr = targetObject.Value.transform;
            Vector3 disV = myActor.myTr.position - targetTr.position;
            disV.y = 0;
            // A negative dot product with the target's right axis means the actor is on its left.
            // The target's forward is then turned toward that side by a random angle in
            // minAngle..maxAngle and scaled by radius. For example, 45 degrees on the right with
            // radius 3 gives a point 3 units off, halfway between forward and right.
            if (Vector3.Dot(targetTr.right,disV.normalized) < 0)
            {
                //左侧
                disV = Quaternion.AngleAxis(Random.Range(-maxAngle.Value,-minAngle.Value), Vector3.up) * targetTr.forward * radius.Value;
            }
            else
            {
                //右侧
                disV = Quaternion.AngleAxis(Random.Range(minAngle.Value,maxAngle.Value), Vector3.up) * targetTr.forward * radius.Value;
            }
            myActor.agent.SetDestination(targetTr.position + disV);
            myActor.agent.speed = moveSpeed.Value;
            if (faceTargetObj.Value)
            {
                myActor.FaceTo(targetTr.position);
            }
            else
            {
                myActor.FaceTo(myActor.agent.destination);
            }
        }

        public override void OnUpdate()
        {
            if (myActor.agent.isFinish)
            {
                Fsm.Event(finishEvent);
                Finish();
            }
            if (faceTargetObj.Value)
            {
                myActor.FaceTo(targetTr.position);
            }
        }
    }
}
