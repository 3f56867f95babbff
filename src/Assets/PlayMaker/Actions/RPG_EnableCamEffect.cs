/*
 * Turns on one screen effect chosen by camEffect. The grayscale, sepia and SP_ZhenTong effects are
 * added as new components to the UI camera using e_Shader. Motion blur, depth of field and ambient
 * occlusion enable components that must already be on Camera.main. The speed-line case
 * instantiates a prefab under UIRoot instead.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("开启镜头效果.")]
    public class RPG_EnableCamEffect : FsmStateAction
    {
        [Tooltip("效果")]
        public CEType camEffect;

        public Shader e_Shader;

        public override void OnEnter()
        {
            switch (camEffect)
            {
                case CEType.黑白:
                    // Every entry adds a new component, with e_Shader supplying the shader.
                    UnityStandardAssets.ImageEffects.Grayscale ge = ResMgr.UICam.gameObject.AddComponent<UnityStandardAssets.ImageEffects.Grayscale>();
                    ge.shader = e_Shader;
                    ge.enabled = true;
                    break;
                case CEType.回忆:
                    UnityStandardAssets.ImageEffects.SepiaTone se = ResMgr.UICam.gameObject.AddComponent<UnityStandardAssets.ImageEffects.SepiaTone>();
                    se.shader = e_Shader;
                    se.enabled = true;
                    break;
                case CEType.运动模糊:
                    // GetComponent is used here, so the effect must already be attached to the
                    // main camera.
                    UnityStandardAssets.ImageEffects.MotionBlur mb = Camera.main.GetComponent<UnityStandardAssets.ImageEffects.MotionBlur>();
                    mb.enabled = true;
                    break;
                case CEType.真瞳:
                    ActionSP.SP_ZhenTong st = ResMgr.UICam.gameObject.AddComponent<ActionSP.SP_ZhenTong>();
                    // SP_ZhenTong receives the shader through FadeIn rather than having it
                    // assigned directly.
                    st.FadeIn(e_Shader);
                    break;
                case CEType.景深:
                    UnityStandardAssets.ImageEffects.DepthOfFieldDeprecated dod = Camera.main.GetComponent<UnityStandardAssets.ImageEffects.DepthOfFieldDeprecated>();
                    dod.enabled = true;
                    break;
                case CEType.AO:
                    UnityStandardAssets.ImageEffects.ScreenSpaceAmbientOcclusion sao = Camera.main.GetComponent<UnityStandardAssets.ImageEffects.ScreenSpaceAmbientOcclusion>();
                    sao.enabled = true;
                    break;
                case CEType.速度线:
                    GameObject sp = GameObject.Instantiate(ResMgr.solidData.speedline, ResMgr.UIRoot, false);
                    // The instance is given a fixed name so that other code can find it by name.
                    sp.name = "OTE_SpeedLine";
                    break;
            }
            Finish();
        }
    }
}
