/*
 * Empties the skill's record of targets it has already hurt, so later hits can damage them again.
 * It optionally resets first-hit tracking as well.
 */
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("0RPG_New")]
	[Tooltip("清空技能伤害对象.")]
	public class RPG_SkillClearHurtSet : FsmStateAction
	{
		[RequiredField]
		[CheckForComponent(typeof(SkillNode))]
		public FsmObject skill;

		[Tooltip("是否重置第一下攻击(用来长SP)")]
		public FsmBool resetFirstHit = new FsmBool { UseVariable = true };

		public override void OnEnter()
		{
			// The cast assumes the object is a SkillNode, and the next line uses it without a null
			// check.
			SkillNode skillNode = skill.Value as SkillNode;
			skillNode.ClearHurtSet();
			if (!resetFirstHit.IsNone && resetFirstHit.Value)
				skillNode.ResetFirstHit();
			Finish();
		}
	}
}
