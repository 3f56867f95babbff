/*
 * Hosts the talent pages. Init finds Panel1, Panel2 and onward until a name is missing, wraps each
 * in a hidden TalentSubTree and sets up the shared TalentInfo. SetData keeps only the panels whose
 * skill slot exists on the role, and paging moves within that kept list. Selected nodes reach
 * ShowNodeInfo, which passes them to ancestors and fills the info panel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class TalentTreeView : PageView
{
    public int curSel { get; set; }
    Role _role;//当前用于显示属性的角色

    List<TalentSubTree> _panels = new List<TalentSubTree>();
    List<TalentSubTree> _all = new List<TalentSubTree>();

    TalentInfo _info = new TalentInfo();

    public override void Init(Transform tr)
    {
		BaseFun.ActiveAllChild(tr, true);
		int idx = 0;
		Transform look = null;
		// idx is pre-incremented, so the first name tried is Panel1 and TalentSubTree.Get receives
		// 1-based indices.
		while ((look = tr.Find("Panel" + (++idx))) != null)
		{
			TalentSubTree st = TalentSubTree.Get(look, idx);
			st.Show(false);
			_all.Add(st);
		}
        _info.Init(tr.Find("NodeInfo"));
    }

    public override void SetData(Role r)
    {
        _role = r;
        _info.SetData(r);
        List<TalentSubTree> realList = new List<TalentSubTree>();
        // Panel i is kept when slot i exists: 0 pugong, 1 skill1, 2 skill2, 3 a Friend's xzSkill;
        // any panel from index 4 on is hidden and dropped.
        for (int i = 0; i < _all.Count; ++i)
        {
            bool bValid = false;
            switch(i)
            {
            case 0: bValid = null != r.skill.pugong; break;
            case 1: bValid = null != r.skill.skill1; break;
            case 2: bValid = null != r.skill.skill2; break;
            case 3: bValid = r is Friend && null != (r as Friend).Skill.xzSkill; break;
            }
            if(bValid)
            {
                _all[i].SetData(r);
                realList.Add(_all[i]);
            }
            else
            {
                _all[i].Show(false);
            }
        }
        // curSel indexes this filtered list, so with skill1 missing, curSel 1 shows the skill2
        // panel.
        _panels = realList;
    }
    public override void OnPageUp()
    {
        Show(Mathf.Max(curSel - 1, 0));
    }
    public override void OnPageDown()
    {
        Show(Mathf.Min(curSel + 1, _panels.Count - 1));
    }

    public override void OnSelectPre()
    {
        BaseFun.NavLeft();
    }
    public override void OnSelectNext()
    {
        BaseFun.NavRight();
    }
    public override void OnLineUp()
    {
        BaseFun.NavUp();
    }
    public override void OnLineDown()
    {
        BaseFun.NavDown();
    }
    public void ShowNodeInfo(TalentNode tn)
    {
        // Ancestors are told even for a null node; the info panel updates only for a real one.
        SendMessageUpwards("OnSelTalentNode", tn, SendMessageOptions.DontRequireReceiver);
		if (tn)
		{
			_info.Show(tn);
		}
    }

    public void Show(int sidx)
    {
        curSel = sidx;
        this.gameObject.SetActive(true);
		// Every kept panel is hidden before the chosen one is shown, leaving one visible.
		_panels.ForEach(n => {
            n.Show(false);
        });
        _panels[sidx].Show(true);
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

	void OnSkillUpGrade(TalentNode tn)
	{
		_info.Show(tn);
	}

    //! 构造
    public static TalentTreeView Get(Transform tr)
    {
        TalentTreeView ret = tr.GetComponent<TalentTreeView>();
        if (!ret)
        {
            ret = tr.gameObject.AddComponent<TalentTreeView>();
            ret.Init(tr);
        }
        return ret;
    }
}
