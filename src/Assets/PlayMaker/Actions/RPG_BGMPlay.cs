/*
 * Starts background music on the shared bgm AudioSource, either immediately or with a cross-fade.
 * The clip comes from the BGM table when id is set, otherwise from audioClip, and ResMgr.bgmID
 * records which case applied. Any earlier fade is stopped by its name "BGMFade" before a new one
 * is started, so only one fade drives the volume at a time. The fade coroutine runs on UIRoot
 * through CoroutineMgr, so it keeps running after the action calls Finish.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [ActionTarget(typeof(AudioClip), "oneShotClip", false)]
    [Tooltip("播放背景音乐.")]
    public class RPG_BGMPlay : FsmStateAction
    {
        [ObjectType(typeof(AudioClip))]
        [Tooltip("音乐片段")]
        public FsmObject audioClip;

        [Tooltip("音乐ID")]
        public BGMData.ID id = BGMData.ID.无;

        [Tooltip("Set the volume.")]
        [HasFloatSlider(0, 1)]
        public FsmFloat volume = 1f;

        [Tooltip("淡入时间")]
        public FsmFloat fadeIn = 0f;

        [Tooltip("是否循环.")]
        public FsmBool loop = true;

        public override void OnEnter()
        {
            AudioSource audio = ResMgr.soundMgr.bgm;
            if (audio != null)
            {
                AudioClip clip = null;
                // A table ID takes priority over the direct clip, and bgmID is cleared when the
                // direct clip is used.
                if (id != BGMData.ID.无)
                {
                    clip = ResMgr.bgmData.GetClip(id);
                    ResMgr.bgmID = id;
                }
                else
                {
                    clip = audioClip.Value as AudioClip;
                    ResMgr.bgmID = BGMData.ID.无;
                }
                // Cancelling here stops an earlier fade-in or fade-out from continuing to change
                // the volume of the new track.
                Singleton<CoroutineMgr>.Get.FunStop(ResMgr.UIRoot.gameObject, "BGMFade");
                if (fadeIn.Value > 0)
                {
                    Singleton<CoroutineMgr>.Get.FunStart(ResMgr.UIRoot.gameObject, "BGMFade", BGMFadeIn(audio, clip, fadeIn.Value));
                }
                else
                {
                    audio.loop = loop.Value;
                    audio.clip = clip;
                    audio.volume = volume.Value;
                    audio.Stop();
                    audio.Play();
                }
            }
            Finish();
        }


        /// <summary>
        /// Fades the current track down, swaps in the new clip, then fades up to the target volume,
        /// with each phase using half of fadeIn.
        /// </summary>
        System.Collections.IEnumerator BGMFadeIn(AudioSource audio, AudioClip clip, float fadeIn)
        {
            float counter = 0f;
            float vol = audio.volume;
            // If nothing is playing, the fade-down phase is skipped entirely.
            while (audio.isPlaying && audio.volume > 0)
            {
                counter += Time.deltaTime;
                // Because the factor is counter*2/fadeIn, a fadeIn of 2 seconds reaches silence
                // after 1 second.
                audio.volume = Mathf.Lerp(vol, 0, counter * 2 / fadeIn);
                yield return null;
            }
            audio.loop = loop.Value;
            audio.clip = clip;
            audio.volume = 0;
            audio.Stop();
            audio.Play();
            counter = 0;
            // The loop ends once the target volume is reached, and with a target of 0 it does not
            // run at all.
            while (audio.volume < volume.Value)
            {
                counter += Time.deltaTime;
                audio.volume = Mathf.Lerp(0, volume.Value, counter * 2 / fadeIn);
                yield return null;
            }
        }
    }
}
