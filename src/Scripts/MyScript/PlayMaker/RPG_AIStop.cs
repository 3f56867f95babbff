/*
 * PlayMaker action that switches AI off for a target object, for every Actor under it, or for all
 * objects with a tag. Actors are stopped through SetAI, which can also be told to set the
 * character controller. Objects with no Actor have their PlayMakerFSM disabled instead. Tag mode
 * lowers ResMgr.npcAI or monAI and leaves it lowered.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("关闭AI")]
    public class RPG_AIStop : FsmStateAction
    {
        [Tooltip("指定对象")]
        public FsmGameObject targetObject;
        [Tooltip("群组设置")]
        public FsmBool isGroup;
        [Tooltip("指定Tag")]
        [UIHint(UIHint.Tag)]
        public FsmString tag;
        [Tooltip("同时设定角色控制器")]
        public FsmBool charactorControllerSet;
        public FsmBool ignoreDeath;

        public RPG_AIStop()
        {
            targetObject = new FsmGameObject() { UseVariable = true };
            isGroup = new FsmBool() { UseVariable = true };
            charactorControllerSet = new FsmBool() { UseVariable = true };
            ignoreDeath = new FsmBool() { UseVariable = true };
        }

        public override void OnEnter()
        {
            if (!(targetObject.IsNone))
            {
                if (isGroup.Value)
                {
                    Actor[] acts = targetObject.Value.GetComponentsInChildren<Actor>();
                    // Group mode disables the FSMs only when no active Actor exists under the
                    // target. It also stops dead Actors, because ignoreDeath is not checked here.
                    if(acts.Length > 0)
                    {
                        foreach (Actor act in acts)
                        {
                            act.SetAI(false, charactorControllerSet.Value);
                        }
                    }
                    else
                    {
                        PlayMakerFSM[] fsms = targetObject.Value.GetComponentsInChildren<PlayMakerFSM>();
                        if(fsms.Length > 0)
                        {
                            foreach (PlayMakerFSM fsm in fsms)
                            {
                                fsm.enabled = false;
                            }
                        }
                    }
                }
                else if(targetObject.Value)
                {
                    // The single target is activated first, so an inactive object is switched on
                    // before its AI is turned off.
                    targetObject.Value.SetActive(true);
                    StopAI(targetObject.Value);
                }
            }
            else if (!(string.IsNullOrEmpty(tag.Value)))
            {
                if ("NPC" == tag.Value)
                {
                    ResMgr.npcAI = false;
                }
                else if ("Monster" == tag.Value)
                {
                    ResMgr.monAI = false;
                }
                // FindGameObjectsWithTag returns only active objects, so inactive tagged objects
                // keep their AI state.
                GameObject[] gos = GameObject.FindGameObjectsWithTag(tag.Value);
                foreach (GameObject go in gos)
                {
                    StopAI(go);
                }
            }
            Finish();
        }

        private void StopAI(GameObject go)
        {
            Actor act = go.GetComponent<Actor>();
            if (act)
            {
                // Dead Actors are left alone unless ignoreDeath is set.
                if (ignoreDeath.Value || !act.IsDead())
                {
                    act.SetAI(false, charactorControllerSet.Value);
                }
            }
            else
            {
                // Only the first PlayMakerFSM found on go or its children is disabled, whereas
                // group mode disables all of them.
                PlayMakerFSM p = go.GetComponentInChildren<PlayMakerFSM>();
                if (p)
                {
                    p.enabled = false;
                }
            }
        }
    }
}
