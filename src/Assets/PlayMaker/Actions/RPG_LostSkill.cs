/*
 * Removes the given skill from the target object's Role through SkillLost and finishes at once. An
 * error is logged when either the Role or the skill is missing.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("0RPG_New"), ActionTarget(typeof(Player), "gameObject", true), Tooltip("失去技能.")]
	public class RPG_LostSkill : FsmStateAction
	{
		[RequiredField, Tooltip("玩家对象.")]
		public FsmGameObject gameObject;

		[RequiredField, ObjectType(typeof(SkillNodeBase)), Tooltip("获得的技能")]
		public FsmObject skill = new(){UseVariable = true};

		public override void OnEnter()
		{
			GameObject owner = this.gameObject.Value;
			Role actor = owner.GetComponent<Role>();
			SkillNodeBase s = this.skill.Value as SkillNodeBase;
			if (actor && s)
			{
				actor.skill.SkillLost(s);
			}
			else
			{
				Debug.LogError("不存在Role脚本", owner);
			}
			Finish();
		}
	}
}
