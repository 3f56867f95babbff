/*
 * Shows the team's bag as category pages and passes menu input on to its sub-views. Awake wires
 * the tip view and the shortcut view, which starts hidden, plus the bag view that draws its item
 * ids from BagItems and the page group. Choosing a page turns into a type filter on the bag view
 * followed by a refresh. A role switch stores the role and hands it to the tip and bag views, and
 * later use and put-on act on it and then refresh the list. While the shortcut view is active,
 * Process skips the base handling.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 背包：按分类分页显示队伍背包中的物品，可使用、穿戴、设置快捷栏
/// </summary>
public class UIF_MainBagPanel : MainBase
{
    public enum PageIdx
    {
        药品,
        投掷,
        装备,
        材料,
        特殊
    }

    public Transform m_BagView;
    public Transform m_InfoView;
    public Transform m_ShortCut;

    SlidPageGroup _pages;
    SwitchRoleView _srView;
    BagView _bagView;
    ShortCutView _scView;
    TipView _tipView = new TipView();

    Role _role;

    void Awake()
    {
        var tr = transform;

        _tipView.Init(m_InfoView);
        // The count asks for Bag.BagType.全部, so the tip's total is not narrowed to the page's
        // category.
        _tipView.funGetItemCount = item => Team.Get.bag.ItemCount(item.ID, Bag.BagType.全部);

        _scView = ShortCutView.Get(m_ShortCut);
        _scView.Hide(true);

        _bagView = BagView.Get(m_BagView);
        // The bag view calls BagItems whenever it needs the id list, so newly gained items appear
        // on its next refresh.
        _bagView.funItemset = BagItems;

        _pages = tr.Find("Pages").GetComponent<SlidPageGroup>();
        // Starts the page group at page 0.
        _pages.Init(0);

        _srView = SwitchRoleView.Get(tr.Find("Roles"));
    }

    //背包中数量不为0的物品(包括新得到的)
    public static List<int> BagItems()
    {
        var bag = Team.Get.bag;
        var ids = new List<int>();
        foreach (var n in bag.items)
        {
            if (n.Value > 0) ids.Add(n.Key);
        }
        // Ids from items come first, then newGet ids not yet listed, so an id is never listed
        // twice; e.g. items {3:2} and newGet {3:1, 7:1} give [3, 7].
        foreach (var n in bag.newGet)
        {
            if (n.Value > 0 && !ids.Contains(n.Key)) ids.Add(n.Key);
        }
        return ids;
    }

    public void Show(PageIdx idx)
    {
        // 1 is the position of 背包 in the main menu's PageIdx, so going back reselects that entry.
        backparam = 1;
        base.Show();
        // The page is chosen after base.Show, and that choice is what sets the filter.
        _pages.SelPage((int)idx);
    }

    public void Close()
    {
        OnClose();
    }

    void OnSwitchRole(Role r)
    {
        _role = r;
        _tipView.SetData(r);
        _bagView.SetData(r);
    }

    void OnPageSelected(PageButton p)
    {
        var filter = new HashSet<int>();
        // The button index is read as a PageIdx, so page buttons must follow the enum order; an
        // index outside it matches no case and leaves the filter empty.
        switch ((PageIdx)p.GetIndex())
        {
            case PageIdx.药品:
                filter.Add((int)ItemData.iType.药品类);
                break;
            case PageIdx.投掷:
                filter.Add((int)ItemData.iType.投掷类);
                break;
            case PageIdx.装备:
                // The equipment page lists both 装备类 and 法宝类 items.
                filter.Add((int)ItemData.iType.装备类);
                filter.Add((int)ItemData.iType.法宝类);
                break;
            case PageIdx.材料:
                filter.Add((int)ItemData.iType.材料类);
                break;
            case PageIdx.特殊:
                filter.Add((int)ItemData.iType.特殊类);
                break;
        }
        _bagView.filter = filter;
        _bagView.Refrash();
    }

    void OnSelItemButton(ItemButton ibtn)
    {
        _tipView.SetData(ibtn.data as ItemData);
    }

    void OnItemUse(ItemData item)
    {
        item.OnUse(_role);
        _bagView.Refrash();
    }

    void OnItemPuton(ItemData item)
    {
        _role.m_Equip.PutOn(item as ItemEquipData);
        _bagView.Refrash();
    }

    void OnItemShortcut(ItemData item)
    {
        _scView.Show(item);
    }

    //设置快捷栏时，按键交给快捷栏
    public override void Process()
    {
        if (!_scView.IsPanelActive())
            base.Process();
    }

    public override void OnPageUp()
    {
        _pages.OnPageUp();
    }

    public override void OnPageDown()
    {
        _pages.OnPageDown();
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
        _bagView.OnLineUp();
    }

    public override void OnLineDown()
    {
        _bagView.OnLineDown();
    }

    public override void OnSubmit()
    {
        // Submit confirms through the bag view's OnOK, while this panel's OK input opens the
        // shortcut setting through the bag view.
        _bagView.OnOK();
    }

    public override void OnOK()
    {
        _bagView.OnShortCut();
    }

    public override void OnScorllDuration(float d)
    {
        _bagView.ScrollDuration(d);
    }
}
