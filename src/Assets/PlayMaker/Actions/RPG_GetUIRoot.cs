/*
 * Stores the GameObject that holds ResMgr.UIRoot in the uiroot variable, then finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("0RPG_New")]
	public class RPG_GetUIRoot : FsmStateAction
	{
		[UIHint(UIHint.Variable)]
		public FsmGameObject uiroot;

		public override void OnEnter()
		{
			uiroot.Value = ResMgr.UIRoot.gameObject;
			Finish();
		}
	}
}
