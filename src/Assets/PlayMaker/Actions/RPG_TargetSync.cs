/*
 * Passes the target object to the owner's SP_TargetSync component when both exist, and finishes
 * right away.
 */
using UnityEngine;
using ActionSP;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("2RPG_AI"), Tooltip("同步目标.")]
	public class RPG_TargetSync : FsmStateAction
	{
		[RequiredField]
		public FsmOwnerDefault gameObject;

		[RequiredField, Tooltip("目标对象")]
		public FsmGameObject targetObject;


		public override void OnEnter()
		{
			var go = Fsm.GetOwnerDefaultTarget(gameObject);
			// A missing owner, target or SP_TargetSync component makes the action do nothing.
			if (go && targetObject.Value != null)
			{
				var ts = go.GetComponent<SP_TargetSync>();
				if (ts)
				{
					ts.TargetSync(targetObject.Value);
				}
			}
			Finish();
		}
	}
}
