/*
 * Shows a centred text tip and can play a sound at the player's position. The text comes from
 * content when it is set, otherwise from the talks table entry for id, and otherwise stays empty.
 * With bRollOut, the text is shown through ResMgr.RollCenterTip over rollOut seconds; otherwise
 * ResMgr.ShowCenterTip is used. Either way, the tip's GameObject goes into storeObject. The action
 * finishes at once or, when isFinishImm is false, after duration seconds through a coroutine.
 */
using UnityEngine;
using System.Collections;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("中心提示.")]
    public class RPG_CenterTip : FsmStateAction
    {
        [Tooltip("对齐方式")]
        public TextAnchor alginType;
        [Tooltip("内容ID")]
        public FsmInt id;
        [UIHint(UIHint.TextArea)]
        public FsmString content;
        [Tooltip("是否滚动效果")]
        public FsmBool bRollOut;
        [Tooltip("滚动时，空字符是否计算时间")]
        public FsmBool bNullCharDelay;
        [Tooltip("是否有底框")]
        public FsmBool bBGImage;
        public FsmBool bBlackBG;
        [Tooltip("是否立即完成")]
        public FsmBool isFinishImm;
        [Tooltip("音效")]
        public AudioClip clip;
        [RequiredField]
        [Tooltip("持续时间(-1为不自动关闭)")]
        public FsmFloat duration;
        [Tooltip("滚出时间，默认为持续时间的1/2")]
        public FsmFloat rollOut;
        [Tooltip("淡入淡出时间")]
        public FsmFloat fadeDur;

        [UIHint(UIHint.Variable)]
        [Tooltip("存储对象.")]
        public FsmGameObject storeObject;

        public RPG_CenterTip()
        {
            this.alginType = TextAnchor.MiddleCenter;
            // content starts as an unset variable, so the talks entry for id is used unless a
            // variable is bound.
            this.content = new FsmString { UseVariable = true };
            this.bNullCharDelay = false;
            this.bBGImage = true;
            this.bBlackBG = false;
            this.isFinishImm = true;
            this.duration = 3f;
            this.rollOut = -1f;
            this.fadeDur = 0.6f;
        }

        public override void OnEnter()
        {
            if (clip)
            {
                AudioSource.PlayClipAtPoint(
                    clip,
                    Singleton<Team>.Get.player.myTr.position, 1);
            }

            string str = string.Empty;
            if (!content.IsNone)
            {
                str = content.Value;
            }
            else if (CsvMgr.talks.ContainsKey(id.Value))
            {
                str = CsvMgr.talks[id.Value].content;
            }
            if (bRollOut.Value)
            {
                // Example: duration 3 with rollOut unset or -1 writes 1.5 into rollOut. The
                // derived value is written back to the variable rather than kept locally.
                if (rollOut.IsNone || rollOut.Value < 0)
                {
                    rollOut.Value = duration.Value / 2.0f;
                }
                // The negation means RollCenterTip receives the opposite of bNullCharDelay.
                UIF_Tip tip = ResMgr.RollCenterTip(str, rollOut.Value, duration.Value, bBGImage.Value, bBlackBG.Value, alginType, !bNullCharDelay.Value, fadeDur.Value);
                storeObject.Value = tip.gameObject;
            }
            else
            {
                UIF_Tip tip = ResMgr.ShowCenterTip(str, duration.Value, bBGImage.Value, bBlackBG.Value, alginType, fadeDur.Value);
                storeObject.Value = tip.gameObject;
            }
            if (isFinishImm.Value)
            {
                Finish();
            }
            else
            {
                // The coroutine runs on the CoroutineMgr singleton because an FsmStateAction is
                // not a MonoBehaviour and cannot start coroutines itself.
                Singleton<CoroutineMgr>.Get.StartCoroutine(DelayFinish());
            }
        }

        private IEnumerator DelayFinish()
        {
            yield return new WaitForSeconds(duration.Value);
            Finish();
        }
    }
}
