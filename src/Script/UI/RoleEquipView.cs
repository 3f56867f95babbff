/*
 * Shows a role's six equipment slots as pages of a SlidPageGroup and reports the selected slot's
 * item to parent objects. SetData must run before Refrash, GetSelEquip or page selection, because
 * all of them read the role's equipment.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
/// <summary>
/// 人物界面上的装备槽
/// </summary>
public class RoleEquipView : UIBehaviour, IView {
    SlidPageGroup _equipSlot;
    Role _role;

    public int curSel { get { return _equipSlot.curSel; } }
    public void Init (Transform tr) {
        _equipSlot = tr.GetComponent<SlidPageGroup> ();
        _equipSlot.Init (0);
    }

    public void SetData (Role r) {
        _role = r;
        Refrash ();
    }

    public void Refrash () {
        List<string> labels = new List<string> ();
        // Page order is weapon, helmet, armour, shoes, jewelry, fabao, which must match the
        // indices in GetEquip. Empty slots get a placeholder label.
        labels.Add (_role.m_Equip.weapon ? _role.m_Equip.weapon.Name : "无");
        labels.Add (_role.m_Equip.helmet ? _role.m_Equip.helmet.Name : "无");
        labels.Add (_role.m_Equip.armour ? _role.m_Equip.armour.Name : "无");
        labels.Add (_role.m_Equip.shoes ? _role.m_Equip.shoes.Name : "无");
        labels.Add (_role.m_Equip.jewelry ? _role.m_Equip.jewelry.Name : "无");
        labels.Add (_role.m_Equip.fabao ? _role.m_Equip.fabao.Name : "无");
        _equipSlot.SetPages (labels.ToArray ());
    }

    public void OnLineUp () {
        _equipSlot.OnPageUp ();
    }

    public void OnLineDown () {
        _equipSlot.OnPageDown ();
    }

    public void SelSlot (ItemEquipData.iSubType subType) {
        // Casts the subtype to a page index, so the enum's numeric values must follow the same
        // page order.
        _equipSlot.SelPage ((int) subType);
    }

    void TakeOff (ItemEquipData.iSubType subType) {
        if (_role) {
            _role.m_Equip.GetSlot (subType);
        }
    }

    private void OnPageSelected (PageButton p) {
        if (_role) {
            ItemEquipData e = GetEquip (p.GetIndex ());
            // Sends the equip on the selected page to parent objects as OnEquipSlotSelected; it is
            // null when the slot is empty.
            SendMessageUpwards ("OnEquipSlotSelected", new SendParam (e));
        }
    }

    public ItemEquipData GetSelEquip () {
        return GetEquip (_equipSlot.curSel);
    }

    ItemEquipData GetEquip (int idx) {
        switch (idx) {
            case 0:
                return _role.m_Equip.weapon;
            case 1:
                return _role.m_Equip.helmet;
            case 2:
                return _role.m_Equip.armour;
            case 3:
                return _role.m_Equip.shoes;
            case 4:
                return _role.m_Equip.jewelry;
            case 5:
                return _role.m_Equip.fabao;
        }
        // Indices outside 0 to 5 return null.
        return null;
    }

    #region static
    public static RoleEquipView Get (Transform tr) {
        RoleEquipView ret = tr.GetComponent<RoleEquipView> ();
        // Init runs only when the component is added here, so a component that already exists
        // keeps its earlier setup.
        if (!ret) {
            ret = tr.gameObject.AddComponent<RoleEquipView> ();
            ret.Init (tr);
        }
        return ret;
    }
    #endregion

}
