/*
 * Writes the name of the PlayMakerFSM that owns this action into fsmName, so a state can read its
 * own FSM's name.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("获取Fsm名字")]
    public class RPG_GetFsmName : FsmStateAction
    {
        [UIHint(UIHint.Variable)]
        public FsmString fsmName;

        public override void OnEnter()
        {
            PlayMakerFSM fsm = Fsm.Owner as PlayMakerFSM;
            fsmName.Value = fsm.FsmName;
            Finish();
        }
    }
}
