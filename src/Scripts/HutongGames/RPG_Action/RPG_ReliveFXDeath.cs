/*
 * Plays the actor's death effect in reverse as a revive animation, waits for one full play, and
 * can then destroy the effect object. Actors without an Actor component or fxDeath finish at once.
 */
using UnityEngine;
using System.Collections;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("逆向死亡特效.")]
    public class RPG_ReliveFXDeath : FsmStateAction
    {
        [RequiredField]
        [Tooltip("复活的对象")]
        public FsmGameObject m_Target;

        public FsmString aniState = "Relive";
        public FsmBool DestroyFXObj = new FsmBool(){UseVariable=true};

        public override void OnEnter()
        {
            Actor actor = m_Target.Value.GetComponent<Actor>();
            if (actor && actor.fxDeath)
            {
                StartCoroutine(WaitFinish(actor.fxDeath));
            }
            else
                Finish();
        }

        IEnumerator WaitFinish(GameObject go)
        {
            Animator ani = go.GetComponentInChildren<Animator>();            
            if (ani)
            {
                // Starts aniState from its beginning.
                ani.Play(aniState.Value, -1, 0f);
                // The short wait gives the Animator time to enter the new state before its
                // normalizedTime is read.
                yield return new WaitForSeconds(0.05f);
                // A normalizedTime of 1 on layer 0 means one full play has finished.
                yield return new WaitUntil(() => ani.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1);
            }            
            
            // The effect object is destroyed only when DestroyFXObj is bound and true.
            if(!DestroyFXObj.IsNone && DestroyFXObj.Value)
                GameObject.Destroy(go);
            Finish();
        }
    }
}
