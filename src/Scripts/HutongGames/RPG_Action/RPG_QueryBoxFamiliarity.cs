/*
 * Reads the develop value for the item held in the owner's ActionSP.Box and stores it in
 * familiarity.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("QTE面板")]
    public class RPG_QueryBoxFamiliarity : FsmStateAction
    {
        [RequiredField]
        [Tooltip("采集物对象")]
        public FsmOwnerDefault gameObject;

        [RequiredField]
        [Tooltip("存储值")]
        public FsmFloat familiarity = new FsmFloat() { UseVariable=true };

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            ActionSP.Box box = go.GetComponent<ActionSP.Box>();
            if (box)
            {
                // Only the first entry of m_Items is looked up, by item ID, through Team's caoyao.
                familiarity.Value = Team.Get.caoyao.QueryDevelop(box.m_Items[0].idata.ID);
            }
            else
            {
                // Without a Box component, familiarity is left unchanged and the action still
                // finishes.
                Debug.LogError("不存在宝箱对象.", go);
            }
            Finish();
        }
    }
}
