/*
 * Finds a descendant of the owner by path and destroys all of that descendant's children, keeping
 * the descendant itself, then finishes at once.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("1RPG_Action")]
    [ActionTarget(typeof(GameObject), "gameObject", true)]
    [Tooltip("清空指定子对象")]
    public class RPG_ClearChild : FsmStateAction
    {
        [RequiredField]
        [Tooltip("控制的对象")]
        public FsmOwnerDefault gameObject;

        [Tooltip("子对象")]
        public FsmString childPath;

        public RPG_ClearChild() { }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);

            if (go)
            {
                // The child is resolved on each entry, so the path may name an object created
                // after the state machine started.
                Transform target = BaseFun.FindChild(go.transform, childPath.Value);
                BaseFun.DestroyAllChild(target, true);
            }

            Finish();
        }
    }
}
