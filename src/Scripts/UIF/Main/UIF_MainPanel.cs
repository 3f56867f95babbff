/*
 * Main menu that builds one ItemButton per child of "Menu" and tracks the selected index in _sel.
 * Line and prev/next input both step the selection by one, held at the ends, and submit or a click
 * opens the page for that entry. OnShow and OnClose keep ResMgr.mainIsOpen in step with the menu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 主菜单：队伍、背包、技能、装备、任务、系统
/// 各页面返回时带回自己的序号(backparam)，重新选中对应条目
/// </summary>
public class UIF_MainPanel : EscCloseBase
{
    enum PageIdx
    {
        队伍,
        背包,
        技能,
        装备,
        任务,
        系统
    }

    List<ItemButton> _btns = new List<ItemButton>();
    int _sel;

    void Awake()
    {
        var menu = transform.Find("Menu");
        for (int i = 0; i < menu.childCount; ++i)
        {
            // Child i carries (PageIdx)i as its data, so the Menu children must follow the enum
            // order to open the right page.
            _btns.Add(ItemButton.Get(menu.GetChild(i).GetComponent<Button>(), (PageIdx)i));
        }
    }

    public void Show(int sel)
    {
        base.Show();
        // The index is clamped into range; e.g. Show(9) with six buttons selects 5, and Show(-1)
        // selects 0.
        _sel = Mathf.Clamp(sel, 0, _btns.Count - 1);
        _btns[_sel].OnSelect(true);
    }

    protected override void OnShow()
    {
        base.OnShow();
        ResMgr.mainIsOpen = true;
    }

    protected override void OnClose()
    {
        ResMgr.mainIsOpen = false;
        base.OnClose();
    }

    void SelItem(int idx)
    {
        // Clamping keeps stepping past an end in place; e.g. with _sel 0, moving up calls
        // SelItem(-1), which becomes 0, deselects button 0 and selects it again.
        idx = Mathf.Clamp(idx, 0, _btns.Count - 1);
        _btns[_sel].OnDeselect(_btns[idx], false);
        _sel = idx;
        _btns[_sel].OnSelect(false);
    }

    void OnItemSelected(ItemButton ibtn)
    {
        int idx = _btns.IndexOf(ibtn);
        // Syncs _sel when a button reports its own selection, deselecting the old one only when it
        // differs.
        if (idx != _sel)
        {
            _btns[_sel].OnDeselect(ibtn, false);
            _sel = idx;
        }
    }

    void OnItemButtonClicked(ItemButton ibtn)
    {
        // The button's data is the PageIdx boxed at Awake.
        Open((PageIdx)ibtn.data);
    }

    public override void OnLineUp()
    {
        SelItem(_sel - 1);
    }

    public override void OnLineDown()
    {
        SelItem(_sel + 1);
    }

    public override void OnSelectPre()
    {
        SelItem(_sel - 1);
    }

    public override void OnSelectNext()
    {
        SelItem(_sel + 1);
    }

    public override void OnSubmit()
    {
        Open((PageIdx)_sel);
    }

    //先关闭菜单，再打开页面：页面打开时会重新标记 mainIsOpen
    void Open(PageIdx idx)
    {
        OnClose();
        switch (idx)
        {
            case PageIdx.队伍:
                ResMgr.UI_MainTeam.Show();
                break;
            case PageIdx.背包:
                // The bag always opens on its 药品 page.
                ResMgr.UI_MainBag.Show(UIF_MainBagPanel.PageIdx.药品);
                break;
            case PageIdx.技能:
                ResMgr.UI_MainSkill.Show();
                break;
            case PageIdx.装备:
                ResMgr.UI_MainEquip.Show();
                break;
            case PageIdx.任务:
                ResMgr.UI_MainQuest.Show();
                break;
            case PageIdx.系统:
                ResMgr.UI_MainSys.Show();
                break;
        }
    }
}
