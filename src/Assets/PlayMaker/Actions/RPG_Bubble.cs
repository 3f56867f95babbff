/*
 * Shows a speech bubble above an actor's "BP_Top" bind point. The text comes from content when it
 * is set, otherwise from the talk table entry for id. A bubble already stored in storeObject is
 * reused, otherwise a new scene panel is created. The display can be delayed by a random wait, and
 * the bubble object is written back to storeObject for later reuse.
 */
using UnityEngine;
using System.Collections;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("气泡框")]
    public class RPG_Bubble : FsmStateAction
    {
        public FsmOwnerDefault actorObject;

        [Tooltip("对话内容ID")]
        public FsmInt id;
        [Tooltip("对话内容")]
        [UIHint(UIHint.TextArea)]
        public FsmString content;
        public FsmFloat duration;

        [Tooltip("随机推迟显示")]
        public FsmFloat randWait;
        [Tooltip("总是在最上层")]
        public FsmBool alwaysTop;

        [UIHint(UIHint.Variable)]
        public FsmGameObject storeObject;
        private string strCon;

        public RPG_Bubble()
        {
            id = 0;
            // Content starts as an unassigned variable, so the talk-table lookup is the default
            // path.
            content = new FsmString { UseVariable = true };
            duration = 2.0f;
        }

        public override void OnEnter()
        {
            // A talk entry is shown as name, a full-width colon, then content, and an unknown id
            // gives an empty string.
            if (!content.IsNone) strCon = content.Value;
            else if (CsvMgr.talks.ContainsKey(id.Value)) strCon = CsvMgr.talks[id.Value].name + "：" + CsvMgr.talks[id.Value].content;
            else strCon = string.Empty;

            GameObject o = Fsm.GetOwnerDefaultTarget(actorObject);
            Transform actor = o ? o.transform : null;
            UIF_Bubble fb = null;
            if (storeObject.Value)
            {
                fb = storeObject.Value.GetComponent<UIF_Bubble>();
            }
            else
            {
                fb = ResMgr.InitScenePanel<UIF_Bubble>(ResPath.UI_PanelPath_Bubble);
            }
            // The bubble is hidden before binding so that it appears only when Show is called.
            fb.gameObject.SetActive(false);
            fb.Bind(BaseFun.GetBP(actor, "BP_Top"));

            // A random wait below 0.001 counts as no wait.
            if (randWait.Value < 0.001f)
            {
                fb.gameObject.SetActive(true);
                fb.Show(strCon, duration.Value, alwaysTop.Value);
            }
            else
            {
                // The coroutine runs on the CoroutineMgr singleton, so the delayed display still
                // happens after this action has finished.
                Singleton<CoroutineMgr>.Get.StartCoroutine(Wait(fb, strCon));
            }
            storeObject.Value = fb.gameObject;
            Finish();
        }


        IEnumerator Wait(UIF_Bubble fb, string con)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(0f, randWait.Value));
            // The bubble may be destroyed during the wait, hence the check.
            if (fb)
            {
                fb.gameObject.SetActive(true);
                fb.Show(con, duration.Value, alwaysTop.Value);
            }
        }
    }
}
