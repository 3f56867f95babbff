/*
 * Sends a Monster in a random direction away from its current heading, to a point within
 * patrolRadius. It then polls the navigation agent each frame and fires finishEvent once the agent
 * reports it has arrived.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("2RPG_AI")]
    [Tooltip("怪物盲动.")]
    public class RPG_Blind : FsmStateAction
    {
        [RequiredField]
        [Tooltip("控制的对象")]
        public FsmOwnerDefault gameObject;

        public FsmFloat patrolRadius;
        public FsmFloat patrolSpeed;

        [Tooltip("完成事件")]
        public FsmEvent finishEvent;

        private Monster myActor;

        public override void OnEnter()
        {
            GameObject myGO = Fsm.GetOwnerDefaultTarget(gameObject);
            if (myGO == null)
            {
                Finish();
                return;
            }
            // Random.Range on integers excludes the maximum, so the turn is between 100 and 259
            // degrees, which roughly faces the monster away from where it was looking.
            myActor = myGO.GetComponent<Monster>();
            // 转向
            myActor.myTr.Rotate(Vector3.up, UnityEngine.Random.Range(100, 260));
            // 巡逻至一个随机位置
            Vector3 vec = myActor.myTr.TransformDirection(Vector3.forward);
            // The distance falls between half the radius and the full radius: a patrolRadius of 10
            // gives 5 to 10 units.
            vec *= UnityEngine.Random.Range(patrolRadius.Value / 2, patrolRadius.Value);
            myActor.agent.SetDestination(myActor.myTr.position + vec);
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            // Arrival is judged only by the agent's isFinish flag.
            if (myActor.agent.isFinish)
            {
                Fsm.Event(finishEvent);
                Finish();
            }
        }
    }
}
