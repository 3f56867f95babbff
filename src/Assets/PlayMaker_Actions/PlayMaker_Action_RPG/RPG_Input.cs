/*
 * Opens the input box through ResMgr.UI_Input and keeps the action running until the box returns
 * text, which is stored in the string variable before finishing.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("输入框")]
    public class RPG_Input : FsmStateAction
    {

        [RequiredField][UIHint(UIHint.Variable)]
        public FsmString stringVariable;

        public override void OnEnter()
        {
            ResMgr.UI_Input.GetInput((s) => { OnInputFinish(s); });
        }

        private void OnInputFinish(string text)
        {
            stringVariable.Value = text;
            Finish();
        }
    }
}
