/*
 * Removes the given party member from Team.Get, optionally announcing it with a centre tip first;
 * an object with no Friend component only logs an error.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// 角色离开队伍
    /// </summary>
    [ActionCategory("0RPG_New")]
    [ActionTarget(typeof(GameObject), "gameObject", true)]
    [Tooltip("角色离开队伍.")]
    public class RPG_FriendLeave : FsmStateAction
    {
        [RequiredField]
        [Tooltip("离开的队友对象.")]
        public FsmGameObject gameObject;
        [Tooltip("是否显示提示.")]
        public FsmBool bCenterTip;

        public RPG_FriendLeave()
        {
            // As a bare variable slot, bCenterTip stays IsNone until a variable is bound, so by
            // default no tip is shown.
            bCenterTip = new FsmBool { UseVariable = true };
        }
        public override void OnEnter()
        {
            GameObject tGO = gameObject.Value;
            Friend friend = tGO.GetComponent<Friend>();
            if (friend)
            {
                if (!bCenterTip.IsNone && bCenterTip.Value)
                {
                    // The friend's name is wrapped in red rich-text tags ahead of the leaving
                    // text; for example, a friend named A shows as a red A followed by the
                    // message.
                    string str = string.Format("<color=red>{0}</color>　离开队伍", friend.data.Name);
                    ResMgr.ShowCenterTip(str);
                }

                Team.Get.Leave(friend);
            }
            else
            {
                Debug.LogError("不存在Player脚本", tGO);
            }

            // Finish runs on both branches.
            Finish();
        }
    }
}
