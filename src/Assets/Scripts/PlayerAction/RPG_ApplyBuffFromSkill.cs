/*
 * Applies the buffs configured on a skill from a caster Actor to a target Actor, then finishes in
 * the same frame; nothing is applied unless the caster, target Actor and SkillNode are all
 * present.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("6技能")]
	[Tooltip("应用技能的Buff.")]
	public class RPG_ApplyBuffFromSkill : FsmStateAction
	{
		[RequiredField]
		[Tooltip("目标对象")]
		public FsmGameObject targetObject;

		[Tooltip("施法者")]
		public FsmGameObject caster;

		[Tooltip("应用方式")]
		public AMethod applyMethod;

		[UIHint(UIHint.Variable)]
		[Tooltip("技能")]
		public FsmObject skill;

		public override void OnEnter()
		{
			var to = targetObject.Value.GetComponent<Actor>();
			// An empty caster yields null, which fails the check below, so no buff is applied.
			var from = caster.Value ? caster.Value.GetComponent<Actor>() : null;
			var skillNode = skill.Value as SkillNode;
			if (from && to && skillNode)
			{
				switch (applyMethod)
				{
					case AMethod.全部应用:
						BaseFun.BufferApply(from, to, skillNode, skillNode.m_Buffs);
						break;
					case AMethod.多选一:
						foreach (var bufCfgNode in skillNode.m_Buffs)
						{
							// Tries each buff alone, in list order, and stops at the first one for
							// which BufferApply returns true.
							if (BaseFun.BufferApply(from, to, skillNode, new[] { bufCfgNode }))
								break;
						}
						break;
				}
			}
			Finish();
		}

		public enum AMethod
		{
			全部应用,
			多选一
		}
	}
}
