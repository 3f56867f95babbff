/*
 * On state entry, binds each cast effect of a skill to the target's Actor and appends the managed
 * ones to an FSM array, then finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("6技能")]
	[Tooltip("创建并绑定施法特效.")]
	public class RPG_BindCastFX : FsmStateAction
	{
		[RequiredField]
		[CheckForComponent(typeof(Actor))]
		[Tooltip("目标对象")]
		public FsmGameObject targetObject;

		[RequiredField]
		[UIHint(UIHint.Variable)]
		[Tooltip("技能对象")]
		public FsmObject skillObject;

		[UIHint(UIHint.Variable)]
		[Tooltip("技能对象")]
		public FsmArray objArray;

		public override void OnEnter()
		{
			var skill = skillObject.Value as SkillNode;
			var actor = targetObject.Value.GetComponent<Actor>();
			if (skill && actor)
			{
				foreach (var castNode in skill.m_CastFX)
				{
					var fx = castNode.Bind(actor, -1f);
					if (castNode.managed)
					{
						// Growing by one and writing the last slot keeps earlier entries, so
						// repeated runs keep adding effects.
						objArray.Resize(objArray.Length + 1);
						objArray.Set(objArray.Length - 1, fx);
					}
				}
			}
			Finish();
		}
	}
}
