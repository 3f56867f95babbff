/*
 * Puts the GameObject of ResMgr.UICam into the chosen variable and finishes in the same frame.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("0RPG_New"), Tooltip("获取UI摄像机.")]
	public class RPG_GetUICamera : FsmStateAction
	{
		[RequiredField, UIHint(UIHint.Variable)]
		public FsmGameObject storeGameObject;

		public override void OnEnter()
		{
			storeGameObject.Value = ResMgr.UICam.gameObject;
			Finish();
		}
	}
}
