/*
 * On each frame it counts how many target Actors report IsDead. When all of them are dead, it
 * sends finishEvent and finishes. An empty array finishes on the first update, because 0 equals
 * the length.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("0RPG_New")]
	[Tooltip("等待直到对象死亡.")]
	public class RPG_StayUntilDeath : FsmStateAction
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
				var actor = fsmObject.Value.GetComponent<Actor>();
				if (actor.IsDead()) ++num;
			}

			if (num == targetObject.Length)
			{
				Fsm.Event(finishEvent);
				Finish();
			}

		}
	}
}
