/*
 * Creates a new choice panel under the UI root from the left or right prefab and shows one option
 * per entry in menu. Picking option n sends menuEvent[n].
 */
using HutongGames.PlayMaker;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("0RPG_New")]
	[Tooltip("对话框")]
	public class RPG_TalkMenu : FsmStateAction
	{
		public Type panelType = Type.LeftBottom;

		[Tooltip("角色名字")]
		public FsmString actorName = new FsmString { UseVariable = true };

		[Tooltip("头像")]
		[ObjectType(typeof(Sprite))]
		public FsmObject headImage;

		[Tooltip("头像是否翻转")]
		public FsmBool reversal = new FsmBool { UseVariable = true };

		[Tooltip("对话内容")] public FsmString[] menu;

		[Tooltip("菜单事件")]
		public FsmEvent[] menuEvent;

		public enum Type
		{
			RightBottom = 1,

			LeftBottom = 2
		}

		public override void OnEnter()
		{
			UIF_TalkMenu talkPanel = null;

			switch (panelType)
			{
				case Type.LeftBottom:
					talkPanel = ResMgr.CreateObject(ResMgr.UIRoot, ResPath.UI_PanelPath_TalkMenuLeft)
						.GetComponent<UIF_TalkMenu>();
					break;
				case Type.RightBottom:
					talkPanel = ResMgr.CreateObject(ResMgr.UIRoot, ResPath.UI_PanelPath_TalkMenuRight)
						.GetComponent<UIF_TalkMenu>();
					break;
			}
			var menuSelects = new List<string>();
			// An entry that parses as an integer and is a talk table key is replaced by that row's
			// content, and the row's name is written to actorName when actorName is none. For
			// example, "12" shows talk 12's content when that key exists, and the literal "12"
			// when it does not.
			foreach (var fsmString in menu)
			{
				if (fsmString.Value.IsInt())
				{
					var index = System.Convert.ToInt32(fsmString.Value);
					if (CsvMgr.talks.ContainsKey(index))
					{
						if (actorName.IsNone)
						{
							actorName.Value = CsvMgr.talks[index].name;
						}
						menuSelects.Add(CsvMgr.talks[index].content);
					}
					else
					{
						menuSelects.Add(fsmString.Value);
					}
				}
				else
				{
					menuSelects.Add(fsmString.Value);
				}
			}

			// Fun0 to Fun2 are the panel's per-option callbacks and map option indices 0 to 2 onto
			// menuEvent.
			System.Action[] actions = { Fun0, Fun1, Fun2 };

			talkPanel.Show(actorName.Value, (Sprite)headImage.Value, reversal.Value, menuSelects.ToArray(), actions);
		}

		private void Fun0()
		{
			Fsm.Event(this.menuEvent[0]);
		}

		private void Fun1()
		{
			Fsm.Event(this.menuEvent[1]);
		}

		private void Fun2()
		{
			Fsm.Event(this.menuEvent[2]);
		}
	}

}
