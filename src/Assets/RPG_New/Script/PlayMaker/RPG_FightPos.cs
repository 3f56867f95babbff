/*
 * Puts the target's Role into a fighting stance for the given time, then finishes the action in
 * the same frame.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// 战斗姿态
    /// </summary>
    [ActionCategory("0RPG_New")]
    [Tooltip("战斗姿态.")]
    public class RPG_FightPos : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(Role))]
        [Tooltip("对象.")]
        public FsmOwnerDefault gameObject;
        /// <summary>
        /// Defaults to 100000 and is passed unchanged to Role.Fighting, so an unset value keeps
        /// that large figure.
        /// </summary>
        [Tooltip("时间.")]
        public FsmFloat duration = 100000f;

        public RPG_FightPos()
        {
        }
        public override void OnEnter()
        {
            GameObject tGO = Fsm.GetOwnerDefaultTarget(gameObject);
            if (tGO)
            {
                Role role = tGO.GetComponent<Role>();
                if (role)
                {
                    role.Fighting(duration.Value);
                }
            }
            // Finish runs whether or not a Role was found, so a missing target never stalls the
            // state.
            Finish();
        }
    }
}
