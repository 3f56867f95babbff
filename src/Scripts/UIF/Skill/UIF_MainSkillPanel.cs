/*
 * Skill screen that switches between the move preview and a talent tree. _curView holds whichever
 * view is showing and receives the page, select and line input. Expanding a move hides the preview
 * and opens its tree, and going back from the tree reopens the preview at the tree's curSel. A
 * role switch reloads the preview, the tree and the skill list, then shows the preview at index 0.
 * The info text shows the selected node's name and tip, or 无 when the node tests false.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 技能：招式预览，展开某个招式后显示它的天赋树；另有心法列表
/// </summary>
public class UIF_MainSkillPanel : MainBase
{
    public Transform m_SkillPreView;
    public Transform m_TalentTree;
    public ScrollRect m_SkillList;
    public Text m_SkillInfo;

    SwitchRoleView _srView;
    RoleSkillPreView _preView;
    TalentTreeView _treeView;
    SkillList _skillList;
    PageView _curView;

    void Awake()
    {
        _preView = RoleSkillPreView.Get(m_SkillPreView);
        _treeView = TalentTreeView.Get(m_TalentTree);
        // The tree starts hidden and _curView starts as the preview.
        _treeView.Hide();
        _skillList = SkillList.Get(m_SkillList);
        _curView = _preView;

        _srView = SwitchRoleView.Get(transform.Find("Roles"));
    }

    public override void Show()
    {
        backparam = 2;
        base.Show();
    }

    void OnSwitchRole(Role r)
    {
        _preView.SetData(r);
        _treeView.SetData(r);
        _skillList.SetPlayer(r);
        (_skillList as IPage).Show();
        ShowPreView(0);
    }

    void ShowPreView(int sidx)
    {
        _treeView.Hide();
        _preView.Show(sidx);
        _curView = _preView;
    }

    //预览中点击招式：展开该招式的天赋树
    void OnExplodSkill(int idx)
    {
        _preView.Hide();
        _treeView.Show(idx);
        _curView = _treeView;
    }

    //预览选中了招式，天赋树收起
    void OnHideTalentNode()
    {
        _treeView.Hide();
    }

    void OnSelSkill(SkillNodeBase sn)
    {
        m_SkillInfo.text = sn ? sn.Name + "\n" + sn.GetTip() : "无";
    }

    public override void GoBack()
    {
        if (_curView == _treeView)
            ShowPreView(_treeView.curSel);
        else
            base.GoBack();
    }

    public override void OnSubmit()
    {
        // Submit acts only in the preview, where it invokes the click of PageBtns' selected
        // button; in the tree it does nothing.
        if (_curView == _preView)
        {
            Button bt = m_SkillPreView.Find("PageBtns").GetComponent<PageGroup>().GetCurSel();
            if (bt)
                bt.onClick.Invoke();
        }
    }

    public override void OnPageUp()
    {
        _curView.OnPageUp();
    }

    public override void OnPageDown()
    {
        _curView.OnPageDown();
    }

    public override void OnSelectPre()
    {
        _curView.OnSelectPre();
    }

    public override void OnSelectNext()
    {
        _curView.OnSelectNext();
    }

    public override void OnLineUp()
    {
        _curView.OnLineUp();
    }

    public override void OnLineDown()
    {
        _curView.OnLineDown();
    }
}
