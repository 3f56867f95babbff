/*
 * Plays an audio clip once at the owner target's position through the sound manager's seMixer. The
 * action finishes straight away and does not wait for playback to end.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("")]
    public class RPG_PlayAudioClip : FsmStateAction
    {
        public FsmOwnerDefault gameObject;

        [RequiredField]
        [TitleAttribute("Audio Clip")]
        [ObjectType(typeof(AudioClip))]
        public FsmObject clip;

        [HasFloatSlider(0, 1)]
        public FsmFloat volume = 1f;

        public FsmBool m_3DEffect = false;

        public override void OnEnter()
        {
            DoPlaySound();
            Finish();
        }

        private void DoPlaySound()
        {
            var audio = clip.Value as AudioClip;
            // A missing clip, or an object that is not an AudioClip, only logs a warning. No sound
            // plays, but OnEnter still finishes.
            if (audio == null)
            {
                LogWarning("Missing Audio Clip!");
                return;
            }

            var go = this.Fsm.GetOwnerDefaultTarget(this.gameObject);

            if (go)
            {
                // The m_3DEffect flag is turned into 1 or 0 for the last argument. A null owner
                // target plays nothing.
                BaseFun.PlayClipAtPoint(audio, go.transform.position, ResMgr.soundMgr.seMixer, volume.Value, m_3DEffect.Value? 1 : 0);
            }
        }
    }
}
