/*
 * Abstract base for skill components. It holds display data (ID, name, icon, description) and a
 * main category, and subclasses must supply a tip, setup for an actor and level-up behaviour. By
 * default a skill has one level and an upgrade cost of -1.
 */
using UnityEngine;

public abstract class SkillNodeBase : MonoBehaviour
{
    public enum MainType : int
    {
        公共 = 0,
        厥阴 = 1,
        开阳 = 2,
        通微 = 3
    }

    public enum SlotType : int
    {
        无 = -1,
        普攻 = 0,
        /// <summary>
        /// Normal shares the value 0 with 普攻, so the two names compare equal.
        /// </summary>
        Normal = 普攻,
        腾挪 = 1,
        技能1 = 2,
        技能2 = 3,
        法宝技 = 4,
        协战 = 5,
        特殊技 = 6,
        技能3 = 7,
        技能4 = 8,
        技能5 = 9,
        XP技 = 10
    }

    [Header("基础属性")]
    //UI
    public int m_ID;
    public string m_SkillName;
    public Sprite m_Icon;
    [TextArea(3, 6)]
    public string Content = "伙计们，难道不想说点儿啥？";
    public Sprite Icon
    {
        get { return m_Icon; }
    }
    public string Name
    {
        get { return m_SkillName; }
    }
    public string richName
    {
        // Wraps the name in framing characters and a colour tag for rich-text display.
        get { return string.Format("『<color=#eecc4e>{0}</color>』", m_SkillName); }
    }
    public int ID
    {
        get { return m_ID; }
    }
    public MainType m_MainType;

    public string GetName()
    {
        return m_SkillName;
    }
    public bool GetValid(Player p)
    {
        return true;
    }
    public void ConfirmBox(GameObject go)
    {
        
    }
    public abstract string GetTip();

    public abstract void Init(Actor a);
    public abstract void OnLevelUp(Role p);

    public virtual int MaxLevel()
    {
        return 1;
    }
    /// <summary>
    /// Returns -1 for every level; subclasses override this to give real costs.
    /// </summary>
    public virtual int GetUpgradeCost(int level)
    {
        return -1;
    }
}
