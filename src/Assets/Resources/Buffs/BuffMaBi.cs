/*
 * Stuns the actor periodically. Entry gives dot to the runtime data. Each frame, unless a lock,
 * 昏睡, 眩晕 or 震慑 state is present, passing dot since the last mark breaks the skill, sets
 * AState.Stun, plays the animation and effects and alerts the AI. Leaving restores the control
 * state if the actor is still stunned.
 */
using UnityEngine;

namespace Buffs
{
    public class BuffMaBi : IBuffData
    {
        [Header("麻痹-打断行动")]
        [Tooltip("麻痹特效")]
        public BPNode[] hitEffs;
        [Tooltip("麻痹动作")]
        public string m_AniName;
        [Tooltip("麻痹发作周期")]
        public float dot = 3.6f;

        [Tooltip("动作淡入时间")]
        [Range(0f, 1f)]
        public float m_FadeIn = .24f;

        public override void OnEntry(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnEntry(a, rtd);
            rtd.SetCount(dot);
        }
        public override void OnPerFrame(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnPerFrame(a, rtd);
            // Returning early also keeps the mark, so once the blocking states clear a stun fires
            // right away if the interval has already passed.
            if (CheckAState(a)) {
                return;
            }
            if (rtd.count - rtd.refcount > dot) {
                a.OnSkillBreak();
                a.astate = AState.Stun;
                a.ani.CrossFade(m_AniName, m_FadeIn, -1, 0);
                BindEffect(a, hitEffs, false, false);

                if (a.aiFsm) {
                    a.aiFsm.SendEvent("PLAYER_ONHIT");
                }
                // Resetting the mark starts the next period.
                rtd.refcount = rtd.count;
            }
        }

        public override void OnLeave(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnLeave(a, rtd);
            // The state is only replaced while it is still Stun, so a state set by something else
            // is kept.
            if (a.astate == AState.Stun) a.astate = a.m_Buffer.ControlState();
        }

        bool CheckAState(Actor a)
        {
            return a.m_Buffer.ContainLockState()
                || a.m_Buffer.ContainSState(DBuffState.昏睡)
                || a.m_Buffer.ContainSState(DBuffState.眩晕)
                || a.m_Buffer.ContainSState(DBuffState.震慑)
                ;
        }
    }
}
