/*
 * Sums all the damage the actor receives while active, passing that damage through unchanged. On
 * leave it deals m_DamageFactor percent of the total back to the actor itself as trap damage.
 */
using UnityEngine;

namespace Buffs
{
    public class BuffQianZhen : IBuffData
    {
        [Range(0f, 200f)]
        public float m_DamageFactor = 50;
        [Header("千针破血：返伤x%")]
        public FFType m_FlyFontType = FFType.ByMustKill;

        float _total;

        public override void OnEntry(Actor a, BufferBase.BuffRTData rtd)
        {
            // The total is reset on entry and is held on this buff object.
            _total = 0;
            a.funOnHurt += OnHurt;
            base.OnEntry(a, rtd);
        }
        public override void OnLeave(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnLeave(a, rtd);
            a.funOnHurt -= OnHurt;
            // For example, 300 received with factor 50 deals 150, cast to int.
            a.OnTrapDamage(new TrapDamageParam(DDType.肉体伤害, AState.Hit, Vector3.zero,
                (int)(_total * m_DamageFactor / 100f), m_FlyFontType));
        }

        float OnHurt(Actor a, Actor killer, float hp)
        {
            _total += hp;
            return hp;
        }
    }
}
