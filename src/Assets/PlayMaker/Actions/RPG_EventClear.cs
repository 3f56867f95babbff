/*
 * Removes funEventID, when set, and eventID from both ResMgr.gevent and ResMgr.mevent, then
 * finishes.
 */
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("0RPG_New")]
	[Tooltip("清除全局事件.")]
	public class RPG_EventClear : FsmStateAction
	{
		[Tooltip("功能事件ID")]
		public InteEvent funEventID;
		[Tooltip("事件ID")]
		public FsmInt eventID = new FsmInt(){ UseVariable = true};

		public override void OnEnter()
		{
			if (funEventID != InteEvent.None)
			{
				ResMgr.gevent.Remove((int) funEventID);
				ResMgr.mevent.Remove((int) funEventID);
			}
			// This runs even when funEventID was removed, so both IDs can be cleared at once.
			ResMgr.gevent.Remove(eventID.Value);
			ResMgr.mevent.Remove(eventID.Value);
			Finish();
		}
	}
}
