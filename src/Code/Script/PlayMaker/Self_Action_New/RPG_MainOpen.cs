/*
 * Shows either the bag panel on a chosen sub-page or the indoor mask, both taken from ResMgr, and
 * saves the panel's GameObject in storeObject so that RPG_MainClose can hide the same instance.
 */
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("打开主面板")]
    public class RPG_MainOpen : FsmStateAction
    {
        [Tooltip("面板类型")]
        public PanelType pType;

        [Tooltip("选中子页面")]
        public UIF_MainBagPanel.PageIdx subPageIndex;

        [UIHint(UIHint.Variable)]
        [Tooltip("Optionally store the created object.")]
        public FsmGameObject storeObject;

        public RPG_MainOpen()
        {

        }

        public override void OnEnter()
        {
            // Other PanelType values, including the boss health bar, show nothing and leave
            // storeObject as it was.
            switch (pType)
            {
                case PanelType.背包:
                    var bag = ResMgr.UI_MainBag;
                    bag.Show(subPageIndex);
                    storeObject.Value = bag.gameObject;
                    break;
                case PanelType.室内遮罩:
                    var indoor = ResMgr.UI_IndoorMask;
                    indoor.Show(true);
                    storeObject.Value = indoor.gameObject;
                    break;
            }
            Finish();
        }
    }
}
