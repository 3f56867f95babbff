/*
 * Keeps a role's skill nodes in six named slots (pugong, roll, skill1, skill2, xzSkill and
 * xpSkill). Init fills the first four from the role's data, and SkillGet and SkillLost put a node
 * into or take it out of the slot chosen by its m_SlotType while also updating the shared
 * _comSkills list. _GetData writes the six slots in a fixed order after the base entries, and
 * _SetData reads the last six entries back, so both methods must keep that order.
 */
using System;
using UnityEngine;
using System.Collections.Generic;



[Serializable]
public class FriendSkill : SkillBase
{
    [SerializeField]
    private SkillNode m_PuGong;

    [SerializeField]
    private SkillNode m_Roll;

    [SerializeField]
    private SkillNode m_Skill1;

    [SerializeField]
    private SkillNode m_Skill2;

    [SerializeField]
    private SkillNode m_xzSkill;

    [SerializeField]
    private SkillNode m_xpSkill;


    public override SkillNode pugong
    {
        get { return m_PuGong; }
    }

    public override SkillNode roll
    {
        get { return m_Roll; }
    }

    public override SkillNode skill1
    {
        get { return m_Skill1; }
    }

    public override SkillNode skill2
    {
        get { return m_Skill2; }
    }

    public SkillNode xzSkill
    {
        get { return m_xzSkill; }
    }

    public SkillNode xpSkill
    {
        get { return m_xpSkill; }
    }

    /// <summary>
    /// Runs base.Init first, then copies four slots from r.data; xzSkill and xpSkill keep whatever
    /// they already held.
    /// </summary>
    public override void Init(Role r)
    {
        base.Init(r);

        m_PuGong = r.data.skillPuGong;

        m_Roll = r.data.skillRoll;

        m_Skill1 = r.data.skill1;

        m_Skill2 = r.data.skill2;
    }

    /// <summary>
    /// A null node is ignored. The level is stored in _comSkills before the node is bound to
    /// _owner. A node that is not a SkillNode is only stored and takes no slot, and a slot type
    /// with no case here changes no field.
    /// </summary>
    public override void SkillGet(SkillNodeBase isk, int level)
    {
        if (null == isk) return;
        SetSkillLevel(_comSkills, isk, level);
        isk.Init(_owner);

        if (isk as SkillNode)
        {
            var sn = isk as SkillNode;
            switch (sn.m_SlotType)
            {
                case SkillNodeBase.SlotType.普攻: m_PuGong = sn; break;
                case SkillNodeBase.SlotType.腾挪: m_Roll = sn; break;
                case SkillNodeBase.SlotType.技能1: m_Skill1 = sn; break;
                case SkillNodeBase.SlotType.技能2: m_Skill2 = sn; break;
                case SkillNodeBase.SlotType.协战: m_xzSkill = sn; break;
                case SkillNodeBase.SlotType.法宝技: m_FabaoSkill = sn; break;
                case SkillNodeBase.SlotType.特殊技: m_xpSkill = sn; break;
            }
        }
    }

    /// <summary>
    /// Removes only the first _comSkills entry whose skillID equals isk.ID. It then clears the slot
    /// for the node's type even if that slot holds a different node.
    /// </summary>
    public override void SkillLost(SkillNodeBase isk)
    {
        var n = _comSkills.Find(n1 => n1.skillID == isk.ID);
        if (n != null) _comSkills.Remove(n);

        if (isk as SkillNode)
        {
            switch ((isk as SkillNode).m_SlotType)
            {
                case SkillNodeBase.SlotType.普攻: m_PuGong = null; break;
                case SkillNodeBase.SlotType.腾挪: m_Roll = null;  break;
                case SkillNodeBase.SlotType.技能1: m_Skill1 = null;  break;
                case SkillNodeBase.SlotType.技能2: m_Skill2 = null;  break;
                case SkillNodeBase.SlotType.协战: m_xzSkill = null;  break;
                case SkillNodeBase.SlotType.法宝技: m_FabaoSkill = null;  break;
                case SkillNodeBase.SlotType.特殊技: m_xpSkill = null;  break;
            }
        }
    }

    /// <summary>
    /// Appends one entry per slot in the order pugong, roll, skill1, skill2, xzSkill, xpSkill. An
    /// empty slot is written as ID 0 with nParam 0, so the count stays six.
    /// </summary>
    protected override void _GetData(List<DevelopAttr> ls)
    {
        base._GetData(ls);
        ls.Add(new DevelopAttr
        {
            ID = m_PuGong ? m_PuGong.ID : 0,
            nParam = m_PuGong ? QueryLevel(m_PuGong.ID) : 0
        });
        ls.Add(new DevelopAttr
        {
            ID = m_Roll ? m_Roll.ID : 0,
            nParam = m_Roll ? QueryLevel(m_Roll.ID) : 0
        });
        ls.Add(new DevelopAttr
        {
            ID = m_Skill1 ? m_Skill1.ID : 0,
            nParam = m_Skill1 ? QueryLevel(m_Skill1.ID) : 0
        });
        ls.Add(new DevelopAttr
        {
            ID = m_Skill2 ? m_Skill2.ID : 0,
            nParam = m_Skill2 ? QueryLevel(m_Skill2.ID) : 0
        });
        ls.Add(new DevelopAttr
        {
            ID = m_xzSkill ? m_xzSkill.ID : 0,
            nParam = m_xzSkill ? QueryLevel(m_xzSkill.ID) : 0
        });
        ls.Add(new DevelopAttr
        {
            ID = m_xpSkill ? m_xpSkill.ID : 0,
            nParam = m_xpSkill ? QueryLevel(m_xpSkill.ID) : 0
        });
    }

    protected override void _SetData(List<DevelopAttr> skList, List<int> bornList)
    {
        base._SetData(skList, bornList);

        // Counts back from the end, so the list needs at least six entries. With ten entries,
        // index 9 feeds the 特殊技 slot and index 4 feeds 普攻, matching the order _GetData wrote.
        int num = skList.Count;
        SkillGet(ResMgr.skillMgr.QuerySkill(skList[num - 1].ID), skList[num - 1].nParam);//特殊技
        SkillGet(ResMgr.skillMgr.QuerySkill(skList[num - 2].ID), skList[num - 2].nParam);//协战
        SkillGet(ResMgr.skillMgr.QuerySkill(skList[num - 3].ID), skList[num - 3].nParam);//技能2
        SkillGet(ResMgr.skillMgr.QuerySkill(skList[num - 4].ID), skList[num - 4].nParam);//技能1
        SkillGet(ResMgr.skillMgr.QuerySkill(skList[num - 5].ID), skList[num - 5].nParam);//腾挪
        SkillGet(ResMgr.skillMgr.QuerySkill(skList[num - 6].ID), skList[num - 6].nParam);//普攻
    }
}
