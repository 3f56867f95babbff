/*
 * Forces the actor to walk toward a target. Entry turns off manual control for players, sets the
 * animator bool, plays the animation, saves the agent's break mode into paramRT and sets the
 * speed. Each frame it steers to the closest bound point of the GameObject in param1. Leaving
 * reverses these steps and stops the agent.
 */
using UnityEngine;

namespace Buffs
{
    public class BuffMeiHuo : IBuffData
    {
        [Header("魅惑-无脑移向目标")]
        public string m_AnimatorBoolVar;
        public string m_AniName;
        public float m_Speed;

        public override void OnEntry(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnEntry(a, rtd);
            if (a is Player) {
                ResMgr.manulCtrl = false;
            }
            a.ani.SetBool(m_AnimatorBoolVar, true);
            a.ani.Play(m_AniName, -1, 0);
            // Saved so that OnLeave can cast paramRT back to BMode and restore it.
            rtd.paramRT = a.agent.m_BreakMode;
            a.agent.m_BreakMode = Walker.BMode.暂停走路;
            a.agent.speed = m_Speed;
        }
        public override void OnLeave(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnLeave(a, rtd);
            if (a is Player) {
                ResMgr.manulCtrl = true;
            }
            a.ani.SetBool(m_AnimatorBoolVar, false);
            a.ani.Play("idle", -1, 0);
            a.agent.m_BreakMode = (Walker.BMode)rtd.paramRT;
            a.agent.Stop();
                }

        public override void OnPerFrame(Actor a, BufferBase.BuffRTData rtd)
        {
            // param1 must hold the target GameObject.
            var go = rtd.param1 as GameObject;
            a.agent.SetDestination(BaseFun.ClosestPointOnBounds(go.transform, a.myTr.position));
        }
    }
}
