/*
 * Copies the skill held by an item into a skill variable, choosing the field by the item's main
 * type, then finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("5物品")]
    [Tooltip("从物品中获取技能配置.")]
    public class RPG_GetSkillFromItem : FsmStateAction
    {
        [RequiredField]
        [UIHint(UIHint.Variable)]
        [Tooltip("目标对象")]
        public FsmObject targetObject;
        [ObjectType(typeof(SkillNode))]
        [UIHint(UIHint.Variable)]
        [Tooltip("动作名字")]
        public FsmObject skill;

        public override void OnEnter()
        {
            ItemData it = targetObject.Value as ItemData;
            if (it)
            {
                // 装备类 items are cast to ItemEquipData and give m_DevelopSkill, and 特殊类 items are
                // cast to ItemSpeData and give skill. Any other type, or a target that is not
                // ItemData, leaves the skill variable unchanged.
                switch (it.MainType)
                {
                    case ItemData.iType.装备类:
                        skill.Value = (it as ItemEquipData).m_DevelopSkill;
                        break;
                    case ItemData.iType.特殊类:
                        skill.Value = (it as ItemSpeData).skill;
                        break;
                    default:
                        break;
                }
            }
            Finish();
        }
    }
}
