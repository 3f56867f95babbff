/*
 * Asks the Role on the user object whether its equipment reports the target equipment item as
 * fully developed, and branches the state machine with the true or false event before finishing.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("5物品")]
    [Tooltip("装备是否培养完成.")]
    public class RPG_CheckItemDevelop : FsmStateAction
    {
        [RequiredField]
        [UIHint(UIHint.Variable)]
        [Tooltip("目标对象")]
        public FsmObject targetObject;
        [RequiredField]
        [Tooltip("物品使用者")]
        public FsmGameObject user = new FsmGameObject() { UseVariable = true };
        public FsmEvent trueEvent;
        public FsmEvent falseEvent;

        public override void OnEnter()
        {
            ItemEquipData eqdt = targetObject.Value as ItemEquipData;
            Role role = user.Value.GetComponent<Role>();
            // A target that is not an ItemEquipData, or a user without a Role, sends no event and
            // the action just finishes.
            if (eqdt && role)
            {
                if (role.m_Equip.IsDevelopFinish(eqdt))
                {
                    Fsm.Event(trueEvent);
                }
                else
                {

                    Fsm.Event(falseEvent);
                }
            }
            Finish();
        }
    }
}
