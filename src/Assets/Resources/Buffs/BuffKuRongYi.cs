/*
 * Splits incoming damage with Team.Get.friend. The hurt hook sends m_ShareFactor percent to the
 * friend as trap damage and returns the remainder as the actor's damage.
 */
using UnityEngine;

namespace Buffs
{
    public class BuffKuRongYi : IBuffData
    {
        [Header("枯荣意-分摊自己的伤害x%给出战队友")]
        [Range(0, 100)]
        public float m_ShareFactor = 50;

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

        float OnHurt(Actor a, Actor killer, float hp)
        {
            var f = Team.Get.friend;
            // With hp 200 and factor 50, hp2 is 100: the friend takes 100 and 100 is returned.
            float hp2 = hp * m_ShareFactor / 100;
            // flyValue is written into the friend's skillFsm variable v_SharedHurt.
            float flyValue = hp2 * f.curSkill.m_Damage + f.curSkill.m_DamageBase;
            BaseFun.AddLocalFloat(f.skillFsm, "v_SharedHurt", flyValue, false);
            f.OnTrapDamage(new TrapDamageParam(DDType.肉体伤害, AState.Empty, Vector3.zero, (int)hp2, FFType.ByEnemy));
            return hp - hp2;
        }
    }
}
