/*
 * Sets the interactable flag of a Button on buttonObject to the fixed bEnable value, which is a
 * plain bool and not an FSM variable.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("按钮 enable/disable.")]
    [ActionTarget(typeof(GameObject), "gameObject", true)]
    public class RPG_ButtonEnable : FsmStateAction
    {
        [RequiredField]
        [Tooltip("button对象.")]
        [CheckForComponent(typeof(Button))]
        public FsmGameObject buttonObject;

        [Tooltip("")]
        public bool bEnable = true;

        public override void OnEnter()
        {
            Button bt = buttonObject.Value.GetComponent<Button>();
            bt.interactable = bEnable;
            Finish();
        }
    }
}
