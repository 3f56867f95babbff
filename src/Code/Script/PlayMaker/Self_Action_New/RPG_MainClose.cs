/*
 * Hides the UI panel chosen by pType (bag, indoor mask or boss health bar), then finishes at once.
 * For the bag and the mask, an object held in storeObject, such as one RPG_MainOpen saved, is used
 * first; otherwise the panel is found through ResMgr.
 */
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("打开主面板")]
    public class RPG_MainClose : FsmStateAction
    {
        [UIHint(UIHint.Variable)]
        [Tooltip("Optionally store the created object.")]
        public FsmGameObject storeObject;

        /// <summary>
        /// Defaults to the indoor mask; any value other than the three handled below falls through
        /// the switch and changes nothing.
        /// </summary>
        [Tooltip("面板类型")]
        public PanelType pType = PanelType.室内遮罩;

        public RPG_MainClose()
        {

        }

        public override void OnEnter()
        {
            switch (pType)
            {
                case PanelType.背包:
                    if (!storeObject.IsNone && storeObject.Value)
                    {
                        storeObject.Value.GetComponent<UIF_MainBagPanel>().Close();
                    }
                    else
                    {
                        // GetComponentInChildren skips inactive objects by default, so an inactive
                        // bag panel under UIRoot is not found and nothing closes.
                        var bag = ResMgr.UIRoot.GetComponentInChildren<UIF_MainBagPanel>();
                        if (bag)
                        {
                            bag.Close();
                        }
                    }                    
                    break;
                case PanelType.室内遮罩:
                    if (!storeObject.IsNone && storeObject.Value)
                    {
                        storeObject.Value.GetComponent<UIF_InDoorMask>().Show(false);
                    }
                    else
                    {
                        ResMgr.UI_IndoorMask.Show(false);
                    }
                    break;
                case PanelType.BOSS血条:
                    ResMgr.UI_BossHpBar.Hide();
                    break;
            }
            Finish();
        }
    }
}
