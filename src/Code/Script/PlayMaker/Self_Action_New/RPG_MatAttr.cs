/*
 * Writes a shader property on the owner Renderer's material from an FsmVar, once on entry and, by
 * default, again every frame. Only Color values are applied; any other variable type is read but
 * has no effect. The action finishes once the cached renderer is gone.
 */
using ActionSP;
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("设置材质的属性.")]
    public class RPG_MatAttr : FsmStateAction
    {
        [Tooltip("执行者.")]
        [RequiredField]
        [CheckForComponent(typeof(Renderer))]
        public FsmOwnerDefault gameObject;

        [Tooltip("执行者.")]
        [RequiredField]
        public FsmString varName;

        public FsmVar varValue;

        private Renderer _renderer;

        public FsmBool everyFrame = true;

        public RPG_MatAttr()
        {

        }

        public override void OnEnter()
        {
            var obj = Fsm.GetOwnerDefaultTarget(gameObject);
            if (obj)
            {
                // OnUpdate relies on this cached renderer and finishes the action once it is null
                // or destroyed.
                _renderer = obj.GetComponent<Renderer>();

                SetValue();
            }

            if (!everyFrame.Value)
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            if (!_renderer)
            {
                Finish();
                return;
            }

            SetValue();
        }

        private void SetValue()
        {
            varValue.UpdateValue();
            if(varValue.RealType == typeof(Color))
            {
                _renderer.material.SetColor(varName.Value, varValue.colorValue);
            }
        }
    }
}
