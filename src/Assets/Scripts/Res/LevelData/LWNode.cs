/*
 * A skill node whose levels come from an array of entries, each holding a further skill node and
 * the qi needed to upgrade. Levelling up raises this node by one level and then grants the entry
 * for the new level at level 1.
 */
using UnityEngine;

public class LWNode : SkillNodeBase
{
    [System.Serializable]
    public class SNode
    {
        public SkillNode data;
        [Tooltip("升级技能所需要的炁")]
        public int qiNeed = 100;
    }
    [Header("领悟属性")]
    [Tooltip("升级技能时改变技能")]
    public SNode[] m_SNodes;

    public override void Init(Actor a)
    {

    }

    public override string GetTip()
    {
        return Content;
    }

    public override void OnLevelUp(Role r)
    {
        int lv = r.skill.QueryLevel(m_ID);

        r.skill.SkillGet(this, lv + 1);

        // At new level 1, entry 0 is granted. Once the level passes the array length, nothing
        // extra is granted.
        int idx = r.skill.QueryLevel(m_ID) - 1;
        if (idx < m_SNodes.Length)
        {
            SkillNode sn = m_SNodes[idx].data;
            r.skill.SkillGet(sn, 1);
        }
    }

    public override int MaxLevel()
    {
        return m_SNodes.Length;
    }
    public override int GetUpgradeCost(int level)
    {
        if (level < m_SNodes.Length)
            return m_SNodes[level].qiNeed;
        return -1;
    }
}
