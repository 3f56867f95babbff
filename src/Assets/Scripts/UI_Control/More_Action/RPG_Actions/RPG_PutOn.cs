/*
 * PlayMaker state action that, on entering, adds one of the given item to the team bag and equips
 * it through m_Equip when the target has a Role, then finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    public class RPG_PutOn : FsmStateAction
    {
        [RequiredField]
        [Tooltip("检测的对象")]
        public FsmOwnerDefault gameObject;

        [RequiredField]
        [ObjectType(typeof(ItemEquipData))]
        [Tooltip("对比的物品")]
        public FsmObject item;

        public RPG_PutOn()
        {

        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            // With no target, nothing is added or equipped.
            if (go)
            {
                Singleton<Team>.Get.bag.Add(item.Value as ItemData, 1, Bag.Resean.返包);
                Role role = go.GetComponent<Role>();
                if (role)
                {
                    role.m_Equip.PutOn(item.Value as ItemEquipData);
                }

            }
            Finish();
        }
    }
}
