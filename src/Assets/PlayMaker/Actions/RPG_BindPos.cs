/*
 * Provides four actions that attach one object to another. RPG_BindPos and RPG_BindPosToBP add an
 * SP_BindPos component that tracks a target transform, to the whole object or to a named bind
 * point, without reparenting. RPG_BindToBP makes the object a child of the bind point instead.
 * RPG_ResetLocal resets selected local transform parts.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("将一个对象的坐标绑定为另一个对象")]
    public class RPG_BindPos : FsmStateAction
    {
        [RequiredField]
        [Tooltip("执行者")]
        public FsmOwnerDefault gameObject;

        [RequiredField]
        [Tooltip("目标")]
        public FsmGameObject targetObject;
        [Tooltip("偏移量")]
        public FsmVector3 offset = new FsmVector3() { UseVariable = true };

        public override void OnEnter()
        {
            GameObject myGO = Fsm.GetOwnerDefaultTarget(gameObject);
            // Each entry into the state adds one more SP_BindPos component to the object.
            ActionSP.SP_BindPos bp = myGO.AddComponent<ActionSP.SP_BindPos>();
            bp.m_target = targetObject.Value.transform;
            bp.m_offset = offset.Value;
            Finish();
        }
    }

    [ActionCategory("0RPG_New")]
    [Tooltip("将一个对象绑定到绑点")]
    public class RPG_BindToBP : FsmStateAction
    {
        [RequiredField]
        [Tooltip("执行者")]
        public FsmOwnerDefault gameObject;

        [RequiredField]
        [Tooltip("目标")]
        public FsmGameObject targetObject;
        public BindPoint bp;

        public override void OnEnter()
        {
            GameObject self = Fsm.GetOwnerDefaultTarget(gameObject);
            // The bind point is looked up on the target's transform, and nothing changes unless
            // both the object and the bind point exist.
            Transform target = BaseFun.GetBP(targetObject.Value.transform, bp);
            if (self && target)
            {
                // After reparenting, the local transform is reset so the object sits exactly on
                // the bind point with its orientation and unit scale.
                self.transform.SetParent(target);
                self.transform.localPosition = Vector3.zero;
                self.transform.localRotation = Quaternion.identity;
                self.transform.localScale = Vector3.one;
            }
            Finish();
        }
    }

    [ActionCategory("0RPG_New")]
    [Tooltip("将一个对象的坐标绑定到绑点")]
    public class RPG_BindPosToBP : FsmStateAction
    {
        [RequiredField]
        [Tooltip("执行者")]
        public FsmOwnerDefault gameObject;

        [RequiredField]
        [Tooltip("目标")]
        public FsmGameObject targetObject;
        public BindPoint bp;

        public override void OnEnter()
        {
            GameObject self = Fsm.GetOwnerDefaultTarget(gameObject);
            Transform target = BaseFun.GetBP(targetObject.Value.transform, bp);
            if (self && target)
            {
                // Unlike RPG_BindToBP, the object stays in its current hierarchy, and m_offset is
                // left at the component's default.
                var bindpos = self.AddComponent<ActionSP.SP_BindPos>();
                bindpos.m_target = target;
            }
            Finish();
        }
    }

    [ActionCategory("0RPG_New")]
    [Tooltip("将一个对象的坐标绑定到绑点")]
    public class RPG_ResetLocal : FsmStateAction
    {
        [RequiredField]
        [Tooltip("执行者")]
        public FsmOwnerDefault gameObject;
        /// <summary>
        /// Each flag resets its own channel independently, and an unset flag leaves that channel
        /// unchanged.
        /// </summary>
        public FsmBool bSetPosition = new FsmBool() { UseVariable = true };
        public FsmBool bSetRotation = new FsmBool() { UseVariable = true };
        public FsmBool bSetScale = new FsmBool() { UseVariable = true };

        public override void OnEnter()
        {
            GameObject self = Fsm.GetOwnerDefaultTarget(gameObject);
            if (self)
            {
                Transform myTr = self.transform;
                if (bSetPosition.Value)
                {
                    myTr.localPosition = Vector3.zero;
                }
                if (bSetRotation.Value)
                {
                    myTr.localRotation = Quaternion.identity;
                }
                if (bSetScale.Value)
                {
                    myTr.localScale = Vector3.one;
                }
            }
            Finish();
        }
    }

}
