/*
 * A shortcut slot that empties itself when clicked. First, based on the item's MainType, it sends
 * ClearDrugCut or ClearDartsCut to ancestors.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShortCutSlot : ItemSlot {

    public override void OnClick () {
        if(_bindData) {
            if(_bindData.MainType==ItemData.iType.药品类) {
                SendMessageUpwards("ClearDrugCut", SendMessageOptions.DontRequireReceiver);
            }else if(_bindData.MainType==ItemData.iType.投掷类) {
                SendMessageUpwards("ClearDartsCut", SendMessageOptions.DontRequireReceiver);
            }
            SetItem(null);
        }
    }


    #region static
    /// <summary>
    /// Uses the first Button under tr and resets its references on every call, whether or not the
    /// component is new. The icon must be a child named Icon of that button.
    /// </summary>
    public static ShortCutSlot Get (Transform tr, SlotView view) {
        Button bt = tr.GetComponentInChildren<Button> ();
        ShortCutSlot ret = bt.GetComponent<ShortCutSlot> ();
        if (!ret) {
            ret = bt.gameObject.AddComponent<ShortCutSlot> ();
        }
        ret._bt = bt;
        ret._icon = ret.transform.Find ("Icon").GetComponent<Image> ();
        ret._view = view;
        return ret;
    }
    #endregion
}
