/*
 * PlayMaker action that switches AI on for one target object, for every Actor under it, or for all
 * objects carrying a tag. For a target, the global ResMgr.npcAI and monAI flags are raised only
 * while SetAI runs and are then restored. For a tag, the matching flag stays raised. In single and
 * tag mode, an object without an Actor falls back to its PlayMakerFSM.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("开启AI")]
    public class RPG_AIStart : FsmStateAction
    {
        [Tooltip("指定对象")]
        public FsmGameObject targetObject;       
        [Tooltip("群组设置")]
        public FsmBool isGroup;
        [Tooltip("指定Tag")]
        [UIHint(UIHint.Tag)]
        public FsmString tag;

        public RPG_AIStart()
        {
            targetObject = new FsmGameObject()
            {
                UseVariable = true
            };
            isGroup = new FsmBool()
            {
                UseVariable = true
            };
        }

        public override void OnEnter()
        {
            if (!(targetObject.IsNone))
            {
                bool npcBak = ResMgr.npcAI;
                bool monBak = ResMgr.monAI;
                ResMgr.npcAI = true;
                ResMgr.monAI = true;
                if (isGroup.Value)
                {
                    // GetComponentsInChildren includes the target itself and skips inactive
                    // children; objects without an Actor are not handled in group mode.
                    Actor[] acts = targetObject.Value.GetComponentsInChildren<Actor>();
                    foreach (Actor act in acts)
                    {
                        act.SetAI(true);
                    }
                }
                else
                {
                    StartAI(targetObject.Value);
                }
                ResMgr.npcAI = npcBak;
                ResMgr.monAI = monBak;
            }
            else if (!(string.IsNullOrEmpty(tag.Value)))
            {
                // Only the tags NPC and Monster change a global flag, and that change is kept
                // after the action ends.
                if ("NPC" == tag.Value)
                {
                    ResMgr.npcAI = true;
                }
                else if ("Monster" == tag.Value)
                {
                    ResMgr.monAI = true;
                }
                GameObject[] gos = GameObject.FindGameObjectsWithTag(tag.Value);
                foreach (GameObject go in gos)
                {
                    StartAI(go);
                }
            }
            Finish();
        }

        private void StartAI(GameObject go)
        {
            if (null == go)
            {
                return;
            }
            Actor act = go.GetComponent<Actor>();
            if (act)
            {
                act.SetAI(true);
            }
            else
            {
                // Deactivating and then reactivating the FSM's object makes Unity call OnDisable
                // and OnEnable on its components; that object may be a child of go.
                PlayMakerFSM p = go.GetComponentInChildren<PlayMakerFSM>();
                if (p)
                {
                    p.enabled = true;
                    p.gameObject.SetActive(false);
                    p.gameObject.SetActive(true);
                }
            }
        }
    }
}
