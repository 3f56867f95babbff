/*
 * Calls OnRelive, passing showEffect, on the Actor of each listed target. Targets without an Actor
 * are skipped, and the action finishes after the loop.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("复活指定对象.")]
    public class RPG_ReliveObject : FsmStateAction
    {
        [Tooltip("复活的对象")]
        public FsmGameObject[] m_Target;

        [Tooltip("是否显示复活特效")]
        public FsmBool showEffect;

        public override void OnEnter()
        {
            foreach (FsmGameObject go in m_Target)
            {
                Actor actor = go.Value.GetComponent<Actor>();
                if(actor)
                    actor.OnRelive(showEffect.Value);
            }
            Finish();
        }
    }
}
