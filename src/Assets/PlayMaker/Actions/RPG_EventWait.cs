/*
 * Waits until event IDs appear in ResMgr.gevent or ResMgr.mevent, rechecking each frame. It then
 * sets storeResult, sends finishEvent and finishes.
 */
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("0RPG_New")]
	[Tooltip("检测全局事件.")]
	public class RPG_EventWait : FsmStateAction
	{
		[Tooltip("功能事件ID")]
		public InteEvent funEventID;

		[Tooltip("附加的事件ID")]
		public FsmInt[] andEvents = new FsmInt[1];

		[UIHint(UIHint.Variable)]
		public FsmBool storeResult;

		public FsmEvent finishEvent;
        
		public override void OnEnter()
		{
			DoAction();
		}

		public override void OnUpdate()
		{
			DoAction();
		}

		private void DoAction()
		{
			// A false result does nothing, so storeResult is never set to false here and the
			// action keeps waiting.
			if (AndEventCheck())
			{
				storeResult.Value = true;
				Fsm.Event(finishEvent);
                Finish();
			}
		}

		/// <summary>
		/// 判断某些事件是否已经发生。
		/// </summary>
		private bool AndEventCheck()
		{
			// Same rule as RPG_EventCheck: funEventID overrides andEvents, and an empty andEvents
			// passes at once.
			if (funEventID != InteEvent.None)
			{
				return ResMgr.gevent.Contains((int) funEventID) || ResMgr.mevent.Contains((int) funEventID);
			}
            
			for (int i = 0; i < andEvents.Length; i++)
			{
				if (!ResMgr.gevent.Contains(andEvents[i].Value) && !ResMgr.mevent.Contains(andEvents[i].Value))
					return false;
			}
			return true;
		}
	}
}
