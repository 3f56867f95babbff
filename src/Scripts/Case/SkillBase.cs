/*
 * Shared skill bookkeeping for a Role: a list of common skill levels, one fabao skill, the chain
 * of basic-attack steps and a save format. GetData and SetData call the virtual _GetData and
 * _SetData. Subclasses extend these by appending blocks after the common one, and each block
 * starts with a header whose nParam is the block's length.
 */
using System.Collections.Generic;
using System.Linq;


public abstract class SkillBase
{

    public class Node
    {
        public int skillID;
        public int level;
        public Node(int id, int level)
        {
            this.skillID = id;
            this.level = level;
        }
    }

    #region ISkill

    public abstract SkillNode pugong { get; }

    /// <summary>
    /// Each further attack step is the previous step's m_Next, so the chain yields null from the
    /// first empty link onward.
    /// </summary>
    public virtual SkillNode pugong2
    {
        get{ return pugong ? pugong.m_Next : null; }
    }

    public virtual SkillNode pugong3
    {
        get { return pugong2 ? pugong2.m_Next : null; }
    }

    public virtual SkillNode pugong4
    {
        get { return pugong3 ? pugong3.m_Next : null; }
    }

    public abstract SkillNode roll { get; }

    public abstract SkillNode skill1 { get; }

    public abstract SkillNode skill2 { get; }
    
    public SkillNode fabaoSkill { get { return m_FabaoSkill; } }
    #endregion

    protected SkillNode m_FabaoSkill;
    protected Role _owner;
    public virtual void Init(Role r) {
        _owner = r;
    }

    public abstract void SkillGet(SkillNodeBase isk,int level);

    public abstract void SkillLost(SkillNodeBase skill);

    protected List<Node> _comSkills = new List<Node>();

    public virtual int QueryLevel(int id)
    {
        Node node = _comSkills.Find(n => n.skillID == id);
        if (null != node)
        {
            return node.level;
        }
        return 0;
    }

    public virtual bool IsBurnDown(int id)
    {
        return false;
    }

    public virtual bool Exist(int id)
    {
        Node node = _comSkills.Find(n => n.skillID == id);
        return node != null && node.level > 0;
    }

    public List<SkillNode> QuerySkills(SkillNodeBase.MainType type)
    {
        // Scans every skill known to ResMgr.skillMgr and keeps those of the given type that Exist
        // accepts, so an override of Exist changes this result.
        return ResMgr.skillMgr.m_Items.Select(i => ResMgr.QuerySkill(i.id) as SkillNode).Where(sk => sk && sk.m_MainType == type && Exist(sk.ID)).ToList();
    }

    protected void SetSkillLevel(List<Node> skList,SkillNodeBase sk, int level)
    {
        // Updates the level in place when the ID is already listed, so each ID appears at most
        // once.
        Node sn = skList.Find(n => n.skillID == sk.ID);
        if (null != sn)
        {
            sn.level = level;
        }
        else
        {
            skList.Add(new Node(sk.ID, level));
        }
    }

    public virtual void BurnDown(int id)
    {
        
    }

    public void SetData(List<DevelopAttr> skList = null, List<int> bornList = null)
    {
        // A null skList leaves the current data untouched.
        if (null != skList)
        {
            _SetData(skList, bornList);
        }
    }

    protected virtual void _SetData(List<DevelopAttr>skList,List<int> bornList)
    {
        int index = 0;
        if (skList[index].ID == 0)
        {//公共
            _comSkills.Clear();
            int i = 1;
            // The loop reads entries 1 to nParam-1. That range includes the fabao entry at 1, so
            // the fabao skill is restored through SkillGet like the common skills.
            while (i < skList[index].nParam)
            {
                int cIndex = index + i;
                SkillGet(ResMgr.skillMgr.QuerySkill(skList[cIndex].ID), skList[cIndex].nParam);
                i++;
            }
        }
        else
        {
            UnityEngine.Debug.LogError("公共技能数据损坏!");
        }
    }

    public List<DevelopAttr> GetData()
    {
        List<DevelopAttr> ls = new List<DevelopAttr>();
        _GetData(ls);
        return ls;
    }

    protected virtual void _GetData(List<DevelopAttr> ls)
    {
        // The header length counts the header, the fabao entry and one entry per common skill, so
        // 2 skills give 4.
        ls.Add(new DevelopAttr { ID = 0, nParam = _comSkills.Count + 2 });
        ls.Add(new DevelopAttr
        {
            ID = m_FabaoSkill ? m_FabaoSkill.ID : 0,
            nParam = 1
        });
        foreach (var i in _comSkills)
        {
            ls.Add(new DevelopAttr { ID = i.skillID, nParam = i.level });
        }
    }

    public List<int> GetBurnData()
    {
        List<int> ls = new List<int>();
        _GetBurnData(ls);
        return ls;
    }

    protected virtual void _GetBurnData(List<int> bornList)
    {
        
    }
}
