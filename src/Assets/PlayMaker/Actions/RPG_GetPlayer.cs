/*
 * Finds the closest team role near the owner through Team.Get.GetCloserRole, stores it, optionally
 * forwards it to the owner's SP_TargetSync, fires getEvent and finishes. Without everyFrame, only
 * one search is made on entry. With it, the search reruns on every fifth update until a role is
 * found.
 */
using UnityEngine;
using ActionSP;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("2RPG_AI")]
	[Tooltip("获取玩家.")]
	public class RPG_GetPlayer : FsmStateAction
	{
		[RequiredField, Tooltip("检查发起对象")]
		public FsmOwnerDefault gameObject;

		[Tooltip("检测距离")] public FsmFloat detectDis;

		[Tooltip("忽略死亡的角色")] public FsmBool ignoreDeath = true;

		[Tooltip("忽略无敌的角色")] public FsmBool ignoreWuDi = true;

		public FsmBool syncToOther = new(){UseVariable = true};

		[Tooltip("检测成功激活事件")] public FsmEvent getEvent;

		[UIHint(UIHint.Variable), Tooltip("获取到的目标对象")] public FsmGameObject storeObject;

		public FsmBool everyFrame = new(){UseVariable = true};

		private int _counter;

		private Transform _myTr;
		private SP_TargetSync _ts;

		public override void OnEnter()
		{
			// The counter restarts on each entry, so repeats happen on the 5th, 10th, 15th update
			// and so on after entering.
			_counter = 0;
			_myTr = Fsm.GetOwnerDefaultTarget(gameObject).transform;
			_ts = _myTr.GetComponent<SP_TargetSync>();
			Tick();
			// An unset everyFrame variable counts as false, making the action a one-shot search.
			if (everyFrame.IsNone || !everyFrame.Value)
			{
				Finish();
			}
		}

		public override void OnUpdate()
		{
			_counter++;
			if ((_counter % 5) == 0)
			{
				Tick();
			}
		}

		private void Tick()
		{
			var role = Team.Get.GetCloserRole(_myTr.position, detectDis.Value, 1.7f, 3,
				ignoreDeath.Value, ignoreWuDi.Value);
			if (role)
			{
				storeObject.Value = role.gameObject;
				// Forwarding needs both an SP_TargetSync on the owner and syncToOther set to true.
				if (_ts && syncToOther.Value)
				{
					_ts.TargetSync(role.gameObject);
				}
				Fsm.Event(getEvent);
				// Finishing on success stops the periodic search once a role has been stored.
				Finish();
			}
		}
	}
}
