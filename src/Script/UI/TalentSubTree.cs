/*
 * One talent tree page that collects every TalentNode beneath it, labels up to four skill slots
 * for a role and redraws its nodes when shown or after an upgrade. Get adds the component, stores
 * sel and runs Init once. A selected button is matched to the node with the same skill ID, which
 * goes to ancestors as ShowNodeInfo.
 */
using UnityEngine;
using UnityEngine.UI;

class TalentSubTree : UnityEngine.EventSystems.UIBehaviour, IView
{
    TalentNode[] _nodes;
    int _sel;
    enum PageIdx
    {
        Page1,
        Page2,
        Page3
    }

	Role _role;
	Text[] _skNames = new Text[4];
	public void Init(Transform tr)
	{
        // GetComponentsInChildren skips inactive objects by default, so the page is activated for
        // the lookups and its old state restored afterwards.
        bool prev = tr.gameObject.activeSelf;
        tr.gameObject.SetActive(true);

		for(int i = 0; i < 4; ++i)
		{
			string key = "label"+(i+1);
			Transform look = tr.Find(key);
			// A missing label leaves its slot null, and SetData then skips it.
			if(look) _skNames[i] = look.GetComponentInChildren<Text>();
		}

		_nodes = tr.GetComponentsInChildren<TalentNode>();//获得所有节点
		foreach (TalentNode n in _nodes) n.Init();

        tr.gameObject.SetActive(prev);
	}
	public void SetData(Role r)
	{
		this._role = r;

		for (int i = 0; i < 4; ++i)
		{
			if (_skNames[i])
			{
                SkillNodeBase skill = null;
                switch (i)
                {
                    // Slot order is pugong, skill1, skill2, then xzSkill, which only a Friend has;
                    // a slot with no skill hides the label's parent.
                    case 0: skill = r.skill.pugong; break;
                    case 1: skill = r.skill.skill1; break;
                    case 2: skill = r.skill.skill2; break;
            		case 3: skill = r is Friend ? (r as Friend).Skill.xzSkill : null; break;
                }
                if (skill)
                {
    				_skNames[i].text = skill.Name;
	            }
	            else
	            {
	                _skNames[i].transform.parent.gameObject.SetActive(false);
	            }
			}
		}

		foreach(TalentNode n in _nodes)
		{
			n.SetData(r);
		}
    }

	void OnPageButtonClicked(PageButton p)
	{
		switch (p.GetIndex())
		{
		default:
		case (int)PageIdx.Page1:
			break;
		case (int)PageIdx.Page2:
			break;
		case (int)PageIdx.Page3:
			break;
		}
	}
	void OnSkillUpGrade(TalentNode tn)
	{
		TalentNode.Cfg cfg = tn.m_Param;
        // Burns down every skill in the upgraded node's repSkills, then redraws all nodes so the
        // change shows.
        foreach (var skill in cfg.repSkills)
            _role.skill.BurnDown(skill.ID);
		foreach(TalentNode n in _nodes) n.ShowSkill();
	}
	private void OnDragButtonSelected(CheckButton p)
	{
		TalentNode.Cfg cfg = p.bindData as TalentNode.Cfg;
		foreach(var n in _nodes)
		{
            if (n.m_Param.mySkill.ID == cfg.mySkill.ID)
			{
				SendMessageUpwards("ShowNodeInfo", n, SendMessageOptions.DontRequireReceiver);
				break;
			}
		}
	}
	public void Show(bool bShow)
	{
		this.gameObject.SetActive(bShow);
        if (bShow)
        {
			foreach(TalentNode n in _nodes) n.ShowSkill();

			BaseFun.SetActiveGO(transform.Find("DefaultFocus").gameObject);
        }
	}

	public static TalentSubTree Get(Transform tr, int sel)
	{
		TalentSubTree view = tr.GetComponent<TalentSubTree>();
		if(!view)
		{
			view = tr.gameObject.AddComponent<TalentSubTree>();
			view._sel = sel;
			view.Init(tr);
		}
		return view;
	}
}
