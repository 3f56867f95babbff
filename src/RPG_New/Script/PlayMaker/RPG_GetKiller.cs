/*
 * Copies the Actor's recorded killer into the killer variable as a GameObject, or null when none
 * is set.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// 获取击杀者.
    /// </summary>
    [ActionCategory("0RPG_New")]
    [Tooltip("获取击杀者.")]
    public class RPG_GetKiller : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(Actor))]
        [Tooltip("执行者.")]
        public FsmOwnerDefault gameObject;

        [RequiredField]
        [Tooltip("对齐到的目标.")]
        public FsmGameObject killer;

        public RPG_GetKiller()
        {
            killer = new FsmGameObject { UseVariable = true };
        }
        public override void OnEnter()
        {
            GameObject tGO = Fsm.GetOwnerDefaultTarget(gameObject);
            // A missing target finishes early and leaves killer unchanged.
            if (!tGO)
            {
                Finish();
                return;
            }

            Actor actor = tGO.GetComponent<Actor>();
            // Unity's truth test on actor.killer turns an absent or destroyed killer into null.
            killer.Value = actor.killer ? actor.killer.gameObject : null;

            Finish();
        }
    }
}
