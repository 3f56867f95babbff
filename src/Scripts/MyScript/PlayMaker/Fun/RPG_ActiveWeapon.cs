/*
 * PlayMaker action that forwards the active flag, true unless set otherwise, to ActiveWeapon on
 * the target's Actor and finishes at once; objects without an Actor are ignored.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("激活或反激活武器对象.")]
    public class RPG_ActiveWeapon : FsmStateAction
    {
        [Tooltip("目标对象")]
        [RequiredField]
        public FsmGameObject gameObject;
        [Tooltip("是否激活")]
        public FsmBool active = true;

        public override void OnEnter()
        {
            Actor act = gameObject.Value.GetComponent<Actor>();
            if (act)
            {
                act.ActiveWeapon(active.Value);
            }
            Finish();
        }
    }
}
