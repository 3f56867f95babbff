/*
 * Carries one NPC's talk settings: distance, text, portrait, and whether it turns to the player.
 * RefrashFsmParam copies them into matching local variables of the given FSM.
 */
using UnityEngine;

namespace ActionSP
{
    public class SP_TalkParam : MonoBehaviour
    {
        [Tooltip("对话距离")]
        public float m_TalkDis = 3f;
        [Tooltip("对话内容")]
        public string m_TalkWord;
        [Tooltip("头像")]
        public Sprite m_TalkFace;
        [Tooltip("对话时转向玩家")]
        public bool m_TalkRotate = true;

        public void RefrashFsmParam(PlayMakerFSM fsm)
        {
            BaseFun.SetLocalFloat(fsm, FsmLocVar.AI_TalkDis, m_TalkDis, true);
            BaseFun.SetLocalStr(fsm, FsmLocVar.AI_TalkWord, m_TalkWord, true);
            BaseFun.SetLocalObject(fsm, FsmLocVar.AI_TalkFace, m_TalkFace, true);
            BaseFun.SetLocalBool(fsm, FsmLocVar.AI_TalkRotate, m_TalkRotate, true);
        }
    }
}
