/*
 * Copies the attack distance or attack angle of a SkillNode into a float variable and finishes at
 * once; if the object is not a SkillNode, the variable keeps its old value.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("6技能")]
	[Tooltip("从技能中获取浮点数.")]
	public class RPG_GetFloatFromSkill : FsmStateAction
	{
		[RequiredField]
		[UIHint(UIHint.Variable)]
		[Tooltip("目标对象")]
		public FsmObject targetObject;

		[Tooltip("参数类型")]
		public vType varType;

		[RequiredField]
		[UIHint(UIHint.Variable)]
		[Tooltip("参数变量")]
		public FsmFloat floatVar = new FsmFloat { UseVariable = true };

		public override void OnEnter()
		{
			var skill = targetObject.Value as SkillNode;
			if (skill)
			{
				switch (varType)
				{
					case vType.攻击距离:
						floatVar.Value = skill.m_AttackDistance;
						break;
					case vType.攻击范围角:
						floatVar.Value = skill.m_AttackAngle;
						break;
					// Unlisted enum values leave the variable untouched.
					default:
						break;
				}
			}
			Finish();
		}

		public enum vType
		{
			攻击距离,
			攻击范围角
		}
	}
}
