/*
 * Player skill bookkeeping built on SkillBase. Slot skills come from the owning Player, and
 * SkillGet and SkillLost route skills by m_MainType into per-type level lists, the common list or
 * the 法宝技 slot. A set of burned-down IDs is kept beside them. _GetData appends blocks tagged 1, 2
 * and 3 after the base block, and _SetData walks that same layout back, so the two must change
 * together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PlayerSkill : SkillBase
{

    /// <summary>
    /// Level lists for 厥阴, 开阳 and 通微 skills, searched by QueryLevel and Exist and written out by
    /// _GetData. Init creates them, so it must run before any other call.
    /// </summary>
    private List<Node> _jySkills;
    private List<Node> _kySkills;
    private List<Node> _twSkills;


    /// <summary>
    /// Slot skills are not stored here; they are read live from the owning Player's tal.
    /// </summary>
    public override SkillNode pugong
    {
        get { return owner.tal.pugong; }
    }

    public override SkillNode roll
    {
        get { return owner.tal.roll; }
    }

    public override SkillNode skill1
    {
        get { return owner.tal.skill1; }
    }

    public override SkillNode skill2
    {
        get { return owner.tal.skill2; }
    }

    /// <summary>
    /// Holds IDs marked by BurnDown. Duplicates collapse, and _SetData replaces the whole set from
    /// the saved list.
    /// </summary>
    public HashSet<int> _skillBurnDown;

    /// <summary>
    /// Set true by each SkillGet and SkillLost call; in this class only Init resets it.
    /// </summary>
    public bool hasModified { get; set; }

    private Player owner { get { return _owner as Player; } }

    public override void Init(Role r)
    {
        base.Init(r);
        hasModified = false;

        _jySkills = new List<Node>();
        _kySkills = new List<Node>();
        _twSkills = new List<Node>();
        _skillBurnDown = new HashSet<int>();
    }

    public override void SkillGet(SkillNodeBase isk,int level)
    {
        if (null == isk) return;

        // node is null when isk is not a SkillNode, and the 厥阴 branch tests it before passing it
        // on.
        SkillNode node = isk as SkillNode;
        switch (isk.m_MainType)
        {
            case SkillNodeBase.MainType.厥阴:
                SetSkillLevel(_jySkills ,isk,level);
                if(node)
                    owner.m_JYTalent.SkillGet(node);
                break;
            case SkillNodeBase.MainType.开阳:
                break;
            case SkillNodeBase.MainType.通微:
                break;
            case SkillNodeBase.MainType.公共:
                // A common 法宝技 skill fills the single fabao slot, replacing any earlier one,
                // instead of getting a level entry.
                if (node.m_SlotType == SkillNodeBase.SlotType.法宝技)
                {
                    m_FabaoSkill = node;
                }
                else
                {
                    SetSkillLevel(_comSkills, isk, level);
                }
                break;
            default:
                break;
        }
        hasModified = true;
        isk.Init(owner);
    }

    public override void SkillLost(SkillNodeBase skill)
    {
        hasModified = true;
        // Only common skills are removed here; losing a skill of any other type just marks the
        // data modified.
        if (skill.m_MainType == SkillNodeBase.MainType.公共)
        {
            if (skill as SkillNode != null && (skill as SkillNode).m_SlotType == SkillNodeBase.SlotType.法宝技)
            {
                m_FabaoSkill = null;
            }
            else
            {
                var n = _comSkills.Find(n1 => n1.skillID == skill.ID);
                if(null != n) _comSkills.Remove(n);
            }
        }
    }

    public override int QueryLevel(int id)
    {
        // The skill's m_MainType picks which list to search, and an ID missing from that list
        // reports level 0. Types other than the three listed fall back to the common list in
        // SkillBase.
        SkillNodeBase skill = ResMgr.skillMgr.QuerySkill(id);
        if (null == skill)
        {
            Debug.LogError("no skill:" + id);
        }
        switch (skill.m_MainType)
        {
            case SkillNodeBase.MainType.厥阴:
                Node n1 = _jySkills.Find(n => n.skillID == id);
                return n1 != null ? n1.level : 0;
            case SkillNodeBase.MainType.开阳:
                Node n2 = _kySkills.Find(n => n.skillID == id);
                return n2 != null ? n2.level : 0;
            case SkillNodeBase.MainType.通微:
                Node n3 = _twSkills.Find(n => n.skillID == id);
                return n3 != null ? n3.level : 0;
        }
        return base.QueryLevel(id);
    }


    public override bool Exist(int id)
    {
        SkillNodeBase skill = ResMgr.skillMgr.QuerySkill(id);
        switch (skill.m_MainType)
        {
            case SkillNodeBase.MainType.厥阴:
                Node n1 = _jySkills.Find(n => n.skillID == id);
                return n1 != null && n1.level > 0;
            case SkillNodeBase.MainType.开阳:
                Node n2 = _kySkills.Find(n => n.skillID == id);
                return n2 != null && n2.level > 0;
            case SkillNodeBase.MainType.通微:
                Node n3 = _twSkills.Find(n => n.skillID == id);
                return n3 != null && n3.level > 0;
            default: return base.Exist(id);
        }
    }

    public override bool IsBurnDown(int id)
    {
        return _skillBurnDown.Contains(id);
    }

    public override void BurnDown(int id)
    {
        _skillBurnDown.Add(id);
    }

    public void ClearBurnDown()
    {
        _skillBurnDown.Clear();
    }

    protected override void _GetData(List<DevelopAttr> ls)
    {
        base._GetData(ls);

        // Block 1 header: its nParam is the block length, five for the header plus the four slot
        // entries below, plus one per 厥阴 skill, so 3 skills give 8.
        ls.Add(new DevelopAttr { ID = 1, nParam = _jySkills.Count + 5 });
        // The four slot skills from m_JYTalent follow in fixed order, each written with ID 0 when
        // its slot is empty.
        ls.Add(new DevelopAttr
        {
            ID = owner.m_JYTalent.m_PuGong ? owner.m_JYTalent.m_PuGong.ID : 0,
            nParam = 1
        });
        ls.Add(new DevelopAttr
        {
            ID = owner.m_JYTalent.roll ? owner.m_JYTalent.roll.ID : 0,
            nParam = 1
        });
        ls.Add(new DevelopAttr
        {
            ID = owner.m_JYTalent.skill1 ? owner.m_JYTalent.skill1.ID : 0,
            nParam = 1
        });
        ls.Add(new DevelopAttr
        {
            ID = owner.m_JYTalent.skill2 ? owner.m_JYTalent.skill2.ID : 0,
            nParam = 1
        });
        foreach (var i in _jySkills)
        {
            ls.Add(new DevelopAttr { ID = i.skillID, nParam = i.level });
        }

        // Blocks 2 and 3 have only a one-entry header before their skills, so their lengths are
        // the skill count plus 1.
        ls.Add(new DevelopAttr { ID = 2, nParam = _kySkills.Count + 1 });
        foreach (var i in _kySkills)
        {
            ls.Add(new DevelopAttr { ID = i.skillID, nParam = i.level });
        }
        ls.Add(new DevelopAttr { ID = 3, nParam = _twSkills.Count + 1 });
        foreach (var i in _twSkills)
        {
            ls.Add(new DevelopAttr { ID = i.skillID, nParam = i.level });
        }
    }


    protected override void _GetBurnData(List<int> bornList)
    {
        base._GetBurnData(bornList);
        foreach (var i in _skillBurnDown)
        {
            bornList.Add(i);
        }
    }

    protected override void _SetData(List<DevelopAttr> skList, List<int> bornList)
    {
        base._SetData(skList, bornList);

        // The base block's header nParam is its length, so block 1 starts here. With two common
        // skills the base block spans entries 0 to 3, and index is 4.
        int index = skList[0].nParam;
        if (skList[index].ID == 1)
        {//厥阴
            _jySkills.Clear();
            // Skill entries start five past the header, so with nParam 8 the loop reads index+5 to
            // index+7 and skips the slot entries.
            int i = 5;
            while (i < skList[index].nParam)
            {
                int cIndex = index + i;
                SkillGet(ResMgr.skillMgr.QuerySkill(skList[cIndex].ID), skList[cIndex].nParam);
                i++;
            }
            // The four slot entries at index+1 to index+4 are replayed after the skill list, each
            // with its saved nParam of 1.
            SkillGet(ResMgr.skillMgr.QuerySkill(skList[index+1].ID), skList[index + 1].nParam);
            SkillGet(ResMgr.skillMgr.QuerySkill(skList[index+2].ID), skList[index + 2].nParam);
            SkillGet(ResMgr.skillMgr.QuerySkill(skList[index+3].ID), skList[index + 3].nParam);
            SkillGet(ResMgr.skillMgr.QuerySkill(skList[index+4].ID), skList[index + 4].nParam);
        }
        else
        {
            Debug.LogError("厥阴技能损坏！");
        }

        // Adding the block length jumps to the next header, for example 4 + 8 = 12 for block 2.
        index += skList[index].nParam;
        if (skList[index].ID == 2)
        {//开阳
            _kySkills.Clear();
            int i = 1;
            while (i < skList[index].nParam)
            {
                int cIndex = index + i;
                SkillGet(ResMgr.skillMgr.QuerySkill(skList[cIndex].ID), skList[cIndex].nParam);
                i++;
            }
        }
        else
        {
            Debug.LogError("开阳技能损坏！");
        }

        index += skList[index].nParam;
        if (skList[index].ID == 3)
        {//通微
            _twSkills.Clear();
            int i = 1;
            while (i < skList[index].nParam)
            {
                int cIndex = index + i;
                SkillGet(ResMgr.skillMgr.QuerySkill(skList[cIndex].ID), skList[cIndex].nParam);
                i++;
            }
        }
        else
        {
            Debug.LogError("通微技能损坏！");
        }

        // The burned-down set is replaced by the saved IDs, not merged with them.
        _skillBurnDown.Clear();
        bornList.ForEach(n => {
            _skillBurnDown.Add(n);
        });
    }
}
