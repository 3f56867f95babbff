/*
 * Plays an Actor's spawn sequence. It clones the actor's bornFSM at the actor's position and
 * rotation, and plays the born animation when the override data allows it. It then binds the birth
 * sound-effect data to the actor.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// 播放出生动画和特效声音
    /// </summary>
    [ActionCategory("0RPG_New")]
    [Tooltip("出生.")]
    public class RPG_OnBorn : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(Actor))]
        [Tooltip("对象.")]
        public FsmOwnerDefault gameObject;

        public RPG_OnBorn()
        {
        }
        public override void OnEnter()
        {
            GameObject tGO = Fsm.GetOwnerDefaultTarget(gameObject);
            if (tGO)
            {
                Actor actor = tGO.GetComponent<Actor>();
                if (actor)
                {
                    if (actor.data.bornFSM)
                    {
                        PlayMakerFSM bIns = Object.Instantiate(actor.data.bornFSM,actor.myTr.position,actor.myTr.rotation);
                        // The clone's v_caster local variable is pointed at the actor, so the
                        // spawned FSM can refer back to it.
                        BaseFun.SetLocalGameObject(bIns,"v_caster",actor.gameObject);
                    }

                    if(actor.m_OverData.BornAction())
                        actor.ani.Play("born");

                    // Bind runs whether or not the FSM or the animation ran.
                    actor.data.m_BornSE.Bind(actor);
                }
            }
            Finish();
        }
    }
}
