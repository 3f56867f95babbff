/*
 * Changes, in one frame, the character controller in an Actor's cc field and the enabled state of
 * its agent. Each setting is applied only when its variable is not None, so settings left unset
 * keep their current values. Radius, height, center and walkerActive start as None, while active
 * starts as true.
 */
namespace HutongGames.PlayMaker.Actions {
    [ActionCategory("0RPG_New")]
    [Tooltip("激活或反激活Charactor Controller组件.")]
    public class RPG_ActiveCC : FsmStateAction {
        [RequiredField]
        [CheckForComponent(typeof(Actor))]
        [Tooltip("执行者.")]
        public FsmOwnerDefault gameObject;

        [Tooltip("是否激活")]
        public FsmBool active = true;

        [Tooltip("是否修改属性")]
        public FsmFloat radius = new FsmFloat() { UseVariable = true };
        public FsmFloat height = new FsmFloat() { UseVariable = true };
        public FsmVector3 center = new FsmVector3() { UseVariable = true };

        [ActionSection("walker")]
        public FsmBool walkerActive = new FsmBool() { UseVariable = true };

        public override void OnEnter() {
            var go = Fsm.GetOwnerDefaultTarget(gameObject);
            // Unity's object test also treats a destroyed object as absent; in that case nothing
            // changes and the action just finishes.
            if(go) {
                var role = go.GetComponent<Actor>();

                // Because active defaults to true, the controller is enabled unless this field is
                // changed or cleared.
                if(!active.IsNone) {
                    role.cc.enabled = active.Value;
                }

                if(!radius.IsNone) {
                    role.cc.radius = radius.Value;
                }

                if(!height.IsNone) {
                    role.cc.height = height.Value;
                }

                if(!center.IsNone) {
                    role.cc.center = center.Value;
                }

                if(!walkerActive.IsNone) {
                    role.agent.enabled = walkerActive.Value;
                }
            }

            Finish();
        }
    }
}
