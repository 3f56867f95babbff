/*
 * Stores a random float between min and max, and optionally flips its sign with an even chance.
 */
using System;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("Sets a Float Variable to a random value between Min/Max.")]
    public class RPG_RandFloat : FsmStateAction
    {
        [RequiredField]
        public FsmFloat min;

        [RequiredField]
        public FsmFloat max;

        [RequiredField]
        [UIHint(UIHint.Variable)]
        public FsmFloat storeResult;

        [Tooltip("考虑正负号")]
        public FsmBool randSign = new FsmBool() { UseVariable=true };

        public override void OnEnter()
        {
            storeResult.Value = UnityEngine.Random.Range(min.Value, max.Value);
            if(randSign.Value)
                storeResult.Value *= (UnityEngine.Random.Range(0, 100)<50? 1 : -1);
            Finish();
        }
    }
}
