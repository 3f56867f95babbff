/*
 * Adds an existing game object to the Team as either the Player or a Friend, after first storing
 * it in storeObject. A Friend whose data ID matches one that left the team is brought back through
 * Team instead of being set up again. A new Friend is initialized, added and optionally announced
 * with a centre tip. Objects with neither component only log an error.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [ActionTarget(typeof(GameObject), "gameObject", true)]
    [Tooltip("创建一个游戏对象, 通常使用预制.")]
    public class RPG_PlayerJoin : FsmStateAction
    {
        [RequiredField]
        [Tooltip("加入的玩家对象.")]
        public FsmGameObject gameObject;

        [RequiredField]
        public Role.CurAttr m_Attr;

        [UIHint(UIHint.Variable)]
        [Tooltip("Optionally store the created object.")]
        public FsmGameObject storeObject;

        public FsmBool bShowTip = true;

        public override void OnEnter()
        {
            var go = gameObject.Value;
            storeObject.Value = go;

            var pla = go.GetComponent<Player>();
            var fri = go.GetComponent<Friend>();
            if (pla)
            {
                // Custom attributes are passed only when m_Attr.maxHp is above zero; otherwise
                // null is passed. storeObject's variable name is passed along with them.
                pla.Init(storeObject.Name, m_Attr.maxHp>0? m_Attr : null);
                Team.Get.Add(pla);
            }
            else if (fri)
            {
                Friend leave = Team.Get.GetLeaveFriend(fri.data.ID);
                if (leave)
                {
                    // The returning friend is switched in when its show ID equals Team's current
                    // battle friend show ID, and is resumed otherwise. The Friend component on
                    // this object is not initialized in this branch.
                    if (Team.Get.m_BattleFriendShowID == leave.m_ShowID)
                        Team.Get.SwitchFriend(leave);
                    else
                        Team.Get.ResumeFriend(leave);
                }
                else
                {
                    fri.Init(storeObject.Name, m_Attr.maxHp > 0 ? m_Attr : null);
                    // The second argument is true only while m_BattleFriendShowID is 0.
                    Team.Get.Add(fri, Team.Get.m_BattleFriendShowID==0, false);
                    if (bShowTip.Value)
                        ResMgr.ShowCenterTip(string.Format("<color=red>{0}</color>　加入队伍", fri.data.Name), 5f, true, false, TextAnchor.MiddleCenter, 0.6f);
                }
            }
            else
            {
                Debug.LogError("不存在Player脚本", go);
            }
            Finish();
        }
    }
}
