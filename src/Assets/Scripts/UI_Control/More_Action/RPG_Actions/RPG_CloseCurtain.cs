/*
 * Shows the curtain layer, either below the UI or above everything, and fades it from fromColor to
 * transparent over duration seconds.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("幕布")]
    public class RPG_CloseCurtain : FsmStateAction
    {
        public enum Type
        {
            仅覆盖场景,
            覆盖全部
        }

        [Tooltip("方式.")]
        public Type overType;

        [RequiredField]
        [Tooltip("源色.")]
        public FsmColor fromColor = Color.black;

        [RequiredField]
        [Tooltip("时间.")]
        public FsmFloat duration = 0.618f;

        [Tooltip("是否立即完成")]
        public FsmBool isFinishImm = true;

        public RPG_CloseCurtain()
        {

        }

        public override void OnEnter()
        {
            // Pushing the curtain to the bottom covers only the scene and leaves the interface
            // visible. Otherwise it is brought above everything.
            if (overType == Type.仅覆盖场景)
            {
                ResMgr.UI_Cartain.PressBottom();
            }
            else
            {
                ResMgr.UI_Cartain.BringTop();
            }

            // Finishing at once lets the state continue while the fade runs. Otherwise Finish
            // waits for the fade's completion callback, so the state stays active for the full
            // duration (0.618 s by default).
            if (isFinishImm.Value)
            {
               ResMgr.UI_Cartain.FadeOut(duration.Value, fromColor.Value, Color.clear);
               Finish();
            }
            else
            {
                ResMgr.UI_Cartain.FadeOut(duration.Value, fromColor.Value, Color.clear, ()=>
                {
                    Finish();
                });
            }
        }
    }
}
