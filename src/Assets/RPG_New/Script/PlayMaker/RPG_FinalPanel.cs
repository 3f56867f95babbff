/*
 * Loads the end-of-game panel from its prefab path, fills it with the flag and text set here, then
 * finishes the action.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// 游戏结束
    /// </summary>
    [ActionCategory("0RPG_New")]
    [Tooltip("游戏结束")]
    public class RPG_FinalPanel : FsmStateAction
    {
        [Tooltip("是否显示微信公众号")]
        public FsmBool bORCordShow;
        [Tooltip("对话内容")] 
        [UIHint(UIHint.TextArea)]
        public FsmString content;

        public RPG_FinalPanel()
        {
        }
        public override void OnEnter()
        {
            UIF_Final panel = null;
            // InitPanel fills panel through the ref argument; the path is built from
            // Application.dataPath, the project's Assets folder when run in the editor.
            ResMgr.InitPanel(Application.dataPath + "/Resources/Panels/FinalPanel.prefab", ref panel);
            panel.SetContent(bORCordShow.Value, content.Value);
            Finish();
        }
    }
}
