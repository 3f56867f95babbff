/*
 * Plays an AudioClip once through BaseFun.PlayClipAtPoint on the ResMgr.soundMgr.seMixer group and
 * finishes in the same frame without waiting for the sound. A set position takes priority over the
 * target object's transform position. A missing clip logs a warning and plays nothing.
 */
using System;
using HutongGames;
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
    [Tooltip("Plays an Audio Clip at a position defined by a Game Object or Vector3. If a position is defined, it takes priority over the game object. This action doesn't require an Audio Source component, but offers less control than Audio actions.")]
    [ActionCategory(ActionCategory.Audio)]
    public class PlaySound : FsmStateAction {
        public FsmOwnerDefault gameObject;

        public FsmVector3 position;

        [RequiredField]
        [Title("Audio Clip")]
        [ObjectType(typeof(AudioClip))]
        public FsmObject clip;

        [HasFloatSlider(0, 1)]
        public FsmFloat volume = 1;

        public override void Reset() {
            gameObject = null;
            // UseVariable with no variable chosen leaves position as None, so by default the
            // object's position is used.
            position = new FsmVector3 { UseVariable = true };
            clip = null;
            volume = 1;
        }

        public override void OnEnter() {
            DoPlaySound();

            // Finishing right away means the state does not wait for the clip to end.
            Finish();
        }

        void DoPlaySound() {
            var c = clip.Value as AudioClip;
            if(c == null) {
                LogWarning("Missing Audio Clip!");
                return;
            }

            if(!position.IsNone) {
                BaseFun.PlayClipAtPoint(c, position.Value, ResMgr.soundMgr.seMixer, volume.Value, 1f);
            }else {
                var go = Fsm.GetOwnerDefaultTarget(gameObject);
                // With no position and no target object, the method returns silently without the
                // warning given for a missing clip.
                if(go == null) {
                    return;
                }

                BaseFun.PlayClipAtPoint(c, go.transform.position, ResMgr.soundMgr.seMixer, volume.Value, 1f);
            }
        }
    }
}
