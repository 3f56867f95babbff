/*
 * Stops the background music either at once or after a fade-out coroutine registered as "BGMFade",
 * and clears ResMgr.bgmID only once the music has actually stopped.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("停止音乐.")]
    public class RPG_BGMStop : FsmStateAction
    {
        [Tooltip("淡出时间")]
        public FsmFloat fadeOut = 0f;

        public override void OnEnter()
        {
            AudioSource audio = ResMgr.soundMgr.bgm;
            if (audio != null)
            {
                if (fadeOut.Value > 0)
                {
                    Singleton<CoroutineMgr>.Get.FunStart(ResMgr.UIRoot.gameObject, "BGMFade", BGMFadeOut(audio));
                }
                else
                {
                    // The immediate path cancels any running fade so it cannot restart or change
                    // the stopped source.
                    Singleton<CoroutineMgr>.Get.FunStop(ResMgr.UIRoot.gameObject, "BGMFade");
                    audio.Stop();
                    ResMgr.bgmID = BGMData.ID.无;
                }
            }
            Finish();
        }


        System.Collections.IEnumerator BGMFadeOut(AudioSource audio)
        {
            float counter = 0f;
            float vol = audio.volume;
            // Lerp factor counter*2/fadeOut: a fadeOut of 1 second silences the track after 0.5
            // seconds.
            while (audio.volume > 0)
            {
                counter += Time.deltaTime;
                audio.volume = Mathf.Lerp(vol, 0, counter * 2 / fadeOut.Value);
                yield return null;
            }
            audio.Stop();
            ResMgr.bgmID = BGMData.ID.无;
        }
    }
}
