/*
 * Sets damageFactor on the owner's BodyPart component, and does nothing if the object or component
 * is missing.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("修改身体部件系数.")]
    public class RPG_BodyPartParam : FsmStateAction
    {
        [RequiredField]
        [Tooltip("控制的对象")]
        public FsmOwnerDefault gameObject;
        [Tooltip("伤害系数")]
        public FsmFloat damageFactor = 1f;

        public override void OnEnter()
        {
            GameObject self = Fsm.GetOwnerDefaultTarget(gameObject);
            if (self)
            {
                BodyPart bp = self.GetComponent<BodyPart>();
                if (bp)
                {
                    bp.damageFactor = damageFactor.Value;
                }
            }
            Finish();
        }
    }
}
