/*
 * Puts the actor to sleep. Entry sets AState.Sleep, plays the optional animation, breaks the
 * current skill, alerts the AI and subscribes to hits. Once the counter passes inSleep, flag turns
 * true, and after that a hit removes the buff. Leaving unsubscribes, cross-fades to idle and
 * restores the control state.
 */
using UnityEngine;

namespace Buffs
{
    public class BuffHunShui : IBuffData
    {
        [Tooltip("昏睡动作")]
        public string m_AniName;
        [Header("昏睡-")]
        [Tooltip("入睡时间-不被打醒")]
        public float inSleep = 1.6f;

        [Tooltip("动作淡入时间")]
        [Range(0f, 1f)]
        public float m_FadeIn = .24f;
        [Tooltip("动作淡出时间")]
        [Range(0f, 1f)]
        public float m_FadeOut = .24f;

        public override void OnEntry(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnEntry(a, rtd);

            // While flag is false, during the first inSleep interval, OnHitMe ignores hits, so the
            // actor cannot be woken yet.
            rtd.flag = false;
            a.astate = AState.Sleep;
            // An empty animation name skips the cross-fade.
            if (m_AniName.Length > 0) {
                a.ani.CrossFade(m_AniName, m_FadeIn, -1, 0);
            }
            a.OnSkillBreak();
            if (a.aiFsm) {
                a.aiFsm.SendEvent("PLAYER_ONHIT");
            }
            a.funOnHitMe += OnHitMe;
            
        }
        public override void OnLeave(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnLeave(a, rtd);
            a.funOnHitMe -= OnHitMe;
            a.ani.CrossFade("idle", m_FadeOut, -1, 0);
            // The state is only overwritten if it is still Sleep, so a state set by something else
            // in the meantime is kept; the replacement comes from the buffer's ControlState.
            if (a.astate == AState.Sleep) a.astate = a.m_Buffer.ControlState();
        }

        public override void OnPerFrame(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnPerFrame(a, rtd);
            if (rtd.count - rtd.refcount > inSleep) {
                rtd.flag = true;
                rtd.refcount = rtd.count;
            }
        }
        void OnHitMe(Actor me, Actor other, SkillNode sk)
        {
            // The handler is not tied to one rtd, so it looks up this buff's runtime data by ID on
            // the hit actor.
            var rtd = me.m_Buffer.BuffRunTimeData(ID);
            if (rtd!=null && rtd.flag) {
                me.m_Buffer.RemoveBuffer(ID);
            }
        }
    }
}
