/*
 * Heals the actor by hpValue, with a sound, each time the runtime counter moves more than dot past
 * the last tick mark.
 */
using UnityEngine;

namespace Buffs
{
    public class BuffHYao : IBuffData
    {
        public int hpValue;
        public float dot = .6f;
        [Header("红药-dot回血x点")]
        [Tooltip("加血")]
        public AudioClip dotSound;

        public override void OnEntry(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnEntry(a, rtd);
            // Gives the tick interval to the runtime data on entry, before any per-frame check
            // runs.
            rtd.SetCount(dot);
        }
        public override void OnPerFrame(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnPerFrame(a, rtd);
            if (rtd.count - rtd.refcount > dot) {
                a.ads.PlayOneShot(dotSound);
                a.ResumeHp(hpValue, true);
                // Moving the mark up to the current count restarts the interval. With dot 0.6, the
                // next heal fires once count exceeds refcount by more than 0.6.
                rtd.refcount = rtd.count;
            }
        }
    }
}
