/*
 * Temporarily swaps every Renderer under the target objects to a copy of the given material,
 * animates one shader property on those copies over duration seconds, then puts the original
 * materials back. OnEnter records each renderer's old material in _oldDict and the copies in
 * _alphaMats. OnUpdate drives the property from _timer and, once it reaches duration, restores the
 * old materials, destroys the copies, sends finishEvent and finishes. The property is animated as
 * a float when fromColor is unset and as a colour otherwise.
 */
using ActionSP;
using HutongGames.PlayMaker;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("替代材质.")]
    public class RPG_MatReplace : FsmStateAction
    {
        [Tooltip("执行者.")]
        [RequiredField]
        public FsmGameObject[] targets;

        [Tooltip("替换的材质.")]
        [RequiredField]
        public Material mat;

        [Tooltip("持续时间.")]
        public FsmFloat duration = 1;

        [Tooltip("变量名字.")]
        public FsmString varFloatName = "_Alpha";

        [Tooltip("起始颜色.")]
        public FsmColor fromColor;

        [Tooltip("目标颜色.")]
        public FsmColor toColor;

        [Tooltip("混合方式.")]
        public FadeDir fade;

        [Tooltip("完成事件.")]
        public FsmEvent finishEvent;

        private Dictionary<Renderer, Material> _oldDict;
        private List<Material> _alphaMats;
        private float _timer;

        public enum FadeDir
        {
            淡入,
            淡出
        }

        public RPG_MatReplace()
        {
            this.fromColor = new FsmColor { UseVariable = true };
            this.toColor = new FsmColor { UseVariable = true };

            _oldDict = new Dictionary<Renderer, Material>();
            _alphaMats = new List<Material>();
        }

        public override void OnEnter()
        {
            // The collections and timer live on the action between entries, so they are reset
            // before the new set is built.
            _oldDict.Clear();
            _alphaMats.Clear();
            this._timer = 0;

            if (targets.Length > 0)
            {
                for (int i = 0; i < targets.Length; i++)
                {
                    if (null == targets[i].Value) continue;

                    Renderer[] renderers = targets[i].Value.GetComponentsInChildren<Renderer>();
                    foreach (Renderer r in renderers)
                    {
                        //保存原材质列表
                        _oldDict.Add(r, r.material);

                        //初始化新材质
                        Material newMat = new Material(this.mat);
                        // Each copy keeps the main texture of the renderer it replaces.
                        newMat.mainTexture = r.material.mainTexture;
                        if (fromColor.IsNone)
                        {
                            // The starting value matches the start of the fade: 0 for 淡入 and 1 for
                            // 淡出, or fromColor and toColor respectively.
                            newMat.SetFloat(varFloatName.Value, this.fade == FadeDir.淡入 ? 0 : 1);
                        }
                        else
                        {
                            newMat.SetColor(varFloatName.Value, this.fade == FadeDir.淡入 ? fromColor.Value : toColor.Value);
                        }
                        r.material = newMat;   //用新材质替换旧材质
                        _alphaMats.Add(newMat);
                    }
                }
            }
            else
            {
                // An empty target array sends finishEvent and finishes at once without touching
                // any material.
                this.Fsm.Event(finishEvent);
                base.Finish();
            }
        }

        public override void OnUpdate()
        {
            this._timer += Time.deltaTime;

            // fade is elapsed time over duration. With duration 2, after 0.5 s it is 0.25 for 淡入
            // and, after inversion, 0.75 for 淡出. On the last frame it can pass the 0 to 1 range
            // just before the originals are restored.
            float fade = this._timer/this.duration.Value;
            if(this.fade != FadeDir.淡入)
            {
                fade = 1 - fade;
            }
            for (int i = 0; i < _alphaMats.Count; i++)
            {
                if (fromColor.IsNone)
                {
                    _alphaMats[i].SetFloat(varFloatName.Value, fade);
                }
                else
                {
                    // Colours run from fromColor at fade 0 to toColor at fade 1, so 淡出 moves from
                    // toColor back to fromColor.
                    _alphaMats[i].SetColor(varFloatName.Value, (toColor.Value - fromColor.Value) * fade + fromColor.Value);
                }
            }

            if (this._timer >= this.duration.Value)
            {
                //退出时，恢复旧材质表，让使用新材质的renderer恢复
                foreach (KeyValuePair<Renderer, Material> d in _oldDict)
                {
                    // Renderers destroyed during the fade are skipped when restoring.
                    if (d.Key)
                    {
                        d.Key.material = d.Value;
                    }
                }
                foreach (Material m in _alphaMats)
                {
                    Object.Destroy(m);
                }
                this.Fsm.Event(this.finishEvent);
                base.Finish();
            }
        }
    }
}
