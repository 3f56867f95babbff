/*
 * PlayMaker action that deactivates every child of the owner, then activates exactly one child
 * chosen uniformly at random.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("激活一个子对象.")]
    public class RPG_ActiveOneChild : FsmStateAction
    {
        [Tooltip("目标对象")]
        [RequiredField]
        public FsmOwnerDefault parent;

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(parent);
            if (go)
            {
                Transform tfm = go.transform;
                BaseFun.ActiveAllChild(tfm, false);
                int count = tfm.childCount;
                for (int z = 0; z < count; ++z)
                {
                    // If no earlier child was picked, child z wins with chance 1/(count-z), which
                    // gives each child 1/count. With 3 children: 1/3, then 2/3·1/2, and the last
                    // always wins because Range(0,1) is 0.
                    if (Random.Range(0, count - z) == 0)
                    {
                        tfm.GetChild(z).gameObject.SetActive(true);
                        break;
                    }
                }
            }
            Finish();
        }
    }
}
