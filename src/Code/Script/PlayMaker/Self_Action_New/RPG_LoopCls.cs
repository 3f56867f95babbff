/*
 * Calls BaseFun.ClsLoop once on entry and finishes at once, taking no parameters.
 */
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("清空正反三圈")]
    public class RPG_LoopCls : FsmStateAction
    {
        public RPG_LoopCls()
        {}

        public override void OnEnter()
        {
            BaseFun.ClsLoop();

            Finish();
        }
    }
}
