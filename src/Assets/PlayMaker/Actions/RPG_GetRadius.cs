/*
 * Stores the collider radius that BaseFun.GetColliderRadius reports for the target into a float
 * variable, then finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("0RPG_New")]
	[Tooltip("获取对象的碰撞体半径.")]
	public class RPG_GetRadius : FsmStateAction
	{
		[RequiredField, Tooltip("目标对象")]
		public FsmGameObject targetObject = new(){UseVariable = true};

		[RequiredField, UIHint(UIHint.Variable), Tooltip("存储值")]
		public FsmFloat storeRadius;

		public override void OnEnter()
		{
			// A missing target leaves storeRadius unchanged.
			if (targetObject.Value)
			{
				storeRadius.Value = BaseFun.GetColliderRadius(targetObject.Value);
			}
			Finish();
		}
	}
}
