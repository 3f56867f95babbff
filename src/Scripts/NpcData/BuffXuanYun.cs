/*
 * Stun buff. Entry breaks the current skill, sets state to Stun, optionally raises an animator
 * bool, cross-fades to m_AniName, and sends PLAYER_ONHIT to the AI FSM if one exists. Leave lowers
 * the bool and fades back to idle.
 */
using UnityEngine;

namespace Buffs
{
    public class BuffXuanYun : IBuffData
    {
        [Header("眩晕-")]
        [Tooltip("状态机中眩晕标志变量")]
        public string m_AnimatorBoolVar;
        [Tooltip("眩晕动作")]
        public string m_AniName;
        [Tooltip("动作淡入时间")]
        [Range(0, 1)]
        public float m_FadeIn = 0.24f;
        [Tooltip("动作淡出时间")]
        [Range(0, 1)]
        public float m_FadeOut = 0.24f;

        public override void OnEntry(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnEntry(a, rtd);

            a.OnSkillBreak();
            a.astate = AState.Stun;

            // An empty m_AnimatorBoolVar means no animator flag is touched.
            if (m_AnimatorBoolVar.Length > 0)
            {
                a.ani.SetBool(m_AnimatorBoolVar, true);
            }

            a.ani.CrossFade(m_AniName, m_FadeIn);

            if (a.aiFsm)
            {
                a.aiFsm.SendEvent("PLAYER_ONHIT");
            }
        }

        public override void OnLeave(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnLeave(a, rtd);

            if (m_AnimatorBoolVar.Length > 0)
            {
                a.ani.SetBool(m_AnimatorBoolVar, false);
            }

            a.ani.CrossFade("idle", m_FadeOut);
            // The state is only replaced if it is still Stun, so a state set by something else
            // meanwhile stands. ControlState supplies the replacement.
            if (a.astate == AState.Stun) a.astate = a.m_Buffer.ControlState();
        }
    }
}
