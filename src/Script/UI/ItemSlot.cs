/*
 * Shows a bound item's icon and hides it when the item is null or destroyed; a click passes the
 * bound item, possibly null, to the view. _bt, _icon and _view must be assigned before Start and
 * SetItem run.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 物品槽：显示绑定物品的图标，点击时通知所属视图
/// </summary>
public class ItemSlot : MonoBehaviour
{
    protected ItemData _bindData;
    protected SlotView _view;
    protected Image _icon;
    protected Button _bt;

    void Start()
    {
        _bt.onClick.AddListener(OnClick);
    }

    public virtual void OnClick()
    {
        _view.OnSlotClick(_bindData);
    }

    public void SetItem(ItemData item)
    {
        _bindData = item;
        _icon.gameObject.SetActive(item);
        _icon.sprite = item ? item.Icon : null;
    }
}
