/*
 * Ends a skill for the Actor on targetObject. If the Actor is alive and restoreToIdle is set, it
 * plays "idle" when its astate is below Idle, then calls OnSkillFinish. The action always finishes
 * in the same frame.
 */
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("0RPG_New")]
	[Tooltip("完成技能")]
	public class RPG_SkillFinish : FsmStateAction
	{
		[Tooltip("指定对象")]
		public FsmGameObject targetObject;

		[Tooltip("指定对象")]
		public FsmBool restoreToIdle;

		public RPG_SkillFinish()
		{
			targetObject = new FsmGameObject { UseVariable = true };
			restoreToIdle = true;
		}
		public override void OnEnter()
		{
			if (!targetObject.IsNone)
			{
				var actor = targetObject.Value.GetComponent<Actor>();
				if (actor && !actor.IsDead())
				{
					if (restoreToIdle.Value && actor.astate < AState.Idle)
					{
						actor.ani.Play("idle");
					}

					actor.OnSkillFinish();
				}
			}
			Finish();
		}
	}
}
