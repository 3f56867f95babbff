/*
 * Picks a uniformly random point in a width-by-height rectangle centred on the owner, with width
 * along world x and height along world z, then finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("0RPG_New")]
	[Tooltip("在矩形区域内获取一个随机点")]
	public class RPG_GetRandPosInRect : FsmStateAction
	{
		[RequiredField, Tooltip("参考对象(中心)")]
		public FsmOwnerDefault gameObject;

		[Tooltip("宽度")]
		public FsmFloat width = new(){UseVariable = true};

		[Tooltip("高度")]
		public FsmFloat height = new(){UseVariable = true};

		[Tooltip("结果"), UIHint(UIHint.Variable)]
		public FsmVector3 result = new(){UseVariable = true};

		public override void OnEnter()
		{
			var go = Fsm.GetOwnerDefaultTarget(gameObject);
			if (go)
			{
				var x = Random.Range(-width.Value / 2, width.Value / 2);
				var z = Random.Range(-height.Value / 2, height.Value / 2);
				// The offset has y set to 0, so the point keeps the owner's height. For example,
				// width 4 gives an x offset between -2 and 2.
				this.result.Value = new Vector3(x, 0, z) + go.transform.position;
			}
			Finish();
		}
	}
}
