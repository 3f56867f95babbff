/*
 * Scales an integer FSM variable in place by a float factor.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("整数乘法.")]
    public class RPG_IntMultiply : FsmStateAction
    {
        [RequiredField]
        [UIHint(UIHint.Variable)]
        [Tooltip("目标对象")]
        public FsmInt intVariable;

        [RequiredField]
        [Tooltip("乘法因子")]
        public FsmFloat multiplyBy;

        public RPG_IntMultiply() { }

        public override void OnEnter()
        {
            // The product is a float cast back to int, truncating toward zero: 7 × 1.5 = 10.5
            // gives 10, and −7 × 1.5 gives −10.
            intVariable.Value = (int)(intVariable.Value * multiplyBy.Value);

            base.Finish();
        }
    }
}
