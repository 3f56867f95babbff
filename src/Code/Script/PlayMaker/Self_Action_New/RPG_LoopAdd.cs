/*
 * Passes an id to BaseFun.AddLoop and, when that call returns true, sends finishEvent before
 * finishing.
 */
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("正反三圈")]
    public class RPG_LoopAdd : FsmStateAction
    {
        public FsmInt id;
        public FsmEvent finishEvent;

        public RPG_LoopAdd()
        { }

        public override void OnEnter()
        {
            if (BaseFun.AddLoop(id.Value))
            {
                Fsm.Event(finishEvent);
            }

            // Finish runs whether or not the event was sent.
            Finish();
        }
    }
}
