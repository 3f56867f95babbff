/*
 * Turns physics collision on or off, depending on ignore, between ownCollider and the Collider of
 * every object that carries collideTag. The state finishes in the same frame.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("1RPG_Action")]
    [Tooltip("忽略碰撞.")]
    public class RPG_IgnoreCollision : FsmStateAction
    {
        [Tooltip("穿透者.")]
        public Collider ownCollider;
        [UIHint(UIHint.Tag)][Tooltip("穿透的对象标签.")]
        public FsmString collideTag;
        public FsmBool ignore;

        public override void OnEnter()
        {
            GameObject[] tagged = GameObject.FindGameObjectsWithTag(collideTag.Value);
            foreach (GameObject s in tagged)
            {
                // GetComponent returns only the first Collider, so other colliders on the same
                // object keep their current setting.
                Collider tempCollider = s.GetComponent<Collider>();
                Physics.IgnoreCollision(ownCollider, tempCollider, ignore.Value);
            }
            Finish();
        }
    }
}
