/*
 * Records an event ID in ResMgr.mevent or ResMgr.gevent, then finishes.
 */
using System.Collections.Generic;
using ActionSP;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("设置全局事件.")]
    public class RPG_EventSet : FsmStateAction
    {
        [Tooltip("功能事件ID")]
        public InteEvent funEventID;
        [Tooltip("事件ID")]
        public FsmInt eventID = new FsmInt() { UseVariable = true };
        [Tooltip("将事件设置到内存")]
        public FsmBool setToMemory = new FsmBool() { UseVariable = true };
        [Tooltip("从自身获取事件配置脚本")]
        public FsmBool selfSPEvent = new FsmBool() { UseVariable = true };
        [Tooltip("忽略错误")]
        public FsmBool ignoreError = new FsmBool() { UseVariable = true };

        public override void OnEnter()
        {
            // setToMemory selects mevent, otherwise gevent. Adding an ID that is already present
            // changes nothing.
            HashSet<int> events = setToMemory.Value ? ResMgr.mevent : ResMgr.gevent;
            // Only the first applicable source is used: funEventID, then a nonzero eventID, then
            // the owner's SP_Event. An error is logged only when none applies and ignoreError is
            // not set.
            if (funEventID != InteEvent.None)
            {
                events.Add((int)funEventID);
            }
            else if (eventID.Value != 0)
            {
                events.Add(eventID.Value);
            }
            else if (selfSPEvent.Value)
            {
                // This branch reads Owner rather than a configurable target and leaves the chosen
                // set untouched.
                SP_Event sp_e = base.Owner.GetComponent<SP_Event>();
                if (sp_e)
                {
                    sp_e.ModifyEvent();
                }
            }
            else if (ignoreError.Value == false)
            {
                UnityEngine.Debug.LogError("没有有效的事件配置");
            }
            Finish();
        }
    }
}
