/*
 * Shows one kind of beginner guide through the guide UI held by ResMgr, choosing the call by
 * guideType and passing only the fields that kind uses. The action finishes in the same frame
 * rather than waiting for the guide to be dismissed.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("新手指引.")]
    public class RPG_Guide : FsmStateAction
    {
        /// <summary>
        /// Selects which fields are read: info for 一般信息, skill for 天赋指引, opType and duration for
        /// 操作指引, and icon and info for 重要信息 and 队友信息.
        /// </summary>
        [Tooltip("指引类型.")]
        public UIF_Guide.GuideType guideType;
        [Tooltip("操作类型.")]
        public UIF_Guide.OpType opType;
        [ObjectType(typeof(ItemData))][Tooltip("新获得的物品.")]
        public FsmObject item = new FsmObject() { UseVariable = true };
        [ObjectType(typeof(SkillNodeBase))][Tooltip("可升级的技能.")]
        public FsmObject skill = new FsmObject() { UseVariable = true };
        [ObjectType(typeof(Sprite))][Tooltip("重要信息的图标.")]
        public FsmObject icon = new FsmObject() { UseVariable = true };
        [Tooltip("提示信息.")][UIHint(UIHint.Description)]
        public FsmString info = new FsmString() { UseVariable = true };
        [Tooltip("持续时间.")]
        public FsmFloat duration = new FsmFloat() { UseVariable = true };

        public override void OnEnter()
        {

            switch (guideType)
            {
                case UIF_Guide.GuideType.一般信息:
                    ResMgr.UI_GUIDE.InfoGuide(info.Value);
                    break;
                // 吃药 and 获得物品 show nothing, and no case reads item.
                case UIF_Guide.GuideType.吃药:
                    break;
                case UIF_Guide.GuideType.天赋指引:
                    ResMgr.UI_GUIDE.TalentGuide(skill.Value as SkillNodeBase);
                    break;
                case UIF_Guide.GuideType.操作指引:
                    // A duration left as None is passed as -1, so OprateGuide receives -1 rather
                    // than the variable's stored value.
                    ResMgr.UI_GUIDE.OprateGuide(opType, duration.IsNone ? -1 : duration.Value);
                    break;
                case UIF_Guide.GuideType.获得物品:
                    break;
                case UIF_Guide.GuideType.重要信息:
                    ResMgr.UI_GUIDE.ImportantGuide(icon.Value as Sprite, info.Value);
                    break;
                case UIF_Guide.GuideType.队友信息:
                    ResMgr.UI_GUIDE.FriendGuide(icon.Value as Sprite, info.Value);
                    break;
                default:
                    break;
            }

            Finish();
        }
    }
}
