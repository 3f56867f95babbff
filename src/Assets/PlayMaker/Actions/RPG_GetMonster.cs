/*
 * Searches for a monster near the owner with BaseFun.RoleSmartTarget, stores any hit and sends
 * getEvent. With everyFrame set, the search repeats on every update instead of finishing after the
 * first check. OnEnter caches the owner's Transform so that Detect can read its current position
 * each frame.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("2RPG_AI")]
	[Tooltip("获取怪物.")]
	public class RPG_GetMonster : FsmStateAction
	{
		[RequiredField, Tooltip("检查发起对象")]
		public FsmOwnerDefault gameObject;

		[Tooltip("检测距离")] public FsmFloat detectDis;

		[Tooltip("忽略死亡的角色")] public FsmBool ignoreDeath = true;

		[Tooltip("忽略昏睡的角色")] public FsmBool ignoreSleep = true;

		public FsmBool everyFrame = new(){UseVariable = true};

		[Tooltip("检测成功激活事件")] public FsmEvent getEvent;

		[UIHint(UIHint.Variable), Tooltip("获取到的目标对象")] public FsmGameObject storeObject;


		private Transform myTr;

		private Transform targetTr;

		public override void OnEnter()
		{
			myTr = Fsm.GetOwnerDefaultTarget(gameObject).transform;

			Detect();

			if (!everyFrame.Value)
			{
				Finish();
			}
		}

		public override void OnUpdate()
		{
			Detect();
		}

		private void Detect()
		{
			var obj = BaseFun.RoleSmartTarget(myTr.position, detectDis.Value, ignoreSleep.Value, TagDef.Monster);
			// When nothing is found, storeObject keeps its earlier value and no event fires. In
			// every-frame mode, a found monster sends getEvent again on each update.
			if (obj)
			{
				storeObject.Value = obj;
				Fsm.Event(getEvent);
			}
		}
	}
}
