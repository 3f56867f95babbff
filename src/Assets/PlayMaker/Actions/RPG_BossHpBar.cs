/*
 * Shows or closes the boss health bar UI. RPG_BossHpBar passes the Monster, a display name and a
 * layer count to UI_BossHpBar.Show, and RPG_BossHpBarHide closes it.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("BOSS血条.")]
    public class RPG_BossHpBar : FsmStateAction
    {
        [Tooltip("角色对象")]
        [CheckForComponent(typeof(Monster))]
        public FsmOwnerDefault mon;

        public FsmString showName;
        [Tooltip("血条分层数")]
        public FsmInt layerCount = 1;

        public override void OnEnter()
        {
            GameObject self = Fsm.GetOwnerDefaultTarget(mon);
            if (null != self)
            {
                Monster m = self.GetComponent<Monster>();
                if (m)
                {
                    // An empty showName falls back to the monster's name from its data.
                    string str = showName.Value.Length > 0 ? showName.Value : m.data.Name;
                    ResMgr.UI_BossHpBar.Show(m, str, layerCount.Value);
                }
            }
            Finish();
        }
    }


    [ActionCategory("0RPG_New")]
    [Tooltip("BOSS血条.")]
    public class RPG_BossHpBarHide : FsmStateAction
    {
        public override void OnEnter()
        {
            ResMgr.UI_BossHpBar.Close();
            Finish();
        }
    }
}
