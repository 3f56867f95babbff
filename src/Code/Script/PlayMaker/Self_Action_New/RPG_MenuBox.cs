/*
 * Creates a menu panel under UIRoot from the menu strings and routes the player's choice back into
 * the FSM as an event. An entry that parses as an int and matches a talks key is replaced by that
 * row's content; other entries are shown as written. Callbacks Fun0 to Fun5 send menuEvent[0] to
 * menuEvent[5], pairing by position with the entries passed to Show.
 */
using HutongGames.PlayMaker;
using System;
using System.Collections.Generic;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("菜单项")]
    public class RPG_MenuBox : FsmStateAction
    {
        [Tooltip("菜单项目")]
        public FsmString[] menu;

        [Tooltip("菜单事件")]
        public FsmEvent[] menuEvent;

        public RPG_MenuBox()
        {

        }

        public override void OnEnter()
        {
            var menuBox = ResMgr.CreateObject(ResMgr.UIRoot, ResPath.UI_PanelPath_MenuBox).GetComponent<UIF_MenuBox>();

            List<string> strs = new List<string>();
            foreach (var s in menu)
            {
                // A numeric string with no talks row is shown as the raw number.
                if (ExtMethed.IsInt(s.Value))
                {
                    var tid = Convert.ToInt32(s.Value);
                    if (CsvMgr.talks.ContainsKey(tid))
                    {
                        strs.Add(CsvMgr.talks[tid].content);
                    }
                    else
                    {
                        strs.Add(s.Value);
                    }
                }
                else
                {
                    strs.Add(s.Value);
                }
            }

            // Finish is never called in this action, so the state stays active until one of the
            // callbacks sends an event.
            menuBox.Show(strs.ToArray(),
                new Action[] { Fun0, Fun1, Fun2, Fun3, Fun4, Fun5 },
                true);
        }

        private void Fun0()
        {
            Fsm.Event(menuEvent[0]);
        }

        private void Fun1()
        {
            Fsm.Event(menuEvent[1]);
        }

        private void Fun2()
        {
            Fsm.Event(menuEvent[2]);
        }

        private void Fun3()
        {
            Fsm.Event(menuEvent[3]);
        }

        private void Fun4()
        {
            Fsm.Event(menuEvent[4]);
        }

        private void Fun5()
        {
            Fsm.Event(menuEvent[5]);
        }
    }
}
