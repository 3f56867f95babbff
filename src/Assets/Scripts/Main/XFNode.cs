/*
 * Applies per-level effects of a skill to a Role, with each level's data stored at the same index
 * in three parallel arrays. Init applies the entry for the role's current level, OnLevelUp undoes
 * the current attribute change and records the next level, and the level cap and costs come from
 * the array lengths.
 */
using UnityEngine;

/// <summary>
/// 心法技能
/// </summary>
public class XFNode : SkillNodeBase
{
    [Header("升级技能时修改目标属性")]
    public ANode[] m_ANodes;

	[Header("初始化角色时给目标挂Buff")]
	public BNode[] m_BNodes;

    [Header("空节点，不改变任何属性(只让角色学会对应等级的技能，给别的地方查询用：比如剧情或生活技能)")]
    public NNode[] m_NNodes;

    [System.Serializable]
    public class ANode
    {
        public AttrModifier data;
        [Tooltip("升级技能所需要的炁")]
        public int qiNeed = 100;
    }

	[System.Serializable]
	public class BNode
	{
		public Buffs.IBuffData data;
		[Tooltip("升级技能所需要的炁")]
		public int qiNeed = 100;
	}

    [System.Serializable]
    public class NNode
    {
        [Tooltip("升级技能所需要的炁")]
        public int qiNeed = 100;
    }

    public override void Init(Actor a)
    {
        if (a is Role)
        {
            Init(a as Role);
            return;
        }
        Debug.LogError("该角色不支持心法类技能", a);
    }

    private void Init(Role r)
    {
        // Queried levels are 1-based, so level 1 reads index 0; a queried level of 0 gives -1 and
        // applies nothing.
        int level = r.skill.QueryLevel(m_ID) - 1;
        if(level >= 0)
        {
			if (level < m_ANodes.Length)
			{
				m_ANodes[level].data.ModifyAttr(r, 1);
			}
			if(level < m_BNodes.Length)
			{
				r.m_LastingBuffer.AddBuffer(m_BNodes[level].data, -1f, null, null);
			}
            if (level < m_NNodes.Length)
            {
                Debug.Log("空节点：不做任何事.");
            }
        }
    }

    public override string GetTip()
    {
        return this.Content;
    }

    public override void OnLevelUp(Role r)
    {
        int curLevel = r.skill.QueryLevel(m_ID);
        if (curLevel > 0 && curLevel <= m_ANodes.Length)
        {//修改上一级属性为初始属性
            // Reverses the current level's modifier (factor -1), e.g. curLevel 2 undoes
            // m_ANodes[1].
            m_ANodes[curLevel - 1].data.ModifyAttr(r, -1);
        }
        r.skill.SkillGet(this, curLevel + 1);
    }

    public override int MaxLevel()
    {
		// Lengths 3, 0 and 5 give a maximum level of 5.
		return Mathf.Max(new int[] { m_ANodes.Length, m_BNodes.Length, m_NNodes.Length });
	}

	public override int GetUpgradeCost(int level)
	{
		// The first array long enough wins: with lengths 2 and 4, level 3 returns
		// m_BNodes[3].qiNeed.
		if (level < m_ANodes.Length)
		{
			return m_ANodes[level].qiNeed;
        }
        else if (level < m_BNodes.Length)
        {
            return m_BNodes[level].qiNeed;
        }
        else if (level < m_NNodes.Length)
        {
            return m_NNodes[level].qiNeed;
        }
        // Past every array there is no next level, so -1 is returned.
        return -1;
	}
}
