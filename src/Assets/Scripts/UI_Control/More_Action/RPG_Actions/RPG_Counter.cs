/*
 * Provides state actions over two kinds of integer counters. Counter holds global values looked up
 * by a string ID, with set, increment, decrement and read actions. MemCounter holds values per
 * GameObject and key, with increment, decrement, read and three-way compare actions. A final
 * action initialises a MapItem at the owner's position. Every action does its work once on entry
 * and finishes at once.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("设置计数器.")]
    public class RPG_SetCounter : FsmStateAction
    {
        [RequiredField]
        public FsmInt intValue;

        [Tooltip("事件ID")]
        public FsmString counterID = "Counter1";

        public RPG_SetCounter()
        {
            
        }

        public override void OnEnter()
        {
            // Overwrites the counter named counterID with intValue. Counters with other IDs keep
            // their values.
            Counter.SetCounter(counterID.Value, intValue.Value);
            Finish();
        }
    }

    [ActionCategory("0RPG_New")]
    [Tooltip("对应计数器加1.")]
    public class RPG_CounterInc : FsmStateAction
    {
        [Tooltip("事件ID")]
        public FsmString counterID = "Counter1";

        public RPG_CounterInc()
        {
            
        }

        public override void OnEnter()
        {
            Counter.IncCounter(counterID.Value);
            Finish();
        }
    }

    /// <summary>
    /// Mirror of RPG_CounterInc: lowers the same counter by 1.
    /// </summary>
    [ActionCategory("0RPG_New")]
    [Tooltip("对应计数器减1.")]
    public class RPG_CounterDec : FsmStateAction
    {
        [Tooltip("事件ID")]
        public FsmString counterID = "Counter1";

        public RPG_CounterDec()
        {
            
        }

        public override void OnEnter()
        {
            Counter.DecCounter(counterID.Value);
            Finish();
        }
    }

    [ActionCategory("0RPG_New")]
    [Tooltip("获取对应计数器.")]
    public class RPG_GetCounter : FsmStateAction
    {
        [RequiredField]
        [UIHint(UIHint.Variable)]
        public FsmInt storeResult;

        [Tooltip("事件ID")]
        public FsmString counterID = "Counter1";

        public RPG_GetCounter()
        {
            
        }

        public override void OnEnter()
        {
            // Copies the current value of counterID into storeResult.
            storeResult.Value = Counter.GetCounter(counterID.Value);
            Finish();
        }
    }

    /// <summary>
    /// Unlike RPG_CounterInc, this counter is kept per object, so the same key on two objects gives
    /// two separate counts.
    /// </summary>
    [ActionCategory("0RPG_New")]
    [Tooltip("对应计数器加1.")]
    public class RPG_MemCounterInc : FsmStateAction
    {
        [Tooltip("对象")]
        public FsmOwnerDefault gameObject;

        [Tooltip("事件ID")]
        public FsmString key = "蛛丝减速";

        public RPG_MemCounterInc()
        {

        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            if (go)
            {
                // Nothing is counted when the target object is missing.
                MemCounter.IncCounter(go, key.Value);
            }

            Finish();
        }
    }

    [ActionCategory("0RPG_New")]
    [Tooltip("对应计数器减1.")]
    public class RPG_MemCounterDec : FsmStateAction
    {
        [Tooltip("对象")]
        public FsmOwnerDefault gameObject;

        [Tooltip("事件ID")]
        public FsmString key = "蛛丝减速";

        public RPG_MemCounterDec()
        {

        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            if (go)
            {
                MemCounter.DecCounter(go, key.Value);
            }

            Finish();
        }
    }

    [ActionCategory("0RPG_New")]
    [Tooltip("获取对应计数.")]
    public class RPG_GetMemCounter : FsmStateAction
    {
        [Tooltip("对象")]
        public FsmOwnerDefault gameObject;

        [UIHint(UIHint.Variable)]
        public FsmInt storeResult;

        [Tooltip("事件ID")]
        public FsmString key = "蛛丝减速";

        public RPG_GetMemCounter()
        {

        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            if (go)
            {
                // If the object is missing, storeResult keeps its previous value.
                storeResult.Value = MemCounter.GetCounter(go, key.Value);
            }

            Finish();
        }
    }

    [ActionCategory("0RPG_New")]
    [Tooltip("获取对应计数.")]
    public class RPG_MemCounterCmp : FsmStateAction
    {
        [Tooltip("对象")]
        public FsmOwnerDefault gameObject;

        [Tooltip("事件ID")]
        public FsmString key = "蛛丝减速";

        /// <summary>
        /// The comparison value defaults to reading a variable rather than a constant.
        /// </summary>
        [Tooltip("对比的值")]
        public FsmInt intValue = new FsmInt() { UseVariable = true};

        [Tooltip("Event sent if Int 1 equals Int 2")]
        public FsmEvent equal;

        [Tooltip("Event sent if Int 1 is less than Int 2")]
        public FsmEvent lessThan;

        [Tooltip("Event sent if Int 1 is greater than Int 2")]
        public FsmEvent greaterThan;

        public RPG_MemCounterCmp()
        {

        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            if (go)
            {
                int v = MemCounter.GetCounter(go, key.Value);
                // Example: with a counter of 3 and intValue 5, lessThan is sent. At most one event
                // is sent, and none if the object is missing.
                if(v == intValue.Value)
                {
                    Fsm.Event(equal);
                }
                else if(v < intValue.Value)
                {
                    Fsm.Event(lessThan);
                }
                else if(v > intValue.Value)
                {
                    Fsm.Event(greaterThan);
                }
            }

            Finish();
        }
    }

    /// <summary>
    /// Configures an existing MapItem with an item ID and count, placing it at the state machine
    /// owner's position.
    /// </summary>
    [ActionCategory("0RPG_New")]
    [Tooltip("创建一个mapItem.")]
    public class RPG_CreateMapItem : FsmStateAction
    {
        [CheckForComponent(typeof(ItemData))]
        [RequiredField]
        [Tooltip("物品")]
        public FsmObject item;

        [CheckForComponent(typeof(MapItem))]
        [RequiredField]
        [Tooltip("掉落物")]
        public FsmGameObject mapItem;

        [Tooltip("数量")]
        public FsmInt num = 1;

        public RPG_CreateMapItem()
        {

        }

        public override void OnEnter()
        {
            ItemData itemData = item.Value as ItemData;
            MapItem mapItemC = mapItem.Value.GetComponent<MapItem>();
            if (mapItemC)
            {
                // The drop takes the owner's position, not the MapItem object's own position, and
                // uses the item's ID rather than the ItemData object.
                mapItemC.InitNoExplod(Owner.transform.position, itemData.ID, num.Value);
            }
            Finish();
        }
    }
}
