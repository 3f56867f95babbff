/*
 * Grants random combo stat gains at team combo milestones through the Role's funOnComboModified
 * hook, added on entry and removed on leave. A hit count of exactly 10, 20, 40 or 80 picks a
 * factor, and the higher tiers are gated by combolLevel. A die roll then adds defense, str or hp
 * with weights 1:2:3 and shows a floating tip.
 */
using UnityEngine;

namespace Buffs
{
    public class BuffJiaZiXiJianLu : IBuffData
    {
        [Header("甲子习剑录-连击领悟")]
        public float factorx10 = .1f;
        public float factorx20 = .2f;
        public float factorx40 = .5f;
        public float factorx80 = 1;

        public override void OnEntry(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnEntry(a, rtd);
            (a as Role).funOnComboModified += JiaZiXiJianLu;
        }
        public override void OnLeave(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnLeave(a, rtd);
            (a as Role).funOnComboModified -= JiaZiXiJianLu;
        }

        void JiaZiXiJianLu(Role r)
        {
            if (r) {
                float factor = 0;
                // Only exact milestone counts act; 11 or 39 hits return without a bonus.
                switch (Team.Get.combo.hit) {
                    case 10:
                        factor = factorx10;
                        break;
                    case 20:
                        // Tier gate: at 20 hits a role with combolLevel 15 gets nothing, while the
                        // 10-hit tier needs no level.
                        if (r.m_CurAttr.combolLevel < 20) return;
                        factor = factorx20;
                        break;
                    case 40:
                        if (r.m_CurAttr.combolLevel < 40) return;
                        factor = factorx40;
                        break;
                    case 80:
                        if (r.m_CurAttr.combolLevel < 80) return;
                        factor = factorx80;
                        break;
                    default:
                        return;
                }
                // The integer Range excludes its upper bound, so the roll is 1 to 6: defense 1/6,
                // str 2/6, hp 3/6.
                switch (Random.Range(1, 7)) {
                    case 1:
                        // Each stat passes its own base to GetHalfRandValue (.7 defense, 1 str,
                        // 2.5 hp) and scales the result by the tier factor.
                        var df = factor * BaseFun.GetHalfRandValue(.7f);
                        r.m_ComboAttr.AddDef(df);
                        ResMgr.UI_AttrRollTip.ShowText(string.Format("【{0}】防御", r.data.Name), df, true);
                        break;
                    case 2://武术权重x2
                    case 3:
                        var str = factor * BaseFun.GetHalfRandValue(1);
                        r.m_ComboAttr.AddStr(str);
                        ResMgr.UI_AttrRollTip.ShowText(string.Format("【{0}】武术", r.data.Name), str, true);
                        break;
                    case 4://hp权重x3
                    case 5:
                    case 6:
                        var hp = factor * BaseFun.GetHalfRandValue(2.5f);
                        r.m_ComboAttr.AddHp(hp);
                        ResMgr.UI_AttrRollTip.ShowText(string.Format("【{0}】生命上限", r.data.Name), hp, true);
                        break;
                }
            }
        }
    }
}
