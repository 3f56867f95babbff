/*
 * Asks the guide UI to close the operation guide, the one RPG_Guide opens in its 操作指引 case, and
 * finishes immediately.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("关闭新手指引.")]
    public class RPG_GuideClose : FsmStateAction
    {
        public override void OnEnter()
        {
            ResMgr.UI_GUIDE.OprateGuideClose();
            Finish();
        }
    }
}
