/*
 * PlayMaker action that points every listed Monster at the target object after a short delay.
 * OnEnter does not finish the state itself. A coroutine run on CoroutineMgr.Get sets each
 * Monster's AI target and then calls Finish.
 */
using UnityEngine;
using System.Collections;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("2RPG_AI")]
    [Tooltip("攻击指定目标.")]
    public class RPG_AIAttack : FsmStateAction
    {
        [RequiredField]
        [Tooltip("执行者")]
        public FsmGameObject[] gameObject;
        [RequiredField]
        [Tooltip("目标")]
        public FsmGameObject targetObject;

        public override void OnEnter()
        {
            CoroutineMgr.Get.StartCoroutine(Wait());
        }

        IEnumerator Wait()
        {
            // Yielding an int makes Unity wait a single frame, not three.
            yield return 3;
            for (int i = 0; i < gameObject.Length; ++i)
            {
                GameObject go = gameObject[i].Value;
                Monster mon = go.GetComponent<Monster>();
                if (mon)
                {
                    mon.SetAITarget(targetObject.Value);
                }
            }
            Finish();
        }
    }
}
