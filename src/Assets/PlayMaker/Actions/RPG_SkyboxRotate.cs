/*
 * Writes rotateAngle into the "_Rotation" property of the current skybox material. With everyFrame
 * set and a changing variable, the sky turns continuously instead of being set once.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.RenderSettings)]
	[Tooltip("天空盒流动.")]
	public class RPG_SkyboxRotate : FsmStateAction
	{
		[RequiredField]
		[Tooltip("转动角度")]
		public FsmFloat rotateAngle = 0f;

		[Tooltip("每帧执行")] public bool everyFrame;

		public override void OnEnter()
		{
			RenderSettings.skybox.SetFloat("_Rotation", rotateAngle.Value);
			if (!everyFrame)
				Finish();
		}

		public override void OnUpdate()
		{
			RenderSettings.skybox.SetFloat("_Rotation", rotateAngle.Value);
		}
	}
}
