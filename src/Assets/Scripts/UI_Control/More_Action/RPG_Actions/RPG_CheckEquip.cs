/*
 * Compares the item in one of the owner Player's equipment slots with the given ItemData by ID. It
 * sends trueEvent on a match and falseEvent otherwise.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("检测装备.")]
    public class RPG_CheckEquip : FsmStateAction
    {
        [RequiredField]
        [Tooltip("检测的对象")]
        public FsmOwnerDefault gameObject;

        [RequiredField]
        [ObjectType(typeof(ItemData))]
        [Tooltip("对比的物品")]
        public FsmObject item;

        [Tooltip("检测的槽位")]
        public ItemEquipData.iSubType slotType = ItemEquipData.iSubType.法宝;

        [Tooltip("完成事件")]
        public FsmEvent trueEvent;

        [Tooltip("完成事件")]
        public FsmEvent falseEvent;

        public RPG_CheckEquip()
        {

        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            if (go)
            {
                Player player = go.GetComponent<Player>();
                if (player)
                {
                    ItemData eq = null;
                    // Only the 法宝 slot is mapped to a Player field here. Any other slotType leaves
                    // eq null, so the check falls through to falseEvent.
                    switch (slotType)
                    {
                        case ItemEquipData.iSubType.法宝:
                            eq = player.m_Equip.fabao; break;
                    }

                    // Items match by ID, not by reference, so two ItemData objects with the same
                    // ID count as equipped. An empty slot (eq null) sends falseEvent.
                    if (eq != null && (item.Value as ItemData).ID == eq.ID)
                    {
                        Fsm.Event(trueEvent);
                    }
                    else
                    {
                        Fsm.Event(falseEvent);
                    }
                }

                Finish();
            }
        }
    }
}
