/*
 * Calls LockFrame(true) on Actor components and then finishes in the same frame. It targets the
 * given object if one is set and every object carrying the named tag.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("定帧")]
    public class RPG_LockFrame : FsmStateAction
    {
        [Tooltip("指定对象")]
        public FsmGameObject targetObject;

        [Tooltip("指定Tag")]
        [UIHint(UIHint.Tag)]
        public FsmString tag;

        public RPG_LockFrame()
        {
            this.targetObject = new FsmGameObject { UseVariable = true };
        }

        public override void OnEnter()
        {
            if (!targetObject.IsNone)
            {
                LockFrame(targetObject.Value);
            }

            // The tag search runs in addition to the direct target, so an object that is both the
            // target and tagged gets LockFrame(true) twice.
            if (!string.IsNullOrEmpty(tag.Value))
            {
                var objs = GameObject.FindGameObjectsWithTag(tag.Value);
                foreach (var obj in objs)
                {
                    LockFrame(obj);
                }
            }

            Finish();
        }

        private void LockFrame(GameObject go)
        {
            // Objects without an Actor component are skipped silently.
            var actor = go.GetComponent<Actor>();
            if (actor)
            {
                actor.LockFrame(true);
            }
        }
    }
}
