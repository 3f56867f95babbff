/*
 * Holds a skill reference, float, string and GameObject output fields, and the eType enum of
 * parameter kinds. OnEnter finishes at once without reading the skill.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("0RPG_New"), ActionTarget(typeof(Player), "gameObject", true), Tooltip("玩家学会技能.")]
	public class RPG_GetSkillParam : FsmStateAction
	{
		public enum eType
		{
			攻击距离,
			动作,
			特效,
		}

		[RequiredField, CheckForComponent(typeof(SkillNode)), UIHint(UIHint.Variable)]
		public FsmObject skill = new(){UseVariable = true};
		[Tooltip("获取技能的浮点数参数")]
		public FsmFloat fParam = new(){UseVariable = true};
		[Tooltip("获取技能的字符串参数")]
		public FsmString sParam = new(){UseVariable = true};
		[Tooltip("获取技能的GO参数")]
		public FsmGameObject goParam = new(){UseVariable = true};


		public override void OnEnter()
		{
			// Finishing on entry means the state never waits on this action.
			Finish();
		}

	}
}
