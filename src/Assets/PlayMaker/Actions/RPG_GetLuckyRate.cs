/*
 * Reads the lucky hit rate of the target's Actor through BaseFun.GetLuckyRate into a float
 * variable, finishing in the same frame.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("0RPG_New")]
	[Tooltip("获取幸运命中率.")]
	public class RPG_GetLuckyRate : FsmStateAction
	{
		[RequiredField, Tooltip("目标对象")]
		public FsmGameObject targetObject = new(){UseVariable = true};

		[RequiredField, UIHint(UIHint.Variable), Tooltip("存储值")]
		public FsmFloat storeRate;

		public override void OnEnter()
		{
			var actor = targetObject.Value.GetComponent<Actor>();
			// Without an Actor component, storeRate keeps whatever value it held before.
			if (actor)
			{
				storeRate.Value = BaseFun.GetLuckyRate(actor);
			}
			Finish();
		}
	}
}
