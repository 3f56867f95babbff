/*
 * Destroys the weak effect object that a Friend stores in its aiFsm variable named by varName,
 * which is v_fxWeak by default.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("移除虚弱特效.")]
    public class RPG_RemoveFXWeak : FsmStateAction
    {
        [RequiredField]
        [Tooltip("虚弱的对象")]
        public FsmGameObject m_Target;

        public FsmString varName = "v_fxWeak";

        public override void OnEnter()
        {
            // Targets without a Friend component are skipped.
            Friend fri = m_Target.Value.GetComponent<Friend>();
            if(fri)
            {
                // The lookup is by name. A missing variable, or one that is not a game-object
                // variable, leaves everything untouched.
                var item = fri.aiFsm.FsmVariables.GetVariable(varName.Value);
                if(item!=null)
                {
                    FsmGameObject obj = item as FsmGameObject;
                    if (obj != null)
                    {
                        Object.Destroy(obj.Value);
                    }
                }
            }
            Finish();
        }
    }
}
