/*
 * Deactivates every dead Actor among the active objects carrying the given tag. For the NPC and
 * Monster tags it first switches off the matching ResMgr AI flag. An empty tag does nothing.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("清空尸体")]
    public class RPG_ClsBody : FsmStateAction
    {
        [Tooltip("指定Tag")]
        [UIHint(UIHint.Tag)]
        public FsmString tag;

        public RPG_ClsBody()
        { }

        public override void OnEnter()
        {
            if (!string.IsNullOrEmpty(tag.Value))
            {
                // Only the exact strings NPC and Monster change an AI flag. Other tags just clear
                // bodies.
                if (tag.Value == "NPC")
                {
                    ResMgr.npcAI = false;
                }
                else if (tag.Value == "Monster")
                {
                    ResMgr.monAI = false;
                }

                GameObject[] gos = GameObject.FindGameObjectsWithTag(tag.Value);
                foreach (GameObject go in gos)
                {
                    ClsBody(go);
                }
            }

            Finish();
        }


        /// <summary>
        /// Objects without an Actor, or whose Actor is disabled or alive, are left untouched. Dead
        /// ones are deactivated rather than destroyed.
        /// </summary>
        void ClsBody(GameObject go)
        {
            Actor actor = go.GetComponent<Actor>();
            if (actor && actor.isActiveAndEnabled && actor.IsDead())
            {
                actor.gameObject.SetActive(false);
            }
        }
    }
}
