/*
 * Sends trueEvent if the target Role's skill set contains the skill's ID and falseEvent otherwise,
 * then finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("0RPG_New")]
	[Tooltip("检测指定玩家是否习得对应技能.")]
	public class RPG_SkillCheck : FsmStateAction
	{
		[RequiredField]
		[UIHint(UIHint.Variable)]
		[Tooltip("目标对象")]
		public FsmGameObject targetObject;

		[RequiredField]
		[Tooltip("技能")]
		public SkillNodeBase skill;

		public FsmEvent trueEvent;

		public FsmEvent falseEvent;

		public override void OnEnter()
		{
			Role role = targetObject.Value.GetComponent<Role>();
			if (role.skill.Exist(skill.m_ID))
			{
				Fsm.Event(trueEvent);
			}
			else
			{
				Fsm.Event(falseEvent);
			}
			Finish();
		}
	}
}
