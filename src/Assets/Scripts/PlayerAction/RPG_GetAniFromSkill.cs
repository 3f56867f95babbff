/*
 * On state entry, copies a skill's animation name into a string variable, leaving it unchanged
 * when the object is not a SkillNode.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("6技能")]
	[Tooltip("从技能中获取动作名字.")]
	public class RPG_GetAniFromSkill : FsmStateAction
	{
		[RequiredField]
		[UIHint(UIHint.Variable)]
		[Tooltip("目标对象")]
		public FsmObject targetObject;

		[Tooltip("动作名字")]
		public FsmString aniName = new FsmString { UseVariable = true };

		public override void OnEnter()
		{
			var skill = targetObject.Value as SkillNode;
			if (skill)
			{
				aniName.Value = skill.aniName;
			}
			Finish();
		}
	}
}
