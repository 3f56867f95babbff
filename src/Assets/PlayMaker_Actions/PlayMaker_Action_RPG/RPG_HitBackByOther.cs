/*
 * Applies a knockback to the owner's Actor, with otherObject's transform as the source, then
 * finishes. The type, distance, acceleration and lock-position override all go straight to
 * SetHitBack, and an owner without an Actor is skipped.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("2RPG_AI")]
    [Tooltip("被其他对象击退.")]
    public class RPG_HitBackByOther : FsmStateAction
    {
        [RequiredField]
        [Tooltip("受击对象")]
        public FsmOwnerDefault gameObject;
        [RequiredField]
        [Tooltip("受击对象")]
        public FsmGameObject otherObject;
        [Tooltip("击退距离")]
        public FsmBool ignoreLockPos = new FsmBool() { UseVariable = true };
        public HitBackType m_HBType;
        public FsmFloat m_HitBack = new FsmFloat() { UseVariable = true };
        /// <summary>
        /// Defaults to 9.8 when not set in the editor, and like m_HitBack it is handed unchanged to
        /// SetHitBack.
        /// </summary>
        public FsmFloat m_HitBackAcc = 9.8f;

        public override void OnEnter()
        {
            GameObject targetGo = Fsm.GetOwnerDefaultTarget(gameObject);
            if (targetGo)
            {
                Actor script = targetGo.GetComponent<Actor>();
                if (script)
                {
                    script.SetHitBack(m_HBType, m_HitBack.Value, m_HitBackAcc.Value, otherObject.Value.transform, ignoreLockPos.Value);
                }
            }
            Finish();
        }
    }
}
