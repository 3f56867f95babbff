/*
 * Equip screen where a single flag, _inBag, records whether input goes to the equipment slots or
 * to the bag list. Line up and down follow that flag. A role switch reloads every view and returns
 * focus to the slots. The bag list holds only equipment and 法宝 items whose subType equals the slot
 * selected at refresh time. Putting an item on refreshes the slots, the attributes and the list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 装备：左侧装备槽，右侧背包中可换上的同类装备，属性栏显示换装后的变化
/// 确认键在装备槽与背包之间切换焦点，背包中确认即换上
/// </summary>
public class UIF_MainEquipPanel : MainBase
{
    public Transform m_EquipView;
    public Transform m_AttrView;
    public Transform m_BagView;
    public Transform m_InfoView;

    SwitchRoleView _srView;
    RoleEquipView _equipView;
    BagView _bagView;
    EquipAttrView _attrView = new EquipAttrView();
    FullTipView _infoView = new FullTipView();

    Role _role;
    bool _inBag;

    void Awake()
    {
        var tr = transform;

        _attrView.Init(m_AttrView);
        _infoView.Init(m_InfoView);

        _bagView = BagView.Get(m_BagView);
        _bagView.markEquip = true;
        // Reuses the bag panel's id list of items with a positive count.
        _bagView.funItemset = UIF_MainBagPanel.BagItems;
        _bagView.filter = new HashSet<int> { (int)ItemData.iType.装备类, (int)ItemData.iType.法宝类 };
        // The lambda reads _equipView.curSel only when the filter runs, so it may be set before
        // _equipView is assigned; each Refrash filters by whatever slot is selected at that
        // moment.
        _bagView.funFilter = (item, r) => item.subType == _equipView.curSel;

        _equipView = RoleEquipView.Get(m_EquipView);

        _srView = SwitchRoleView.Get(tr.Find("Roles"));
    }

    public override void Show()
    {
        // 3 is the position of 装备 in the main menu's PageIdx.
        backparam = 3;
        base.Show();
    }

    void OnSwitchRole(Role r)
    {
        _role = r;
        _inBag = false;
        _attrView.SetData(r);
        _infoView.SetData(r);
        _bagView.SetData(r);
        _equipView.SetData(r);
    }

    //选中装备槽：显示当前装备，背包只列出该槽可用的装备(刷新时按当前槽过滤)
    void OnEquipSlotSelected(SendParam p)
    {
        _infoView.SetData(p.param as ItemEquipData);
        // Refreshing runs funFilter again against the newly selected slot.
        _bagView.Refrash();
    }

    void OnSelItemButton(ItemButton ibtn)
    {
        _attrView.SetData(ibtn.data as ItemEquipData);
    }

    void OnItemPuton(ItemData item)
    {
        _role.m_Equip.PutOn(item as ItemEquipData);
        _equipView.Refrash();
        _attrView.Refrash();
        _bagView.Refrash();
    }

    public override void GoBack()
    {
        // A back press while in the bag list only returns focus to the slots; a second press
        // leaves the panel.
        if (_inBag)
            _inBag = false;
        else
            base.GoBack();
    }

    public override void OnSubmit()
    {
        // The first submit only moves focus into the bag list; a submit there goes to the bag
        // view's OnOK.
        if (_inBag)
            _bagView.OnOK();
        else
            _inBag = true;
    }

    public override void OnSelectPre()
    {
        _srView.OnPreRole();
    }

    public override void OnSelectNext()
    {
        _srView.OnNextRole();
    }

    public override void OnLineUp()
    {
        if (_inBag)
            _bagView.OnLineUp();
        else
            _equipView.OnLineUp();
    }

    public override void OnLineDown()
    {
        if (_inBag)
            _bagView.OnLineDown();
        else
            _equipView.OnLineDown();
    }

    public override void OnScorllDuration(float d)
    {
        _bagView.ScrollDuration(d);
    }
}
