/*
 * Shows the bound player's skills for the current filter as rows cloned from a template, and
 * reports the selected skill to ancestor objects. Get attaches the component to the scroll view's
 * content and runs Init, which detaches the first child as a hidden template. Show only bumps a
 * refresh counter, and the next Update sees it differ from the saved copy and rebuilds the rows
 * through InitShow. After that, every frame each Node repaints its icon and name from its skill,
 * and an empty result is shown as one placeholder row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SkillList : UnityEngine.EventSystems.UIBehaviour, IPage {
    private ScrollRect _sr;
    /// <summary>
    /// Set by SetPlayer; stays null when the given Role is not a Player, and the list then shows
    /// only the placeholder row.
    /// </summary>
    private Player _bindPlayer;
    public SkillNodeBase.MainType filter { get; set; }
    public PageButton page { get; set; }
    public Selectable leftSelecable { get; set; }

    private Transform m_pTemplate;
    /// <summary>
    /// Show increments m_RefrashCount and InitShow copies it into m_RefrashCountBak, so several
    /// Show calls before one Update still cause a single rebuild.
    /// </summary>
    private int m_RefrashCount;
    private int m_RefrashCountBak;

    void Init(ScrollRect sr)
    {
        _bindPlayer = null;
        _sr = sr;
        RectTransform tr = _sr.content;
        m_pTemplate = tr.GetChild(0);
        CheckButton.Get(m_pTemplate.Find("Button").GetComponent<Button>(), null);
        m_pTemplate.gameObject.SetActive(false);
        // Moving the template up to the content's parent keeps it out of the children that
        // InitShow destroys.
        m_pTemplate.SetParent(m_pTemplate.parent.parent);
        m_pTemplate.name = "ItemTemplate";
        m_RefrashCountBak = 0;
        m_RefrashCount = 0;
    }
    void InitShow()
    {
        m_RefrashCountBak = m_RefrashCount;
        RectTransform sc = _sr.content;
        BaseFun.DestroyAllChild(sc);

        //是否存在技能
        List<SkillNode> nodes = _bindPlayer ? _bindPlayer.m_Skill.QuerySkills(filter) : null;
        // Working on a copy means the Add(null) below never touches the list QuerySkills returned.
        List<SkillNode> dataSource = nodes != null ? new List<SkillNode>(nodes) : null;
        //剔除 Null
        if(dataSource != null && dataSource.Count > 0)
        {
            List<SkillNode> withNulls = dataSource;
            dataSource = new List<SkillNode>();
            withNulls.ForEach(x=>{
                if(x) dataSource.Add(x);
            });
        }
        //为NULL时
        if (dataSource == null || dataSource.Count == 0)
        {
            if (dataSource == null) dataSource = new List<SkillNode>();
            // A single null entry becomes one row that Node.Update draws with placeholder text and
            // a hidden icon, so there is always a row to select.
            dataSource.Add(null);
        }

        //设置大小
        BaseFun.SetHgtByGridGroup(sc.GetComponent<RectTransform>(), sc.GetComponent<GridLayoutGroup>(), dataSource.Count);

        m_Nodes.Clear();
        //初始化列表
        Selectable firstObj = null;
        for (int i = 0; i < dataSource.Count; i++)
        {
            var curData = dataSource[i];
            string key = string.Format("Item ({0})", i);
            var go = GameObject.Instantiate(m_pTemplate);
            go.name = key;
            go.SetParent(sc);
            go.gameObject.SetActive(true);
            go.localScale = Vector3.one;
            CheckButton db = CheckButton.Get(go.Find("Button").GetComponent<Button>(), curData);
            // Rows are keyed by their CheckButton so the selection callbacks, which receive the
            // button, can find the row's skill.
            m_Nodes.Add(db, new Node(db, go, curData));
            firstObj = db.button;
        }

        //选中第一个
        if(dataSource.Count > 0)
        {
            // dataSource has at least one entry here, so this picks the first entry of m_Nodes,
            // reports its skill (possibly null) upward and gives its button focus.
            var db = m_Nodes.Keys.First();
            OnDragButtonSelected(db);
            BaseFun.SetActiveGO(db.button.gameObject);
        }
    }
    /// <summary>
    /// Binds one row's background, icon and name, found by child path under the row's Button, to a
    /// skill.
    /// </summary>
    class Node {
        CheckButton _db;
        Image _iconSprite;
        Image _bgImage;
        Text _nameText;
        SkillNodeBase _pdata;

        public Node(CheckButton db, Transform tr, SkillNodeBase data)
        {
            _db = db;
            _bgImage = tr.Find("Button/bg").GetComponent<Image>();
            _iconSprite = tr.Find("Button/Icon").GetComponent<Image>();
            _nameText = tr.Find("Button/Name").GetComponent<Text>();
            _pdata = data;
        }
        public SkillNodeBase data {
            get { return _pdata; }
        }
        public void Update()
        {
            if (_pdata)
            {
                _bgImage.gameObject.SetActive(true);
                _iconSprite.gameObject.SetActive(true);
                _iconSprite.sprite = _pdata.Icon;
                _nameText.text = _pdata.Name;
            }
            else
            {
                _bgImage.gameObject.SetActive(false);
                _iconSprite.gameObject.SetActive(false);
                _nameText.text = "无";
            }
        }
    }
    Dictionary<CheckButton, Node> m_Nodes = new Dictionary<CheckButton, Node>();

    bool CheckStatus(SkillNodeBase item)
    {
        return item.GetValid(_bindPlayer);
    }

    void Update()
    {
        if (m_RefrashCountBak != m_RefrashCount) InitShow();
        foreach (Node n in m_Nodes.Values)
        {
            n.Update();
        }
    }
    void Refresh()
    {
        ++m_RefrashCount;
    }
    /// <summary>
    /// Sends the row's skill to ancestors as OnSelSkill; a button missing from m_Nodes is logged as
    /// an error instead.
    /// </summary>
    void OnDragButtonSelected(CheckButton p)
    {
        if(p)
        {
            if (m_Nodes.ContainsKey(p))
            {
                var curData = m_Nodes[p].data;
                base.SendMessageUpwards("OnSelSkill", curData);
            }
            else
            {
                Debug.LogError("技能列表中不存在选中的技能:" + p, p);
            }

        }
    }
    void OnDragButtonClicked(CheckButton p)
    {
        SkillNodeBase sn = p.bindData as SkillNodeBase;
        if(sn)
        {
            sn.ConfirmBox(base.gameObject);
        }
    }
    //! 构造
    public static SkillList Get(ScrollRect go)
    {
        SkillList ret = go.content.GetComponent<SkillList>();
        if (!ret)
        {
            ret = go.content.gameObject.AddComponent<SkillList>();
            ret.Init(go);
        }
        return ret;
    }
    void IPage.Show()
    {
        this.gameObject.SetActive(true);
        this.Refresh();
    }

    void IPage.Hide()
    {
        this.gameObject.SetActive(false);
    }

    public void SetPlayer(Role p)
    {
        _bindPlayer = p as Player;
    }
}
