/*
 * Writes color into the "_Tint" property of the current skybox material, either once or on every
 * frame when everyFrame is set, so that an animated color variable is followed.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.RenderSettings)]
	[Tooltip("设置天空盒颜色.")]
	public class RPG_SkyboxColor : FsmStateAction
	{
		[RequiredField]
		public FsmColor color = new FsmColor(Color.white);
		public bool everyFrame;
		public override void OnEnter()
		{
			RenderSettings.skybox.SetColor("_Tint", color.Value);
			if (!everyFrame)
				Finish();
		}

		public override void OnUpdate()
		{
			RenderSettings.skybox.SetColor("_Tint", color.Value);
		}
	}
}
