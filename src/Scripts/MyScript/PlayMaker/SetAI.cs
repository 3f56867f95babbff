/*
 * Two PlayMaker actions that turn the navigation agent of the Actor on the given object on or off
 * when the state is entered. They differ only in the value written.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("2RPG_AI")]
    [Tooltip("寻路代理使能.")]
    public class RPG_AgentEnable : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(Actor))]
        [Tooltip("执行者")]
        public FsmGameObject gameObject;

        public override void OnEnter()
        {
            Actor act = gameObject.Value.GetComponent<Actor>();
            // Actors without an agent pass through unchanged and the action still finishes.
            if (act.agent)
            {
                act.agent.enabled = true;
            }
            Finish();
        }
    }

    [ActionCategory("2RPG_AI")]
    [Tooltip("寻路代理禁用.")]
    public class RPG_AgentDisable : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(Actor))]
        [Tooltip("执行者")]
        public FsmGameObject gameObject;

        public override void OnEnter()
        {
            Actor act = gameObject.Value.GetComponent<Actor>();
            if (act.agent)
            {
                act.agent.enabled = false;
            }
            Finish();
        }
    }
}
