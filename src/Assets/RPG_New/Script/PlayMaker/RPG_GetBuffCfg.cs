/*
 * Reads one buff entry, by index, from either an ItemDartData or a SkillNode held in targetObject,
 * and copies its buff, rate and duration into the output variables. The object is tried as each
 * type in turn. When it is neither type, or the index is past the end of the array, the outputs
 * keep their previous values.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("从对象中获取buffer配置.")]
    public class RPG_GetBuffCfg : FsmStateAction
    {
        [RequiredField]
        [UIHint(UIHint.Variable)]
        [Tooltip("目标对象")]
        public FsmObject targetObject;
        [RequiredField]
        [Tooltip("指定序号")]
        public FsmInt index;

        [RequiredField]
        [Tooltip("存储获取的buff")]
        public FsmObject buff;
        public FsmFloat rate;
        public FsmFloat duration;

        public RPG_GetBuffCfg()
        {
            // The three outputs start as variable slots so the designer binds where the results
            // are written.
            buff = new FsmObject { UseVariable = true };
            rate = new FsmFloat { UseVariable = true };
            duration = new FsmFloat { UseVariable = true };
        }
        public override void OnEnter()
        {
            ItemDartData dartData = targetObject.Value as ItemDartData;
            if (dartData && dartData.buffs.Length > index.Value)
            {
                buff.Value = dartData.buffs[index.Value].buff;
                rate.Value = dartData.buffs[index.Value].rate;
                duration.Value = dartData.buffs[index.Value].duration;
            }

            // Both checks run in order, so if this second cast also succeeds, its values overwrite
            // the first. An index equal to Length fails the bounds test; for example, index 2 with
            // two entries writes nothing.
            SkillNode node = targetObject.Value as SkillNode;
            if (node && node.m_Buffs.Length > index.Value)
            {
                buff.Value = node.m_Buffs[index.Value].buff;
                rate.Value = node.m_Buffs[index.Value].rate;
                duration.Value = node.m_Buffs[index.Value].duration;
            }
            Finish();
        }
    }
}
