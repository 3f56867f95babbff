/*
 * Adds eventID to ResMgr.gevent only when conditionEvent is already in gevent; mevent is not
 * consulted.
 */
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("当条件ID为真时，设置全局事件.")]
    public class RPG_EventSetEx : FsmStateAction
    {
        [Tooltip("事件ID")]
        public FsmInt eventID;
        [ActionSection("前置条件事件")]
        public FsmInt conditionEvent;

        public override void OnEnter()
        {
            if (ResMgr.gevent.Contains(conditionEvent.Value))
            {
                ResMgr.gevent.Add(eventID.Value);
            }
            
            // Finishes whether or not the condition held.
            Finish();
        }
    }
}
