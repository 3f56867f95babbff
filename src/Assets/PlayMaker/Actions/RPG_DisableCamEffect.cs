/*
 * Turns off one camera effect chosen by camEffect and finishes in the same frame. Effects are
 * removed in different ways. Grayscale and SepiaTone are destroyed on ResMgr.UICam. Components on
 * Camera.main are only disabled. SP_ZhenTong is asked to FadeOut. The speed-line object under
 * ResMgr.UIRoot is destroyed if a child by that name is found.
 */
using UnityEngine;
using ActionSP;
using UnityStandardAssets.ImageEffects;
namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("关闭镜头效果.")]
    public class RPG_DisableCamEffect : FsmStateAction
    {
        [Tooltip("效果")]
        public CEType camEffect;

        public RPG_DisableCamEffect()
        {
        }

        public override void OnEnter()
        {
            switch (camEffect)
            {
                case CEType.黑白:
                    Grayscale grayScale = ResMgr.UICam.GetComponent<Grayscale>();
                    GameObject.Destroy(grayScale);
                    break;
                case CEType.回忆:
                    SepiaTone sepiaTone = ResMgr.UICam.GetComponent<SepiaTone>();
                    GameObject.Destroy(sepiaTone);
                    break;
                case CEType.运动模糊:
                    // The component is disabled rather than destroyed, so it stays on the main
                    // camera and can be enabled again later.
                    MotionBlur motionBlur = Camera.main.GetComponent<MotionBlur>();
                    motionBlur.enabled = false;
                    break;
                case CEType.真瞳:
                    SP_ZhenTong zhenTong = ResMgr.UICam.GetComponent<SP_ZhenTong>();
                    zhenTong.FadeOut();
                    break;
                case CEType.景深:
                    DepthOfFieldDeprecated dof = Camera.main.GetComponent<DepthOfFieldDeprecated>();
                    dof.enabled = false;
                    break;
                case CEType.AO:
                    ScreenSpaceAmbientOcclusion ssao = Camera.main.GetComponent<ScreenSpaceAmbientOcclusion>();
                    ssao.enabled = false;
                    break;
                case CEType.速度线:
                    // The object is found by child name under UIRoot, and nothing is destroyed
                    // when no child has that name.
                    Transform t = ResMgr.UIRoot.Find("OTE_SpeedLine");
                    if (t)
                    {
                        GameObject.Destroy(t.gameObject);
                    }
                    break;
            }

            Finish();
        }
    }
}
