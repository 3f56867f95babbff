/*
 * Passes the isHide flag to OnHide on the target object's Actor and finishes. Nothing happens when
 * the target variable is None or the object has no Actor.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("对象隐身")]
    public class RPG_Hide : FsmStateAction
    {
        [Tooltip("指定对象")]
        public FsmGameObject targetObject = new FsmGameObject() { UseVariable = true };
        [Tooltip("隐藏")]
        public FsmBool isHide;
        public override void OnEnter()
        {
            if (!targetObject.IsNone)
            {
                Actor actorScript = targetObject.Value.GetComponent<Actor>();
                if (actorScript)
                {
                    actorScript.OnHide(isHide.Value);
                }
            }

            Finish();
        }
    }
}
