/*
 * Asks every ActionSP.SP_SetAIParam component on the target, and then every ActionSP.SP_TalkParam
 * component, to refresh the parameters of this FSM.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("刷新AI参数")]
    public class RPG_RefrashAIParam : FsmStateAction
    {
        [Tooltip("配置挂接对象")]
        public FsmOwnerDefault gameObject;

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            if (go)
            {
                // Both passes are given the owning PlayMakerFSM. A null target skips both passes,
                // and the action just finishes.
                ActionSP.SP_SetAIParam[] nodes = go.GetComponents<ActionSP.SP_SetAIParam>();
                foreach(var node in nodes)
                    node.RefrashFsmParam(Fsm.Owner as PlayMakerFSM);

                ActionSP.SP_TalkParam[] nodes2 = go.GetComponents<ActionSP.SP_TalkParam>();
                foreach (var node in nodes2)
                    node.RefrashFsmParam(Fsm.Owner as PlayMakerFSM);
            }
            Finish();
        }
    }
}
