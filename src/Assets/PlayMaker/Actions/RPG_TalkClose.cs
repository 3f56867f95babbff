/*
 * Hides the talk panel named by panelType, or all four shared talk panels for All, and finishes in
 * the same frame. This Type enum has its own values, which do not match the explicit 1 and 2 of
 * RPG_Talk's Type.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("0RPG_New")]
	public class RPG_TalkClose : FsmStateAction
	{
		public enum Type
		{
			All,
			LeftTop,
			RightBottom,
			LeftBottom,
			RightTop
		}

		public Type panelType;
		public override void OnEnter()
		{
			switch (panelType)
			{
				case Type.All:
					ResMgr.UI_TalkLeftTop.Hide();
					ResMgr.UI_TalkLeftBottom.Hide();
					ResMgr.UI_TalkRightTop.Hide();
					ResMgr.UI_TalkRightBottom.Hide();
					break;
				case Type.LeftTop:
					ResMgr.UI_TalkLeftTop.Hide();
					break;
				case Type.LeftBottom:
					ResMgr.UI_TalkLeftBottom.Hide();
					break;
				case Type.RightTop:
					ResMgr.UI_TalkRightTop.Hide();
					break;
				case Type.RightBottom:
					ResMgr.UI_TalkRightBottom.Hide();
					break;

			}
			Finish();

		}
	}
}
