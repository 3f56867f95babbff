/*
 * Moves an Actor toward a target every frame until it is within normal-attack range. It uses
 * navmesh pathing or direct translation, depending on the agent's mode. Skill nodes are checked
 * first, in array order, against distance and a per-frame chance. OnEnter caches the actor and
 * target, OnUpdate syncs speed, runs the checks and moves, and OnExit clears any nav path.
 */
using UnityEngine;
using System;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("2RPG_AI")]
    [Tooltip("追击目标.")]
    public class RPG_Pursue : FsmStateAction
    {
        /// <summary>
        /// One optional skill. Its event may fire while the horizontal distance is under skDis,
        /// with skRate as a percent chance per frame.
        /// </summary>
        public class Node
        {
            [HasFloatSlider(0, 100)]
            public FsmFloat skRate;
            public FsmFloat skDis;
            public FsmEvent skGetEvent;
        }

        [RequiredField]
        [Tooltip("追击者")] public FsmOwnerDefault gameObject;
        [RequiredField]
        [Tooltip("追击目标")] public FsmGameObject targetObject;
        [Tooltip("追击速度")] public FsmFloat pursueSpeed;
        [Tooltip("普攻距离")] public FsmFloat attackDis;
        [Tooltip("自动切换动作——修改Animator中的Speed参数")]
        public FsmBool autoSwitchAction = true;
        [Tooltip("目标位置是否受碰撞体影响")]
        public FsmBool targetPosByBond = true;
        public FsmEvent getEvent;

        [ActionSection("追击过程中可能释放的技能(距离达成时，每帧判概率)")]
        public Node[] skNodes;

        private Actor myActor;
        private Transform targetTr;
        private float _curSpeed = 0;
        private Vector3 _bakPos;


        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            if (null == go || null == targetObject || null == targetObject.Value)
            {
                Finish();
                return;
            }

            myActor = go.GetComponent<Actor>();
            targetTr = targetObject.Value.transform;
            // Resetting to 0 makes the first update push pursueSpeed to the agent and animation,
            // because the speed sync only runs when the value changes.
            _curSpeed = 0;
            if (myActor.agent.m_Mode == Walker.Mode.导航网格)
            {
                // Seeding _bakPos about 14.1 units from the target (the square root of 10²+10²)
                // ensures the first update passes the 0.1 movement check and sets a destination.
                _bakPos = targetTr.position - new Vector3(10, 0, 10);
            }
            else
            {
                myActor.myTr.LookAt(targetTr.position);
            }
        }

        public override void OnUpdate()
        {
            if (myActor.astate == AState.LockFrame)
                return;

            if (null == myActor.agent)
                return;


            if (null == targetTr)
            {
                Finish();
                return;
            }

            if (_curSpeed != pursueSpeed.Value)
            {
                _curSpeed = pursueSpeed.Value;
                myActor.agent.speed = _curSpeed;
                if (autoSwitchAction.Value)
                    myActor.OnMoveSpeedModified(_curSpeed);
            }

            // Height is dropped, so the ranges compare only horizontal distance. Squared values
            // avoid taking a square root.
            Vector3 offset = targetTr.position - myActor.myTr.position;
            offset.y = 0;
            float dsq = offset.sqrMagnitude;

            // Check Condition
            foreach (Node node in skNodes)
            {
                float skdsq = node.skDis.Value*node.skDis.Value;

                // For example, skDis 3 gives 9, and at 2 units dsq is 4. With skRate 25, the event
                // then fires on about a quarter of frames. The method returns without Finish and
                // leaves the transition to the event.
                if (node.skGetEvent != null && dsq < skdsq && UnityEngine.Random.Range(0f, 100f) < node.skRate.Value)
                {
                    Fsm.Event(node.skGetEvent);
                    return;
                }
            }


            float pugongdsq = attackDis.Value * attackDis.Value;
            Monster m = myActor as Monster;
            if (dsq < pugongdsq)
            {
                // Non-monsters stop as soon as they are in range. A Monster whose pugong1 is not
                // cooled keeps chasing instead.
                if (null == m || m.pugong1.IsCooled())
                {
                    Fsm.Event(getEvent);
                    Finish();
                    return;
                }
            }

            if (myActor.agent.m_Mode == Walker.Mode.导航网格)
            {
                // The path is recomputed only after the target has moved more than 0.1 units since
                // the last destination was set.
                if (Vector3.Distance(_bakPos, targetTr.position) > 0.1f)
                {
                    Vector3 destPos = targetPosByBond.Value? BaseFun.ClosestPointOnBounds(targetTr, myActor.myTr.position) : targetTr.position;
                    myActor.agent.SetDestination(destPos);
                    _bakPos = targetTr.position;
                }
            }
            else
            {
                Vector3 dir = targetTr.position - myActor.myTr.position;
                // Direct mode uses full 3D distance. A squared value under 0.1, about 0.32 units,
                // counts as arrival.
                if (dir.sqrMagnitude < 0.1f)
                {
                    Fsm.Event(getEvent);
                    Finish();
                }
                else
                {
                    dir.Normalize();
                    if (myActor)
                    {
                        myActor.FaceTo(targetTr.position);
                        myActor.myTr.Translate(dir * _curSpeed * Time.deltaTime, Space.World);
                    }                    
                }
            }        
        }

        public override void OnExit()
        {
            base.OnExit();
            // Clearing the path stops the agent from heading to its last destination after the
            // state exits.
            if (myActor && myActor.agent)
                myActor.agent.ResetPath();
        }
    }
}
