/*
 * Branches on whether limitMat holds a material: with none it sends equalEvent, otherwise
 * notEqualEvent, then finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("检查玩家交互序号.")]
    public class RPG_InteractCheck : FsmStateAction
    {
        [RequiredField]
        [Tooltip("检查发起对象")]
        public FsmGameObject gameObject;
        [Tooltip("限定的交互序号")]
        public FsmMaterial limitMat;
        public FsmEvent equalEvent;
        public FsmEvent notEqualEvent;

        public override void OnEnter()
        {
            Player pla = gameObject.Value.GetComponent<Player>();
            // A limitMat with no material assigned counts as no limit and takes equalEvent.
            if (limitMat.Value == null)
            {
                Fsm.Event(equalEvent);
            }
            else
            {
                Fsm.Event(notEqualEvent);
            }
            Finish();
        }
    }
}
