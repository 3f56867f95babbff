/*
 * While the buff is attached, the actor's death spawns a copy of blastFsm. The copy is given the
 * dying actor as m_SetCaster and a damage value scaled from that actor's max HP as m_SetParam.
 * OnEntry and OnLeave add and remove the same death handler, so they must run in pairs.
 */
using UnityEngine;

namespace Buffs
{
    public class BuffShiBao : IBuffData
    {
        [Tooltip("尸爆Fsm")]
        public PlayMakerFSM blastFsm;

        [Header("尸爆-死亡时自爆，造成自身生命x%的伤害")]
        [Range(0, 1000)]
        public float damageFactor = 50;
        [Tooltip("设置的变量名")]
        public string m_SetCaster = "v_caster";
        public string m_SetParam = "v_damage";

        public override void OnEntry(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnEntry(a, rtd);

            a.funOnDie += OnDeath;
        }

        public override void OnLeave(Actor a, BufferBase.BuffRTData rtd)
        {
            base.OnLeave(a, rtd);

            a.funOnDie -= OnDeath;
        }

        private void OnDeath(Actor me)
        {
            var newfsm = GameObject.Instantiate(blastFsm);
            var fsm = newfsm.GetComponent<PlayMakerFSM>();
            if (fsm)
            {
                BaseFun.SetLocalGameObject(fsm, m_SetCaster, me.gameObject, false);
                // damageFactor is a percentage of max HP: maxHP 200 with the default 50 sends 100
                // to the FSM.
                float damagevalue = me.maxHP * damageFactor / 100;
                BaseFun.SetLocalFloat(fsm, m_SetParam, damagevalue, false);
            }
        }
    }
}
