/*
 * Shows the QTE panel on entry and then waits. The panel's callback hides it, sends finishEvent
 * and finishes the action.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("QTE面板")]
    public class RPG_QTE : FsmStateAction
    {
        public FsmEvent finishEvent;

        private UIF_QTE _panel;

        public override void OnEnter()
        {
            ResMgr.UI_QTE.Show(true, OnClick);
        }

        void OnClick()
        {
            ResMgr.UI_QTE.Show(false, null);
            Fsm.Event(finishEvent);
            Finish();
        }
    }
}
