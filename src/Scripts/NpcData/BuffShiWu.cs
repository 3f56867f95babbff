/*
 * Raises the actor's temporary tili by tiliUP on entry and subtracts the current tiliUP on leave,
 * so the value must not change while the buff is attached.
 */
using UnityEngine;

namespace Buffs
{
    public class BuffShiWu : IBuffData
    {
        [Header("食物-提升体力恢复x%")]
        [Range(0, 1000)]
        public float tiliUP = 10;

        public override void OnEntry(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnEntry(a, rtd);

            a.m_TempAttr.tili += tiliUP;
        }

        public override void OnLeave(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnLeave(a, rtd);

            a.m_TempAttr.tili -= tiliUP;
        }
    }
}
