/*
 * Enables or disables the Collider held in an Object variable, then finishes in the same frame.
 */
using System;

namespace HutongGames.PlayMaker.Actions {
    [ActionCategory("0RPG_New")]
    [Tooltip("激活或反激活组件.")]
    public class RPG_ActiveCollider : FsmStateAction {
        [UIHint(UIHint.Variable)]
        [RequiredField]
        [Tooltip("Store the component in an Object variable.\nNOTE: Set theObject variable's Object Type to get a component of that type. E.g., set Object Type to UnityEngine.AudioListener to get the AudioListener component on the camera.")]
        public FsmObject storeComponent;

        [Tooltip("是否激活")]
        public FsmBool active = true;

        public override void OnEnter() {
            var component = storeComponent.Value as UnityEngine.Collider;
            // With the default active of true, this enables the collider unless the field is set
            // otherwise.
            component.enabled = active.Value;
			Finish();
        }
    }
}
