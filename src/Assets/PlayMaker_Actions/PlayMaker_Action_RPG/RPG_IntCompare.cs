/*
 * Compares two integers and writes the equal, less-than and greater-than results into whichever
 * bool variables are bound, sending no events. It runs once and finishes, or, with everyFrame set,
 * keeps recomputing each frame in OnUpdate.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("整数比较.")]
    public class RPG_IntCompare : FsmStateAction
    {
        [RequiredField]
        public FsmInt integer1;
        [RequiredField]
        public FsmInt integer2;
        [Tooltip("Event sent if Int 1 equals Int 2")]
        public FsmBool equal = new FsmBool() { UseVariable = true };
        [Tooltip("Event sent if Int 1 is less than Int 2")]
        public FsmBool lessThan = new FsmBool() { UseVariable = true };
        [Tooltip("Event sent if Int 1 is greater than Int 2")]
        public FsmBool greaterThan = new FsmBool() { UseVariable = true };
        public bool everyFrame;
        public override void OnEnter()
        {
            DoIntCompare();
            if (!everyFrame)
            {
                Finish();
            }
        }
        public override void OnUpdate()
        {
            DoIntCompare();
        }
        void DoIntCompare()
        {
            // Unbound outputs are skipped, so a caller can bind only the flags it needs. For 3 and
            // 5, the bound results are equal false, lessThan true and greaterThan false.
            if (!NamedVariable.IsNullOrNone(equal))
            {
                equal.Value = (integer1.Value == integer2.Value);
            }
            if (!NamedVariable.IsNullOrNone(lessThan))
            {
                lessThan.Value = (integer1.Value < integer2.Value);
            }
            if (!NamedVariable.IsNullOrNone(greaterThan))
            {
                greaterThan.Value = (integer1.Value > integer2.Value);
            }
        }
    }
}
