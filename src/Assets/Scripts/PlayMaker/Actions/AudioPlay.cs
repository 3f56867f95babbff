/*
 * Plays sound from the AudioSource on a target GameObject and sends an event when playback ends.
 * OnEnter finds the source and routes its output to the mixer group held in
 * ResMgr.soundMgr.seMixer. It then plays either the source's own clip or the given one-shot clip.
 * The source is cached in a field so that OnUpdate can poll it each frame: it sends finishedEvent
 * and finishes once playback stops, and while sound is still playing it keeps the source volume
 * matched to the volume variable. When no object or AudioSource is found, OnEnter finishes at
 * once.
 */
using System;

namespace HutongGames.PlayMaker.Actions {
	[Tooltip("Plays the Audio Clip set with Set Audio Clip or in the Audio Source inspector on a Game Object. Optionally plays a one shot Audio Clip.")]
	[ActionCategory(ActionCategory.Audio)]
	[ActionTarget(typeof(UnityEngine.AudioSource), "gameObject", false)]
	[ActionTarget(typeof(UnityEngine.AudioClip), "oneShotClip", false)]
	public class AudioPlay : FsmStateAction {
		[RequiredField]
		[CheckForComponent(typeof(UnityEngine.AudioSource))]
		[Tooltip("The GameObject with an AudioSource component.")]
		public FsmOwnerDefault gameObject;
		
		[HasFloatSlider(0f, 1f)]
		[Tooltip("Set the volume.")]
		public FsmFloat volume;
		
		[ObjectType(typeof(UnityEngine.AudioClip))]
		[Tooltip("Optionally play a 'one shot' AudioClip. NOTE: Volume cannot be adjusted while playing a 'one shot' AudioClip.")]
		public FsmObject oneShotClip;
		
		[Tooltip("Event to send when the AudioClip finishes playing.")]
		public FsmEvent finishedEvent;
		
		/// <summary>
		/// Set by OnEnter and read by OnUpdate; if it is still null at update time, the action
		/// finishes without sending finishedEvent.
		/// </summary>
		UnityEngine.AudioSource audio;

        public override void Reset() {
            gameObject = null;
            volume = 1f;
            oneShotClip = null;
            finishedEvent = null;
        }
		
		public override void OnEnter() {
            var go = Fsm.GetOwnerDefaultTarget(gameObject);
            if(go != null) {
			    audio = go.GetComponent<UnityEngine.AudioSource>();

			    if(audio != null) {
                    audio.outputAudioMixerGroup = ResMgr.soundMgr.seMixer;

                    var clip = oneShotClip.Value as UnityEngine.AudioClip;
                    if(clip == null) {
                        // This path plays the clip already assigned to the source, and the volume
                        // is written onto the source itself.
                        audio.Play();
                        if(!volume.IsNone) {
                            audio.volume = volume.Value;
                        }
                    }else{
                        if(!volume.IsNone) {
                            // Here the volume only scales this one-shot clip and leaves
                            // audio.volume as it was.
                            audio.PlayOneShot(clip, volume.Value);
                        }else {
                            audio.PlayOneShot(clip);
                        }
                    }
                    // Returning without Finish keeps the action running, so OnUpdate can detect
                    // the end of playback.
                    return;
			    }
			}

            Finish();
		}

		public override void OnUpdate() {
			if(audio == null) {
                Finish();
                return;
            }

			// isPlaying is also false when playback never started, for example when the source has
			// no clip, so the event fires on the first update.
			if(!audio.isPlaying) {
				Fsm.Event(finishedEvent);
                Finish();
			}else if (!volume.IsNone && volume.Value != audio.volume) {
				audio.volume = volume.Value;
			}
		}
	}
}
