/*
 * On each frame it counts targets whose activeSelf is false. When all of them are hidden, it sends
 * finishEvent and finishes. activeSelf ignores the parents, so an object hidden only by an
 * inactive parent is not counted.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("0RPG_New")]
	[Tooltip("等待直到对象消失.")]
	public class RPG_StayUntilHide : FsmStateAction
	{
		[Tooltip("目标对象")]
		public FsmGameObject[] targetObject;

		[Tooltip("完成事件")]
		public FsmEvent finishEvent;

		public override void OnUpdate()
		{
			var num = 0;
			foreach (var fsmObject in targetObject)
			{
				if (!fsmObject.Value.activeSelf) ++num;
			}

			if (num == targetObject.Length)
			{
				Fsm.Event(finishEvent);
				Finish();
			}

		}
	}
}
