/*
 * PlayMaker actions that change shared team state: adding an item to the team bag with an optional
 * sound and centre tip, adding ExpType.炁 amounts to one role or the whole team, and emptying the
 * bag. The item actions work out a count and insert it into Team.Get.bag. They then finish at
 * once, or show the tip and hand Finish to CoroutineMgr.Invoke when finishDelay is positive, so
 * the state waits on that callback.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// 玩家获得物品
    /// </summary>
    [ActionCategory("0RPG_New")]
    [ActionTarget(typeof(Player), "gameObject", true)]
    [Tooltip("玩家获得物品.")]
    public class RPG_GetItem : FsmStateAction
    {
        [RequiredField]
        [Tooltip("获得的物品")]
        public ItemData item;
        [RequiredField]
        [Tooltip("获得物品数量")]
        public FsmInt num;
        [Tooltip("物品数量是否随机")]
        public FsmBool randNum;

        [Tooltip("是否给提示")]
        public FsmBool bCenterTip;
        [Tooltip("显示时间")]
        public FsmFloat duration;
        public FsmFloat finishDelay;
        [Tooltip("提示")]
        public FsmString tipPre;

        [ObjectType(typeof(AudioClip))]
        [Tooltip("音效")]
        public FsmObject clip;

        public RPG_GetItem()
        {
            // num is the exact count, or the upper bound when randNum is set.
            num = 1;
            randNum = false;
            bCenterTip = true;
            duration = 3f;
            finishDelay = 0;

            tipPre = "获得 ";
            clip = new FsmObject { UseVariable = true };
        }
        public override void OnEnter()
        {
            // Plays the clip at the main camera's position through the sound manager's seMixer,
            // only when a clip is assigned.
            if (clip.Value)
                BaseFun.PlayClipAtPoint(clip.Value as AudioClip, Camera.main.transform.position, ResMgr.soundMgr.seMixer);

            // Random.Range with ints excludes its upper bound, so num + 1 makes the count run from
            // 1 to num inclusive; num 3 gives 1, 2 or 3.
            var tNum = randNum.Value ? Random.Range(1, num.Value + 1) : num.Value;
            Team.Get.bag.Insert(item.ID, tNum);

            if (bCenterTip.Value)
            {
                ResMgr.ShowCenterTip(tipPre.Value + BaseFun.GetCenterTip(item, tNum), duration.Value);

                // With a positive delay the action stays active until the deferred Finish runs;
                // otherwise it ends in the same frame.
                if (finishDelay.Value > 0)
                    CoroutineMgr.Get.Invoke(() => { Finish(); }, finishDelay.Value);
                else Finish();
            }
            else
                Finish();
        }
    }
    /// <summary>
    /// Follows the same flow as RPG_GetItem, but the item comes from an FSM object variable cast to
    /// ItemData, and the resean value is passed on to the bag insert.
    /// </summary>
    [ActionCategory("0RPG_New")]
    [Tooltip("玩家获得物品.")]
    public class RPG_GetItemEx : FsmStateAction
    {
        [RequiredField]
        [ObjectType(typeof(ItemData))]
        [Tooltip("新获得的物品.")]
        public FsmObject item;
        
        [Tooltip("")]
        public Bag.Resean resean = Bag.Resean.剧情获得;

        [RequiredField]
        [Tooltip("获得物品数量")]
        public FsmInt num;
        [Tooltip("物品数量是否随机")]
        public FsmBool randNum;

        [Tooltip("是否给提示")]
        public FsmBool bCenterTip;
        [Tooltip("显示时间")]
        public FsmFloat duration;
        public FsmFloat finishDelay;
        [Tooltip("提示")]
        public FsmString tipPre;

        [ObjectType(typeof(AudioClip))]
        [Tooltip("音效")]
        public FsmObject clip;

        public RPG_GetItemEx()
        {
            item = new FsmObject { UseVariable = true };

            num = 1;
            randNum = false;
            bCenterTip = true;
            duration = 3f;
            finishDelay = 0;

            tipPre = "获得 ";
            clip = new FsmObject { UseVariable = true };
        }
        public override void OnEnter()
        {
            if (clip.Value)
                BaseFun.PlayClipAtPoint(clip.Value as AudioClip, Camera.main.transform.position, ResMgr.soundMgr.seMixer);

            var tNum = randNum.Value ? Random.Range(1, num.Value + 1) : num.Value;
            Team.Get.bag.Insert((item.Value as ItemData).ID, tNum, resean);

            if (bCenterTip.Value)
            {
                ResMgr.ShowCenterTip(tipPre.Value + BaseFun.GetCenterTip(item.Value as ItemData, tNum), duration.Value);

                if (finishDelay.Value > 0)
                    CoroutineMgr.Get.Invoke(() => { Finish(); }, finishDelay.Value);
                else Finish();
            }
            else
                Finish();
        }
    }

    /// <summary>
    /// 玩家获得炁
    /// </summary>
    [ActionCategory("0RPG_New")]
    [Tooltip("玩家获得物品.")]
    public class RPG_AddQi : FsmStateAction
    {
        [Tooltip("目标对象")]
        public FsmGameObject gameObject;
        /// <summary>
        /// When true, the whole team gets the amount through Team.Get.AddExp and gameObject is
        /// ignored.
        /// </summary>
        [Tooltip("所有对象")]
        public FsmBool all;
        [RequiredField]
        [Tooltip("获得炁的数量")]
        public FsmInt num;

        public RPG_AddQi()
        {
            gameObject = new FsmGameObject { UseVariable = true };
            all = new FsmBool { UseVariable = true };
            num = 1;
        }
        public override void OnEnter()
        {
            if (all.Value)
            {
                Team.Get.AddExp(num.Value, ExpType.炁);
            }
            else
            {
                // Only a target carrying a Role component gets the amount; without one nothing is
                // added, but the action still finishes.
                Role role = gameObject.Value.GetComponent<Role>();
                if (role)
                {
                    role.OnAddQi(num.Value);
                }
            }
            Finish();
        }
    }

    [ActionCategory("0RPG_New")]
    [Tooltip("清空背包.")]
    public class RPG_ClearBag : FsmStateAction
    {
        public RPG_ClearBag()
        {

        }
        public override void OnEnter()
        {
            // Empties the shared team bag and ends in the same frame.
            Team.Get.bag.Clear();
            Finish();
        }
    }
}
