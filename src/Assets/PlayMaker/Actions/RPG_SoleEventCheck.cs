/*
 * Reads a flag kept in PlayerPrefs instead of the save data, under a key built from eventID's
 * string form. It stores the result in storeResult and sends trueEvent or falseEvent, once or on
 * every frame.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("0RPG_New")]
	[Tooltip("检测独立于存档的全局事件.")]
	public class RPG_SoleEventCheck : FsmStateAction
	{
		[Tooltip("每帧检测")] public bool everyFrame;

		[UIHint(UIHint.Variable)]
		public FsmBool storeResult;

		[Tooltip("附加的事件ID")]
		public FsmInt eventID = 0;

		public FsmEvent trueEvent;
		public FsmEvent falseEvent;

		public override void OnEnter()
		{
			DoAction();
			if (!everyFrame)
				Finish();
		}

		public override void OnUpdate()
		{
			DoAction();
		}

		private void DoAction()
		{
			if (AndEventCheck())
			{
				storeResult.Value = true;
				Fsm.Event(trueEvent);
				return;
			}

			storeResult.Value = false;
			Fsm.Event(falseEvent);
		}

		/// <summary>
		/// Only a stored value of 1 counts as set. A missing key reads as the default 0, so it is
		/// false, and so is any other value.
		/// </summary>
		private bool AndEventCheck()
		{
			var key = eventID.ToString();
			var result = PlayerPrefs.GetInt(key, 0);
			return result == 1;
		}
	}
}
