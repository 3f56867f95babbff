/*
 * PlayMaker action that plays a sound on the target and finishes in the same frame. With a clip
 * assigned, it plays that clip one-shot, through the Actor's ads source if the object has an Actor
 * and otherwise through the object's own AudioSource.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("播放GO身上带的音源.")]
    public class RPG_AudioPlay : FsmStateAction
    {
        [Tooltip("控制的对象")]
        [RequiredField]
        public FsmOwnerDefault gameObject;
        [Title("Audio Clip")]
        [ObjectType(typeof(AudioClip))]
        public FsmObject clip;
        public enum vType
        {
            普攻 = 0,
            无 = 1,
        }
        [Tooltip("指定播放的动作")]
        public vType m_vType = vType.无;

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            if (go)
            {
                // Unity's implicit bool on Object treats an unassigned or destroyed clip as false.
                if (clip.Value)
                {
                    Actor act = go.GetComponent<Actor>();
                    if (act)
                    {
                        act.ads.PlayOneShot(clip.Value as AudioClip);
                    }
                    else
                    {
                        AudioSource audio = go.GetComponent<AudioSource>();
                        if (audio)
                        {
                            audio.PlayOneShot(clip.Value as AudioClip);
                        }
                    }
                }
                else
                {
                    // Without a clip, the object's AudioSource plays whatever clip it already
                    // holds, using Play rather than one-shot playback.
                    AudioSource audio = go.GetComponent<AudioSource>();
                    if (audio)
                    {
                        audio.Play();
                    }
                }
            }
            Finish();
        }
    }
}
