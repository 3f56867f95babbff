/*
 * Pushes an NPC's talk distance, walk and run speed and patrol radius into its PlayMakerFSM. Both
 * methods do nothing when no FSM is given.
 */
using UnityEngine;

public class NpcData : ActorData
{
		[Header("NPC属性")]
		[Tooltip("AI默认开启")]
		public bool AIActive = true;
		[Tooltip("走路速度")]
		public float TalkDis = 3f;
		[Tooltip("走路速度")]
		public float WalkSpeed = 5;
		[Tooltip("巡逻半径(以设定点为中心)")]
		public float PatrolRadius = 3;
		[Tooltip("跑步速度")]
		public float RunSpeed = 8;

		public override void Init(PlayMakerFSM fsm, object overData)
		{
				if (fsm) {
						base.Init(fsm, overData);
						// Passes false for the error flag, where monster and player data pass
						// m_FsmVarIgnoreError.
						BaseFun.SetLocalFloat(fsm, "v_TalkDis", TalkDis, false);
						BaseFun.SetLocalFloat(fsm, "v_WalkSpeed", WalkSpeed, false);
						BaseFun.SetLocalFloat(fsm, "v_PatrolRadius", PatrolRadius, false);
						BaseFun.SetLocalFloat(fsm, "v_RunSpeed", RunSpeed, false);
				}
		}

		public override void InitWalkSpeed(PlayMakerFSM fsm)
		{
				if (fsm) {
						base.InitWalkSpeed(fsm);
						BaseFun.SetLocalFloat(fsm, "v_WalkSpeed", WalkSpeed, false);
				}
		}
}
