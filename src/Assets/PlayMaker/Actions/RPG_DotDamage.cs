/*
 * Deals repeated damage from a caster to a target every dot seconds while the state is active.
 * OnEnter caches both Actor components and the target's resistance to ddType. OnUpdate accumulates
 * time, applies damage through OnTrapDamage and optionally binds a hurt effect. It finishes once
 * either actor is gone.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("1RPG_Action")]
    [Tooltip("持续伤害。")]
    public class RPG_DotDamage : FsmStateAction
    {
        public enum eState
        {
            Empty = -1,
            Hit = 50,
            HitDown = 85,
            HitFly = 90
        }

        public eState ddState = eState.Hit;
        [UIHint(UIHint.Variable)]
        public FsmOwnerDefault caster;
        public FsmGameObject target;
        [Tooltip("伤害间隔")]
        public FsmFloat dot = 0.618f;
        [Tooltip("伤害系数")]
        public FsmFloat damageFactor = 1;

        [ActionSection("伤害")]
        public DDType ddType;
        [Tooltip("受击特效")]
        public BPNode fxHurt;

        [Space(6)]
        public FFType ffType;
        
        private Actor _caster;
        private Actor _wounded;
        private float _counter;
        private float _kdfactor;

        public override void OnEnter()
        {
            // Starting at dot makes the first hit land on the first update.
            _counter = dot.Value;
            GameObject go = Fsm.GetOwnerDefaultTarget(caster);
            if (go)
            {
                _caster = go.GetComponentInParent<Actor>();
                _wounded = target.Value.GetComponent<Actor>();
                // Example: a resistance rate of 0.25 leaves a factor of 0.75.
                _kdfactor = 1 - _wounded.m_KDamage.ResistRate(ddType);
            }
        }
        
        public override void OnUpdate()
        {
            if (_caster && _wounded)
            {
                _counter += Time.deltaTime;
                if (_counter >= dot.Value)
                {
                    // Reset to 0 rather than reduced by dot, so leftover frame time is dropped.
                    _counter = 0;
                    // The result is at least 1 before truncation to int: base 40, factor 1 and
                    // resist factor 0.75 give 30.
                    float damage = Mathf.Max(1, _caster.BaseDamage(_caster.str, _wounded.def) * damageFactor.Value * _kdfactor);
                    _wounded.OnTrapDamage(new TrapDamageParam(ddType, (AState)ddState, Vector3.zero, (int)damage, ffType));
                    if (fxHurt.effPrefab)
                        fxHurt.Bind(_wounded, 1.2f);
                }
            }
            else
            {
                Finish();
            }
        }
    }
}
