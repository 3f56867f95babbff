/*
 * Watches the owner's CharacterController every frame and sends trueEvent whenever its velocity
 * matches the chosen state: moving up, moving down, or nearly still. The controller is looked up
 * once on entering the state. The action never finishes by itself, so it keeps testing until an
 * event leaves the state.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("2RPG_AI")]
    [Tooltip("检测速度.")]
    public class RPG_CheckVelocity : FsmStateAction
    {
        /// <summary>
        /// rise and fall test only the sign of the vertical velocity. rest tests the length of the
        /// whole velocity vector against restRef.
        /// </summary>
        public enum Type
        {
            rest,
            rise,
            fall
        }

        [RequiredField]
        [CheckForComponent(typeof(CharacterController))]
        [Tooltip("追击者")]
        public FsmOwnerDefault gameObject;

        [Tooltip("检测类型")]
        public Type checkType;

        [Tooltip("静止参考")]
        public FsmFloat restRef;

        [Tooltip("成功事件")]
        public FsmEvent trueEvent;

        CharacterController _cc;

        public RPG_CheckVelocity()
        {

        }

        public override void OnEnter()
        {
            _cc = Fsm.GetOwnerDefaultTarget(gameObject).GetComponent<CharacterController>();
        }

        public override void OnUpdate()
        {
            // While the game is paused (timeScale 0), no check is made, so a frozen controller
            // cannot trigger a rest match.
            if (_cc && Time.timeScale > 0)
            {
                bool isOk = checkType == Type.rise && _cc.velocity.y > 0;
                isOk = isOk || checkType == Type.fall && _cc.velocity.y < 0;
                // Example: with restRef 0.1, a velocity of (0.05, 0, 0.05) has length about 0.071,
                // so rest matches.
                isOk = isOk || (checkType == Type.rest && _cc.velocity.magnitude < restRef.Value);

                // trueEvent is sent on every frame the condition holds, not only when it first
                // becomes true.
                if (isOk)
                {
                    Fsm.Event(trueEvent);
                }
            }
        }
    }
}
