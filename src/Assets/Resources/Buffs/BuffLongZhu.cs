/*
 * Periodically heals maxHP times resumeFactor, rounded up, but only while the actor is in
 * AState.Empty.
 */
using UnityEngine;

namespace Buffs
{
    public class BuffLongZhu : IBuffData
    {
        [Header("龙珠-平静状态下自动回血")]
        public float dot = 3.6f;
        [Range(0, 1f)]
        public float resumeFactor = .01f;
        public override void OnPerFrame(Actor a, BufferBase.BuffRTData rtd)
        {
            // The interval shrinks as resumHp grows: dot 3.6 with resumHp 20 gives 3.6 * 100 / 120
            // = 3.0.
            if (rtd.count - rtd.refcount > dot * 100f / (100f + a.resumHp)) {
                // The mark resets even when the state blocks the heal.
                rtd.refcount = rtd.count;
                if (a && a.astate == AState.Empty) {
                    a.ResumeHp(Mathf.CeilToInt(a.maxHP * resumeFactor), false);
                }
            }
        }
    }
}
