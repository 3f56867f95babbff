/*
 * Drives one cell of a talent upgrade panel. Init must run first: it caches the child widgets by
 * name into m_Param and hands the button and config to CheckButton. SetData binds a Role, and
 * ShowSkill then sets the icon, level text and overlays from that role's skill levels. A click
 * spends the role's qi to level the skill and notifies parent objects.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class TalentNode : MonoBehaviour
{
    [Serializable]
    public class Cfg
    {
        public SkillNodeBase mySkill;
        public SkillNodeBase[] repSkills;
        public SkillNodeBase vSkill;
        public int vSkillLevel;
        public SkillNodeBase preSkill;
        public int preSkillLevel;

        [HideInInspector]
        public Button btn;
        [HideInInspector]
        public GameObject bgText;
        [HideInInspector]
        public Image icon;
        [HideInInspector]
        public GameObject bgUnknown;
        [HideInInspector]
        public GameObject bgMax;
        [HideInInspector]
        public GameObject bgBurnDown;
        [HideInInspector]
        public GameObject skLock;
    }
    /// <summary>
    /// Skill references come from the inspector; the hidden widget fields are filled by Init.
    /// </summary>
    public Cfg m_Param;
    [Header("天赋节点")]
    public VideoClip m_VideoClip;

    public bool canView { get; private set; }
    public bool isBurnDown { get; private set; }

    private Role _role;
	/// <summary>
	/// Cached by ShowSkill and read by the click handler, so it reflects the most recent refresh.
	/// </summary>
	bool _isMax;

    public void Init()
	{
        canView = false;
	    isBurnDown = false;

        Transform tr = transform;
        m_Param.btn = GetComponent<Button>();
        // Transform.Find returns null for a missing child name, so each of these children must
        // exist or Init throws.
        m_Param.bgText = tr.Find("bgText").gameObject;
        m_Param.icon = tr.Find("Icon").GetComponent<Image>();
        m_Param.bgUnknown = tr.Find("bgUnKnown").gameObject;
        m_Param.bgMax = tr.Find("bgMax").gameObject;
        m_Param.bgBurnDown = tr.Find("bgBurnDown").gameObject;
        m_Param.skLock = tr.Find("skLock").gameObject;

        CheckButton.Get(m_Param.btn, m_Param);

    }
    public void SetData(Role r)
    {
        _role = r;
        ShowSkill();
    }

    void OnDragButtonClicked(CheckButton p)
    {
        Cfg pp = p.bindData as Cfg;
        // A click does nothing while the burnt, locked or unknown overlay is showing, or at max
        // level.
        if (pp.bgBurnDown.activeSelf || pp.skLock.activeSelf || pp.bgUnknown.activeSelf)
        {

        }
        else if(!_isMax)
        {
            var lv = _role.skill.QueryLevel(pp.mySkill.ID);
            // The cost depends on the current level. For example, 50 qi and a cost of 30 leave 20
            // qi. The cell does not redraw here, so the OnSkillUpGrade receivers in the parents
            // are where a refresh can happen.
            int cost = pp.mySkill.GetUpgradeCost(lv);
            if (_role.m_CurAttr.curQi >= cost)
            {
                _role.m_CurAttr.curQi -= cost;
                pp.mySkill.OnLevelUp(_role);
                SendMessageUpwards("OnSkillUpGrade", this);
            }
            else ResMgr.ShowCenterTip("没有足够的炁");
        }
    }

    public bool CheckLevel()
    {
        // The same pre-skill condition ShowSkill uses to decide whether the lock overlay shows.
        return _role.skill.QueryLevel(m_Param.preSkill.ID) >= m_Param.preSkillLevel;
    }

    public bool CheckCost()
    {
        var lv = _role.skill.QueryLevel(m_Param.mySkill.ID);
        int cost = m_Param.mySkill.GetUpgradeCost(lv);
        return _role.m_CurAttr.curQi >= cost;
    }

    public void ShowSkill()
    {
        Role r = _role;
        SkillNodeBase skNode = m_Param.mySkill;

        isBurnDown = r.skill.IsBurnDown(skNode.ID);
        m_Param.bgBurnDown.SetActive(isBurnDown);

        if (skNode.Icon)
        {
            m_Param.icon.sprite = skNode.Icon;
            m_Param.icon.color = isBurnDown ? Color.gray : Color.white;
        }

        var lvHave = r.skill.QueryLevel(m_Param.mySkill.ID);
        
        if (lvHave < skNode.MaxLevel())
        {
            _isMax = false;
            // Shows current and max level, for example 2/5.
            m_Param.bgText.GetComponentInChildren<Text>(true).text = lvHave + "/" + skNode.MaxLevel();
            bool bRepSkl = r.skill.QueryLevel(m_Param.vSkill.ID) >= m_Param.vSkillLevel;
            // The cell is revealed once the skill is burnt or the vSkill prerequisite level is
            // reached. The lock appears only on a revealed, unburnt cell whose preSkill level is
            // still short.
            canView = isBurnDown || bRepSkl;
            m_Param.bgUnknown.SetActive(!canView);

            m_Param.bgText.SetActive(isBurnDown || bRepSkl);
            m_Param.icon.gameObject.SetActive(isBurnDown || bRepSkl);
            bool bActive = r.skill.QueryLevel(m_Param.preSkill.ID) >= m_Param.preSkillLevel;
            m_Param.skLock.SetActive(!isBurnDown && bRepSkl && !bActive);

            m_Param.bgMax.SetActive(false);
        }
        else
        {
            canView = true;
            _isMax = true;
            m_Param.bgText.GetComponentInChildren<Text>(true).text = "大成";
            m_Param.bgMax.SetActive(true);
            m_Param.bgUnknown.SetActive(!canView);

            m_Param.skLock.SetActive(false);
        }

    }
}
