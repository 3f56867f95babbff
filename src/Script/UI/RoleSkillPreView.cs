/*
 * Shows one tab per skill the role has, plus a preview of the selected skill. SetData builds the
 * tab labels. Selecting a tab sends OnPageSelected up from PageButton; this clears the bind point,
 * instantiates that skill's UI prefab, and fills in the name and tip. Clicks report the tab index
 * upward as OnExplodSkill. Page and select navigation step through the tabs and are clamped at
 * both ends.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RoleSkillPreView : PageView {
    public enum PageIdx {
        普攻,
        技能1,
        技能2,
        协战技,
    }
    private PageGroup _pages;
    Role _role;
    Transform _bindPoint;
    Text _name;
    Text _info;
    /// <summary>
    /// Number of tabs set by SetData; used to clamp navigation.
    /// </summary>
    int _count;
    /// <summary>
    /// Index among the visible tabs, not a fixed skill slot.
    /// </summary>
    int _curSel;
    public override void Init (Transform tr) {
        _bindPoint = tr.Find ("PreView/BindPoint");
        _name = tr.Find ("PreView/SkillName").GetComponent<Text> ();
        _info = tr.Find ("PreView/SkillInfo").GetComponent<Text> ();
        _pages = tr.Find ("PageBtns").GetComponent<PageGroup> ();
        _pages.Init (0, false);
    }

    public void Show (int sidx) {
        _curSel = sidx;
        gameObject.SetActive (true);
        BaseFun.SetActiveGO (null);
        _pages.SelPage (sidx);
    }

    public void Hide () {
        gameObject.SetActive (false);
    }

    public override void SetData (Role r) {
        _role = r;
        string[] labels = GetSkillNames ();
        _count = labels.Length;
        _pages.SetPages (labels);
        if (IsActive ()) {
            BaseFun.SetActiveGO (null);
            _pages.SelPage (0);
        }
    }

    public override void OnPageUp () {
        // With 3 tabs, PageUp from 0 stays at 0 and PageDown from 2 stays at 2.
        Show (Mathf.Clamp (_curSel - 1, 0, _count - 1));
    }

    public override void OnPageDown () {
        Show (Mathf.Clamp (_curSel + 1, 0, _count - 1));
    }

    public override void OnSelectPre () {
        OnPageUp ();
    }

    public override void OnSelectNext () {
        OnPageDown ();
    }

    public override void OnLineUp () {

    }

    public override void OnLineDown () {

    }

    private void OnPageSelected (PageButton p) {
        SendMessageUpwards ("OnHideTalentNode");
        _bindPoint.DestroyAllChild ();
        _curSel = p.GetIndex ();
        // Fixed slot order: 0 pugong, 1 skill1, 2 skill2, 3 xzSkill for a Friend, or null for any
        // other role.
        var slots = new List<SkillNode> { _role.skill.pugong, _role.skill.skill1, _role.skill.skill2, _role is Friend ? (_role as Friend).Skill.xzSkill : null };
        // Maps the visible tab index to a fixed slot by skipping empty slots. For example, if
        // skill1 is missing, tab 1 is the slot at index 2, which is skill2, so case 2 runs.
        switch (slots.IndexOf (slots.FindAll (s => s)[_curSel])) {
            case 0:
                Instantiate (_role.data.uiPuGong, _bindPoint, false);
                _name.text = _role.skill.pugong.Name;
                _info.text = _role.skill.pugong.GetTip();
                break;
            case 1:
                Instantiate(_role.data.uiSkill1, _bindPoint, false);
                _name.text = _role.skill.skill1.Name;
                _info.text = _role.skill.skill1.GetTip();
                break;
            case 2:
                Instantiate(_role.data.uiSkill2, _bindPoint, false);
                _name.text = _role.skill.skill2.Name;
                _info.text = _role.skill.skill2.GetTip();
                break;
            case 3:
                if (_role is Friend) {
                    Friend f = _role as Friend;
                    Instantiate(f.data.uiSkillExt, _bindPoint, false);
                    _name.text = f.Skill.xzSkill.Name;
                    _info.text = f.Skill.xzSkill.GetTip();
                }
                break;
        }
    }

    private void OnPageButtonClicked(PageButton p) {
        int idx = p.GetIndex();
        // Tab indices 0 to 3 are sent as the PageIdx value with the same number; any other index
        // sends nothing.
        switch (idx) {
            case 0:
                SendMessageUpwards("OnExplodSkill", (int) PageIdx.普攻, SendMessageOptions.DontRequireReceiver);
                break;
            case 1:
                SendMessageUpwards("OnExplodSkill", (int) PageIdx.技能1, SendMessageOptions.DontRequireReceiver);
                break;
            case 2:
                SendMessageUpwards("OnExplodSkill", (int) PageIdx.技能2, SendMessageOptions.DontRequireReceiver);
                break;
            case 3:
                SendMessageUpwards("OnExplodSkill", (int) PageIdx.协战技, SendMessageOptions.DontRequireReceiver);
                break;
        }
    }

    private string[] GetSkillNames () {
        List<string> lst = new List<string> ();
        // A Player lists pugong, skill1 and skill2. Any other role is read as a Friend and also
        // lists xzSkill, in the same order as the slots in OnPageSelected.
        if (_role is Player) {
            if (_role.skill.pugong) {
                lst.Add (_role.skill.pugong.Name);
            }
            if (_role.skill.skill1) {
                lst.Add (_role.skill.skill1.Name);
            }
            if (_role.skill.skill2) {
                lst.Add (_role.skill.skill2.Name);
            }
        } else {
            Friend f = _role as Friend;
            if (f.Skill.pugong) {
                lst.Add (f.Skill.pugong.Name);
            }
            if (f.Skill.skill1) {
                lst.Add (f.Skill.skill1.Name);
            }
            if (f.Skill.skill2) {
                lst.Add (f.Skill.skill2.Name);
            }
            if (f.Skill.xzSkill) {
                lst.Add (f.Skill.xzSkill.Name);
            }
        }
        return lst.ToArray ();
    }

    #region static fun
    /// <summary>
    /// Init runs only when the component is first added; later calls reuse that setup.
    /// </summary>
    public static RoleSkillPreView Get (Transform tr) {
        RoleSkillPreView ret = tr.GetComponent<RoleSkillPreView> ();
        if (!ret) {
            ret = tr.gameObject.AddComponent<RoleSkillPreView> ();
            ret.Init (tr);
        }
        return ret;
    }
    #endregion

}
