/*
 * Fills the talent detail panel for one TalentNode with Qi, skill name, tip, requirement and cost
 * lines and a preview video. Init caches the components by child path and SetData stores the role
 * used for the Qi and level lookups, so Show needs both first. A node that cannot be viewed gets
 * placeholder text and a stopped, cleared video.
 */
using UnityEngine;
using UnityEngine.Video;

class TalentInfo
{
    UnityEngine.UI.Text _xiuwei;
    UnityEngine.UI.Text _name;
    UnityEngine.UI.Text _info;
    UnityEngine.UI.Text _needinfo;
    UnityEngine.UI.Text _costinfo;
    VideoPlayer _view;

	public void Init(Transform tr)
	{
		_xiuwei = tr.Find("Qi/Value").GetComponent<UnityEngine.UI.Text>();
        _name = tr.Find("Name").GetComponent<UnityEngine.UI.Text>();
        _info = tr.Find("TipInfo").GetComponent<UnityEngine.UI.Text>();
        _needinfo = tr.Find("NeedInfo").GetComponent<UnityEngine.UI.Text>();
        _costinfo = tr.Find("CostInfo").GetComponent<UnityEngine.UI.Text>();
        _view = tr.Find("View").GetComponent<VideoPlayer>();
    }

    Role _role;
    public void SetData(Role r)
    {
        _role = r;
    }
    public void Show(TalentNode tn)
    {
        if(tn.canView)
        {
	        TalentNode.Cfg cfg = tn.m_Param;
            _xiuwei.text = _role.m_CurAttr.curQi.ToString();
		    _name.text = cfg.mySkill.Name;
            if (tn.isBurnDown)
                _name.text += " <size=20><color=red>[无效]</color></size>";
		    _info.text = cfg.mySkill.GetTip();
		    int curLevel = _role.skill.QueryLevel(cfg.mySkill.ID);
		    // Requirement and cost lines appear only while the skill can still level up, each
		    // colored green or red by CheckLevel or CheckCost.
		    if (curLevel < cfg.mySkill.MaxLevel())
		    {
		    	string preColor = tn.CheckLevel() ? BaseFun.RichColor(RC_Type.满足条件的绿色) : BaseFun.RichColor(RC_Type.不满足条件的红色);
		    	string postTip = BaseFun.GetSkillLevelString(cfg.preSkill, cfg.preSkillLevel);
		    	_needinfo.text = string.Format("<color={2}>需要：【{0}】{1}</color>", cfg.preSkill.Name, postTip, preColor);

		    	preColor = tn.CheckCost() ? BaseFun.RichColor(RC_Type.满足条件的绿色) : BaseFun.RichColor(RC_Type.不满足条件的红色);
		    	// The cost shown is for the upgrade from curLevel, the role's current level of
		    	// this skill.
		    	_costinfo.text = string.Format("<color={1}>消耗炁：{0}</color>", cfg.mySkill.GetUpgradeCost(curLevel), preColor);
            }
            else
            {
		    	_needinfo.text = string.Empty;
	    		_costinfo.text = string.Empty;
            }

            _view.clip = tn.m_VideoClip;
            _view.Play();
        }
		else
		{
			_name.text = "未知";
			_info.text = "未知";
			_needinfo.text = "需要：【未知】";
			_costinfo.text = "消耗炁：未知";
	        _view.Stop();
            _view.clip = null;
        }
    }
}
