/*
 * Instantly moves the owner to dragDis from the target, along the line from the target to the
 * owner, then finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("2RPG_AI")]
	[Tooltip("追击目标.")]
	public class RPG_Drag : FsmStateAction
	{
		[RequiredField]
		[Tooltip("追击者")]
		public FsmOwnerDefault gameObject;

		[RequiredField]
		[Tooltip("追击目标")]
		public FsmGameObject targetObject;

		[Tooltip("拉到目标附近多远")]
		public FsmFloat dragDis;
      
		public override void OnEnter()
		{
			Transform tr = Fsm.GetOwnerDefaultTarget(gameObject).transform;
			Transform target = targetObject.Value.transform;
			Vector3 dirVec = tr.position - target.position;
			// Forcing y to 0.5 before normalizing keeps the offset slightly raised, whatever the
			// actual height difference.
			dirVec.y = 0.5f;
			tr.position = target.position + dirVec.normalized * dragDis.Value;
			Finish();
		}
	}
}
