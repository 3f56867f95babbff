/*
 * PlayMaker action that sets the update mode of the target's Animator and finishes immediately;
 * for example, UnscaledTime keeps animation running while Time.timeScale is zero.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("激活或反激活对象.")]
    public class RPG_AnimatorUpdate : FsmStateAction
    {
        [Tooltip("目标对象")]
        public FsmGameObject gameObject;
        public AnimatorUpdateMode aum;

        public override void OnEnter()
        {
            Animator anim = gameObject.Value.GetComponent<Animator>();
            if (anim)
            {
                anim.updateMode = aum;
            }
            Finish();
        }
    }
}
