/*
 * Writes a child of the target, picked by index, into the child variable; a negative index returns
 * the target itself.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// 获取子对象.
    /// </summary>
    [ActionCategory("0RPG_New")]
    [Tooltip("获取子对象")]
    public class RPG_GetChild : FsmStateAction
    {
        [Tooltip("执行者.")]
        [RequiredField]
        public FsmOwnerDefault gameObject;

        [Tooltip("序号")]
        public FsmInt index;

        [UIHint(UIHint.Variable)]
        public FsmGameObject child;

        public RPG_GetChild()
        {

        }
        public override void OnEnter()
        {
            GameObject tGO = Fsm.GetOwnerDefaultTarget(gameObject);
            if (tGO)
            {
                // For example, index -1 yields the owner and index 0 its first child.
                if (index.Value < 0)
                {
                    child.Value = tGO;
                }
                else
                {
                    // A non-negative index must be below the child count, since Transform.GetChild
                    // has no fallback here.
                    child.Value = tGO.transform.GetChild(index.Value).gameObject;
                }
            }
            Finish();
        }
    }
}
