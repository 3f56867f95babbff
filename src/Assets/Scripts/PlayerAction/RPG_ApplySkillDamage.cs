/*
 * On state entry, applies a skill hit from the resolved caster to the target, then finishes at
 * once.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("6技能")]
	[Tooltip("应用技能伤害.")]
	public class RPG_ApplySkillDamage : FsmStateAction
	{
		[RequiredField]
		[Tooltip("施法对象")]
		public FsmOwnerDefault caster;

		[RequiredField]
		[Tooltip("目标对象")]
		public FsmGameObject target;

		[ObjectType(typeof(SkillNodeBase))]
		[Tooltip("技能")]
		public FsmObject skill;

		public override void OnEnter()
		{
			var casterObject = Fsm.GetOwnerDefaultTarget(this.caster);
			// With no caster, the hit is skipped but Finish still runs.
			if (casterObject)
				BaseFun.HitSomeoneBySkill(casterObject, target.Value, skill.Value as SkillNode, 1f);
			Finish();
		}
	}
}
