/*
 * Interrupts the current skill of the target's Actor, but only when the target is set, has an
 * Actor and is not dead; it always finishes the same frame.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("0RPG_New")]
	[Tooltip("打断技能")]
	public class RPG_SkillBreak : FsmStateAction
	{
		[Tooltip("指定对象")]
		public FsmGameObject targetObject = new FsmGameObject { UseVariable = true };

		public override void OnEnter()
		{
			if (!targetObject.IsNone && targetObject.Value)
			{
				Actor actor = targetObject.Value.GetComponent<Actor>();
				if (actor && !actor.IsDead())
				{
					actor.OnSkillBreak();
				}
			}
			Finish();
		}
	}
}
