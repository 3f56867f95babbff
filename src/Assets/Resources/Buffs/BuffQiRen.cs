/*
 * Each frame sets the player's m_QiRenFactor to m_Factor while m_bJiRen is true, and to 0
 * otherwise.
 */
using UnityEngine;

namespace Buffs
{
    public class BuffQiRen : IBuffData
    {
        [Header("气刃-极刃状态下,普通攻击范围增加x%")]
        [Range(0f, 100f)]
        public float m_Factor;

        public override void OnPerFrame(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnPerFrame(a, rtd);
            // Treats the actor as a Player; rewriting the value every frame keeps it in step with
            // m_bJiRen.
            var p = a as Player;
            if (p.m_JYTalent.m_bJiRen) {
                p.m_JYTalent.m_QiRenFactor = m_Factor;
            } else {
                p.m_JYTalent.m_QiRenFactor = 0;
            }
        }
    }
}
