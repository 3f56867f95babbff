/*
 * Writes 1 under the PlayerPrefs key built from eventID's string form, which RPG_SoleEventCheck
 * then reads as true.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("0RPG_New")]
	[Tooltip("设置独立于存档的全局事件.")]
	public class RPG_SoleEventSet : FsmStateAction
	{
		[Tooltip("事件ID")]
		public FsmInt eventID;
		public override void OnEnter()
		{
			var key = eventID.ToString();
			PlayerPrefs.SetInt(key, 1);
			Finish();
		}
	}
}
