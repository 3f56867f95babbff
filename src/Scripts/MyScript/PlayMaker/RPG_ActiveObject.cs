/*
 * PlayMaker action that activates or deactivates a main object plus an array of extra objects,
 * optionally with their direct children, and optionally sets their AI. When forceReActive is set
 * while activating, every object is first deactivated, so Unity runs OnDisable and then OnEnable
 * on its scripts. For an enabled Actor, AI is set one frame later through a coroutine. Without an
 * Actor, AI is set at once on the object's own PlayMakerFSMs.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("激活或反激活对象.")]
    public class RPG_ActiveObject : FsmStateAction
    {
        [Tooltip("目标对象")]
        public FsmGameObject gameObject;
        [Tooltip("更多的目标对象")]
        public FsmGameObject[] gameObjects;
        [Tooltip("是否激活")]
        public FsmBool active;
        [Tooltip("强制脚本重新激活")]
        public FsmBool forceReActive;
        [Tooltip("AI是否激活")]
        public FsmBool aiActive;
        [Tooltip("是否包括子对象")]
        public FsmBool includeChild;

        public RPG_ActiveObject()
        {
            // A bool converts implicitly to FsmBool, so activation is the default.
            active = true;
            forceReActive = new FsmBool() { UseVariable = true };
            aiActive = new FsmBool() { UseVariable = true };
            includeChild = new FsmBool() { UseVariable = true };
        }

        public override void OnEnter()
        {
            if (active.Value && forceReActive.Value)
            {
                ActiveObj(gameObject.Value, false);
                foreach (FsmGameObject a in gameObjects)
                {
                    ActiveObj(a.Value, false);
                }
            }
            ActiveObj(gameObject.Value, active.Value);
            foreach (FsmGameObject a in gameObjects)
            {
                ActiveObj(a.Value, active.Value);
            }
            Finish();
        }

        private void ActiveObj(GameObject go, bool bFlag)
        {
            if (go)
            {
                Transform tfm = go.transform;
                tfm.gameObject.SetActive(bFlag);
                if (includeChild.Value)
                {
                    // Iterating a Transform visits only its direct children, not deeper
                    // descendants.
                    foreach (Transform x in tfm)
                    {
                        x.gameObject.SetActive(bFlag);
                    }
                }
                Actor act = tfm.GetComponent<Actor>();
                // A None aiActive leaves AI untouched.
                if (!aiActive.IsNone)
                {
                    if (act)
                    {
                        if (act.enabled)
                        {
                            CoroutineMgr.Get.FunStart(act.gameObject, "RPG_ActiveObject_DelaySet", DelayAISet(act));
                        }
                    }
                    else
                    {
                        // GetComponents looks at the object itself only, not at its children.
                        PlayMakerFSM[] ps = tfm.GetComponents<PlayMakerFSM>();
                        foreach (PlayMakerFSM p in ps)
                        {
                            p.enabled = aiActive.Value;
                        }
                    }
                }
            }
        }

        System.Collections.IEnumerator DelayAISet(Actor a)
        {
            // The one-frame wait lets the activation take effect before SetAI runs. Both global AI
            // flags are raised during the call and then restored.
            yield return 1;
            bool npcBak = ResMgr.npcAI;
            bool monBak = ResMgr.monAI;
            ResMgr.npcAI = true;
            ResMgr.monAI = true;
            a.SetAI(aiActive.Value);
            ResMgr.npcAI = npcBak;
            ResMgr.monAI = monBak;
        }
    }
}
