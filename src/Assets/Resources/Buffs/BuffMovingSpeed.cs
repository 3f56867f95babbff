/*
 * Sets bfSpeed to m_Factor and calls OnSpeed on entry and on each fixed-data pass. Leaving resets
 * bfSpeed to 1, calls OnSpeedRestore, then the buffer's FixedData.
 */
using UnityEngine;

namespace Buffs
{
    /// <summary>
    /// 移动速度修改
    /// </summary>
    public class BuffMovingSpeed : IBuffData
    {
        [Header("移动速度-将当前移动速度修改为x%")]
        [Tooltip("速度因子")]
        [Range(0, 3f)]
        public float m_Factor;
        [Tooltip("是否修改动画播放速度")]
        public bool m_bModifyAni;

        public override void OnEntry(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnEntry(a, rtd);
            OnFixedData(a);
        }
        public override void OnLeave(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnLeave(a, rtd);
            a.m_TempAttr.bfSpeed = 1;
            a.OnSpeedRestore(m_bModifyAni);
            a.m_Buffer.FixedData();
        }
        public override void OnFixedData(Actor a)
        {
            base.OnFixedData(a);
            a.m_TempAttr.bfSpeed = m_Factor;
            a.OnSpeed(m_Factor, m_bModifyAni);
        }
    }
}
