/*
 * Teaches a skill to the actor on the given object. A Role learns the SkillNodeBase at the chosen
 * level and can show a centre tip. A Monster receives the skill through GetSkill as a SkillNode.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("0RPG_New"), ActionTarget(typeof(Player), "gameObject", true),
	HutongGames.PlayMaker.Tooltip("学会技能.")]
	public class RPG_GetSkill : HutongGames.PlayMaker.FsmStateAction
	{
		[RequiredField, Tooltip("玩家对象.")]
		public FsmGameObject gameObject;

		[RequiredField, ObjectType(typeof(SkillNodeBase)), Tooltip("获得的技能")]
		public FsmObject skill = new(){UseVariable = true};

		[Tooltip("获得技能的等级")]
		public FsmInt level = 1;

		public FsmBool bCenterTip = true;

		[Tooltip("提示")]
		public FsmString tipPre = "掌握 ";

		public override void OnEnter()
		{
			GameObject owner = this.gameObject.Value;
			Actor actor = owner.GetComponent<Actor>();
			SkillNodeBase s = this.skill.Value as SkillNodeBase;
			// The Actor subtype picks the path, and an unset level falls back to 1. Any other
			// Actor, or no Actor at all, only logs an error.
			if (actor is Role)
			{
				(actor as Role).skill.SkillGet(s, level.IsNone ? 1 : level.Value);
				if (bCenterTip.Value)
				{
					// The tip text is tipPre followed by the skill's richName.
					ResMgr.ShowCenterTip(tipPre.Value + s.richName);
				}
			}
			else if (actor is Monster)
			{
				(actor as Monster).GetSkill(s as SkillNode);
			}
			else
			{
				Debug.LogError("不存在Actor脚本", owner);
			}
			Finish();
		}
	}
}
