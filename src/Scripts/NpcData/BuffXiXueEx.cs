/*
 * While attached, every hit the actor takes heals the attacker by m_SuckeFactor percent of that
 * damage. The damage itself is returned unchanged.
 */
using System;
using UnityEngine;

namespace Buffs
{
    public class BuffXiXueEx : IBuffData
    {
        [Header("吸血Ex-受到伤害的x%流向攻击者")]
        [Range(0, 100)]
        public float m_SuckeFactor = 10;

        public override void OnEntry(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnEntry(a, rtd);

            a.funOnHurt += OnHurt;
        }

        public override void OnLeave(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnLeave(a, rtd);
            
            a.funOnHurt -= OnHurt;
        }

        private float OnHurt(Actor me, Actor killer, float hp)
        {
            // Truncated to int with a floor of 1: 25 damage at 10% heals 2, and 5 damage heals 1.
            killer.ResumeHp(Mathf.Max((int)(hp * m_SuckeFactor / 100), 1), true);
            return hp;
        }
    }
}
