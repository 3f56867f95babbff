/*
 * Writes one float into a given FSM's local variables; the variable is named by m_VarName, which
 * defaults to the alert radius.
 */
using UnityEngine;

namespace ActionSP
{
    public class SP_SetAIParam : MonoBehaviour
    {
        [Tooltip("AI变量名(FsmLocVar.AI_*)")]
        public string m_VarName = FsmLocVar.AI_AlertRadius;
        [Tooltip("变量值")]
        public float m_Value;

        public void RefrashFsmParam(PlayMakerFSM fsm)
        {
            BaseFun.SetLocalFloat(fsm, m_VarName, m_Value);
        }
    }
}
