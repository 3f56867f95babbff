/*
 * Removes a buff from the owner target's Actor, matching either m_AttachedBuff's shared ID or its
 * own ID.
 */
using UnityEngine;
using Buffs;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("移除BUFF.")]
    public class RPG_RemoveBuff : FsmStateAction
    {
        [RequiredField]
        [Tooltip("检测的对象")]
        public FsmOwnerDefault gameObject;

        [Tooltip("对比的物品")]
        public IBuffData m_AttachedBuff;

        [Tooltip("使用共享ID")]
        public FsmBool useSharedID = new FsmBool() { UseVariable=true };

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            if (go)
            {
                Actor actor = go.GetComponent<Actor>();
                if (actor)
                {
                    // With useSharedID, removal goes by m_AttachedBuff's m_SharedID; otherwise it
                    // goes by its ID.
                    if(useSharedID.Value)
                        actor.m_Buffer.RemoveBufferBySharedID(m_AttachedBuff.m_SharedID);
                    else
                        actor.m_Buffer.RemoveBuffer(m_AttachedBuff.ID);
                }
                // Finish is reached only when the owner target exists.
                Finish();
            }
        }
    }
}
