/*
 * On state entry, looks up the level that the target's Role holds for the given skill's ID and
 * stores it in an int variable.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("6技能")]
	[Tooltip("获取技能等级.")]
	public class RPG_QuerySkillLevel : FsmStateAction
	{
		[RequiredField]
		[Tooltip("目标对象")]
		public FsmGameObject targetObject;

		[ObjectType(typeof(SkillNodeBase))]
		[Tooltip("技能")]
		public FsmObject skill;

		[UIHint(UIHint.Variable)]
		[Tooltip("技能")]
		public FsmInt storeLevel;

		public override void OnEnter()
		{
			Role role = targetObject.Value.GetComponent<Role>();
			storeLevel.Value = role.skill.QueryLevel((skill.Value as SkillNodeBase).ID);
			Finish();
		}
	}
}
