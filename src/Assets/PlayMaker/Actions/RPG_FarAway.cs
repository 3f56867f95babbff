/*
 * Sends the owner's navigation agent to a random point between minRadius and maxRadius from the
 * target, preferring the owner's side. It sends finishEvent and finishes once the agent reports
 * isFinish. The owner faces the target throughout, or faces the chosen destination once.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("2RPG_AI")]
	[Tooltip("远离目标.")]
	public class RPG_FarAway : FsmStateAction
	{

		[RequiredField]
		[Tooltip("执行者")]
		public FsmOwnerDefault gameObject;

	    public FsmFloat minRadius = 4f;
	    public FsmFloat maxRadius = 6f;

		[RequiredField]
		[Tooltip("目标")]
		public FsmGameObject targetObject;

        public FsmFloat moveSpeed;

        public FsmBool faceTargetObj = false;

        [Tooltip("完成事件")]
        public FsmEvent finishEvent;

        private Actor myActor;
        private Transform targetTr;
        
		public override void OnEnter()
		{
            myActor = Fsm.GetOwnerDefaultTarget(gameObject).GetComponent<Actor>();
            targetTr = targetObject.Value.transform;
            // Swapped bounds still work: minRadius 6 and maxRadius 4 give a distance between 4 and
            // 6.
            float radiusMin = Mathf.Min(minRadius.Value, maxRadius.Value);
            float radiusMax = Mathf.Max(minRadius.Value, maxRadius.Value);

            Vector3 tarVec = myActor.myTr.position - targetTr.position;
            tarVec.y = 0;
            tarVec = tarVec.normalized * Random.Range(radiusMin, radiusMax);
            // The coin flip decides which side gets the 60 to 120 degree band and which gets 120
            // to 240. With integer arguments the upper bound is excluded, so rot0 ranges from -60
            // to 59 degrees.
            bool rispin = Random.Range(0, 100) < 50;
            Quaternion rot0 = Quaternion.AngleAxis(Random.Range(-60, 60), Vector3.up);
            Quaternion rotLeft = Quaternion.AngleAxis(Random.Range(rispin ? 60 : 120, rispin ? 120 : 240), Vector3.up);
            Quaternion rotRight = Quaternion.AngleAxis(Random.Range(rispin ? 120 : 60, rispin ? 240 : 120), Vector3.up);
            // Candidates are tried in order and stop at the first one the agent accepts; the speed
            // is set only in that case.
            if (myActor.agent.SetDestination(targetTr.position + rot0 * tarVec) || myActor.agent.SetDestination(targetTr.position + rotLeft * tarVec) || myActor.agent.SetDestination(targetTr.position + rotRight * tarVec))
            {
                myActor.agent.speed = moveSpeed.Value;
            }

            //朝向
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
                myActor.FaceTo(targetTr.position);
        }
	}
}
