/*
 * Defines the item data hierarchy. ItemData holds the shared inspector fields, the default tip
 * strings and the use, put-on and take-off hooks. Each subclass (equipment, material, money,
 * special, drug) reports its own subType and type label and overrides the tips and actions it
 * needs. Every action does its item-side work first and then calls CreateFsm, which clones the
 * configured PlayMakerFSM object, hands it the user and the item, and fires an event. Equipment
 * applies its stats with a signed factor, so one routine both adds and removes them; put-on and
 * take-off must be paired for a role's totals to return to where they were.
 */
using System;
using UnityEngine;
using System.Text;

/// <summary>
/// Base for every item definition. Subclasses must supply subType; the virtual hooks default to an
/// empty string, true, or a new FSM.
/// </summary>
public abstract class ItemData : IData
{
    /// <summary>
    /// 功能掩码—用于界面波动的掩码
    /// </summary>
    [Serializable]
    public class Bits
    {
        [Tooltip("可丢弃")]
        public bool CanDiscard = false;
        [Tooltip("可直接使用")]
        public bool CanUse = false;
        [Tooltip("可出售")]
        public bool CanSail = true;
        [Tooltip("可设置快捷使用")]
        public bool CanSetSC = false;

        [Tooltip("入包时有滚动提示")]
        public bool RollTip = true;
        [Tooltip("拾取物品出CenterTip")]
        public bool CenterTipByPickUp = false;
        [Tooltip("宝箱获取物品出CenterTip")]
        public bool CenterTipByBox = true;
        [Tooltip("第一次获得时是否要指引获得物品")]
        public bool ShowInGuide = false;

        [Tooltip("自动设置到药品快捷栏")]
        public bool AutoSetDrugShortCut = false;
    }

    [Header("公有属性")]
    [Tooltip("按物品派生类自动设置，不需要关注")]
    public iType MainType = iType.无;
    [Tooltip("功能掩码位")]
    public Bits BitMask = new Bits();
    [Tooltip("最大数量")]
    public int m_MaxPlex = 99;
    [Tooltip("买入价格")]
    public int m_Price = 0;
    [Tooltip("图标")]
    public Sprite Icon = null;
    [Tooltip("描述")]
    [TextArea(2, 8)]
    public string Content = "伙计们，难道不想说点儿啥？";
    [Tooltip("场景中的显示")]
    public GameObject mapItem = null;
    [Tooltip("行为脚本")]
    public PlayMakerFSM fsm = null;

    /// <summary>
    /// Wraps Name in a Unity rich-text color tag, e.g. "&lt;color=#3f9ebd&gt;Name&lt;/color&gt;".
    /// OnGrowUp builds its messages from this.
    /// </summary>
    public string richName
    {
        get
        {
            return string.Format("<color=#3f9ebd>{0}</color>", Name);
        }
    }

    /// <summary>
    /// Each subclass returns its own iSubType value cast to int. GetTypeString uses the same number
    /// to index its stCon table, so enum values and table order must stay in step.
    /// </summary>
    public abstract int subType { get; }

    //根据数据获取简易描述
    public virtual string GetTip(string connector = " ")
    {
        return string.Empty;
    }
    //给玩家加的属性提示
    public virtual string GetDevTip(Role r)
    {
        return string.Empty;
    }
    //属性
    public virtual string GetDevAttrTip(Role r)
    {
        return string.Empty;
    }
    //技能
    public virtual string GetDevSkillTip(Role r)
    {
        return string.Empty;
    }

    public virtual string GetUsefulTip()
    {
        return string.Empty;
    }

    /// <summary>
    /// By default any role, including null, passes. Equipment and 秘籍 books narrow this to the role
    /// IDs listed in their limit arrays.
    /// </summary>
    public virtual bool CheckStatus(Role r)
    {
        return true;
    }

    /// <summary>
    /// The parameterless form does nothing here. ItemDrugData overrides it to choose a target and
    /// then forward to OnUse(Role).
    /// </summary>
    public virtual void OnUse()
    {
    }

    /// <summary>
    /// r.gameObject is read here, so r must not be null when this base version runs; ItemDrugData
    /// swaps in the team player before calling it. Returns null when no fsm is assigned.
    /// </summary>
    public virtual PlayMakerFSM OnUse(Role r)
    {
        return CreateFsm(r.gameObject,"PLAYER_USEITEM");
    }

    public virtual string GetTypeString()
    {
        return "物品";
    }

    public virtual void OnInertBag()
    {

    }

    public virtual void OnExitBag()
    {

    }

    //装备物品，包描述的物品装备在身上。只处理物品，不影响人物
    public virtual void OnPutOn()
    {
        // Passes this item's ID to bag.Dec. It pairs with the Insert in OnTakeOff, so an equip and
        // unequip round trip hands the item back to the bag.
        Singleton<Team>.Get.bag.Dec(ID);
    }

    /// <summary>
    /// The bag work runs before the put-on FSM is spawned. ItemEquipData applies its role effects
    /// first and then calls this.
    /// </summary>
    public virtual PlayMakerFSM OnPutOn(Role r)
    {
        OnPutOn();

        return CreateFsm(r.gameObject, "PLAYER_PUTON");
    }

    //取下物品，物品从身上装备装备到包中，只处理物品，不影响人物
    public virtual void OnTakeOff()
    {
        // Returns exactly one copy of this item to the bag, tagged with the reason 返包.
        Singleton<Team>.Get.bag.Insert(ID, 1,Bag.Resean.返包);
    }

    public virtual PlayMakerFSM OnTakeOff(Role r)
    {
        OnTakeOff();

        return CreateFsm(r.gameObject, "PLAYER_TAKEOFF");
    }

    public virtual string GetContent()
    {
        return Content;
    }

    //物品状态
    public enum iStatus
    {
        /// <summary>
        /// CheckStatus compares these values directly against r.data.ID, so each value must equal
        /// the ID of the role it stands for.
        /// </summary>
        LISHUO=1,
        XIAOHUI=2,
        LINGWUSI=3,
        LINGER=4,
    }
    //物品大类型
    public enum iType
    {
        /// <summary>
        /// Values run 0 to 7; 无 is the default for MainType until it is assigned.
        /// </summary>
        无 = 0,
        货币类=1,
        特殊类 =2,
        材料类 = 3,
        药品类 = 4,
        装备类 = 5,
        法宝类 = 6,
        投掷类 = 7,
    }

    /// <summary>
    /// Clones the fsm prefab's GameObject on every call, so each use gets its own state machine.
    /// v_User and v_Item are set before SendEvent so the states started by the event can already
    /// read them. Returns null when fsm is unset, and callers pass that null on.
    /// </summary>
    private PlayMakerFSM CreateFsm(GameObject go, string eventName)
    {
        if (fsm)
        {
            var goNew = GameObject.Instantiate(fsm.gameObject);
            var fsmNew = goNew.GetComponent<PlayMakerFSM>();
            BaseFun.SetLocalGameObject(fsmNew, "v_User", go, false);
            BaseFun.SetLocalObject(fsmNew, "v_Item", this, false);
            fsmNew.SendEvent(eventName);
            return fsmNew;
        }
        return null;
    }

}


/// <summary>
/// Equipment and 法宝 items. They add flat attribute modifiers, proficiency nodes that scale with how
/// far the role has developed this item, immunities, a visible model on a bind point, and an
/// optional skill unlocked at full proficiency.
/// </summary>
public class ItemEquipData : ItemData
{
    //子类型定义
    public enum iSubType
    {
        /// <summary>
        /// The order must match stCon below. OnGrowUp treats 武器 on its own and routes every other
        /// subtype to the 法宝 messages.
        /// </summary>
        武器 = 0,
        头饰 = 1,
        衣服 = 2,
        鞋子 = 3,
        饰品 = 4,
        法宝 = 5,
    }

    public enum SpeAttr
    {
        无 = 0,
        装备技能 = 1,
    }

    /// <summary>
    /// 根据熟练度才能激活的属性节点
    /// </summary>
    [Serializable]
    public class DevNode
    {
        /// <summary>
        /// 按熟练度比例 scales the modifier by the proficiency factor. 满熟练度 applies it only at full
        /// proficiency.
        /// </summary>
        public enum eType
        {
            按熟练度比例 = 0,
            满熟练度 = 1,
        }

        //作用方式
        public eType 作用方式 = eType.按熟练度比例;

        public AttrModifier attr;

        /// <summary>
        /// In 按熟练度比例 mode the tip scales with factor, e.g. 0.5 gives half the value. In 满熟练度 mode
        /// nothing shows until factor reaches 1, and then the full value shows.
        /// </summary>
        public string GetTip(float factor)
        {
            if (作用方式 == eType.按熟练度比例)
            {
                return attr.tip(factor);
            }
            if ( factor >= 1.0f )
            {
                return attr.tip(1.0f);
            }
            return string.Empty;
        }

        /// <summary>
        /// factor carries the sign of the call, plus to add and minus to remove. The cast truncates
        /// toward zero on both sides, so param 15 at 0.5 adds 7 and at -0.5 removes 7. In 满熟练度 mode
        /// only exactly 1 or -1 passes, which the clamp in ItemEquipData.ModifyAttr makes possible
        /// once proficiency is full.
        /// </summary>
        public void ModifyAttr(Role r, float factor)
        {
            if (作用方式 == eType.按熟练度比例)
            {
                //按比例
                int val = (int)(attr.param * factor);
                Singleton<Team>.Get.ModifyAttr(r, new AttrModifier[] { new AttrModifier() { aType = attr.aType, param = val } });
            }
            else
            {
                //满熟练度
                if (factor == 1.0f || factor == -1.0f)
                {
                    int val = (int)(attr.param * factor);
                    Singleton<Team>.Get.ModifyAttr(r, new AttrModifier[] { new AttrModifier() { aType = attr.aType, param = val } });
                }
            }
        }

        /// <summary>
        /// 获取熟练度的属性
        /// </summary>
        public int GetAttr(Role r, AttrModifier.Type amt, float factor)
        {
            // Only the node whose aType matches the queried type contributes; every other node
            // adds 0 to GetDevAttr's sum.
            if (amt != attr.aType)
            {
                return 0;
            }

            if ( 作用方式 == eType.按熟练度比例 )
            {
                return (int)(attr.param * factor);    
            }

            if ( factor >= 1.0f )
            {
                return attr.param;
            }
            return 0;
        }
    }

    [Serializable]
    public class Shape
    {
        [Tooltip("外显")]
        public GameObject goShape;
        [Tooltip("绑点")]
        public BindPoint bindPoint = BindPoint.BP_R_Weapon;

        /// <summary>
        /// Destroys every existing child of the bind point before instantiating the model there, so
        /// only one model stays attached. Nothing happens if goShape is unset or the bind point is
        /// not found.
        /// </summary>
        public void SetShape(Role r)
        {
            if  ( goShape )
            {
                //复制
                Transform trBP = BaseFun.GetBP(r.myTr, bindPoint, false);
                if (trBP)
                {
                    BaseFun.DestroyAllChild(trBP);
                    GameObject.Instantiate(goShape, trBP.position, trBP.rotation, trBP);
                }
            }
        }

        /// <summary>
        /// Strips every child of the bind point, whatever put them there. It acts only when goShape
        /// is set, so an item with no model leaves the bind point alone.
        /// </summary>
        public void ClearShape(Role r)
        {
            if (goShape)
            {
                Transform trBP = BaseFun.GetBP(r.myTr, bindPoint, false);
                if (trBP)
                {
                    BaseFun.DestroyAllChild(trBP);
                }
            }
        }
    }
    
    [Header("装备属性")]
    [Tooltip("子类型")]
    public iSubType Type = iSubType.武器;
    [Tooltip("装备外显")]
    public Shape m_Shape = new Shape();
    [Tooltip("装备限制")]
    public iStatus[] m_Limit;
    [Tooltip("属性")]
    public AttrModifier[] m_Attrs;

    [Header("熟练度属性")]
    public int m_DevelopMax = 100;
    public DevNode[] m_DevelopNode;

    [Header("免疫状态")]
    public DBuffState[] m_ImmuneState;
    [Header("免疫Buff")]
    public Buffs.IBuffData[] m_ImmuneBuff;

    [Header("法宝特殊属性")]
    public SpeAttr m_SpecialAttr = SpeAttr.无;
    public SkillNode m_DevelopSkill;

    public override int subType
    {
        get
        {
            return (int)Type;
        }
    }
    //基础生命
    public int Hp
    {
        get
        {
            // Returns the param of the first 生命 entry, ignores any later duplicates, and returns 0
            // when there is none. The stat getters below scan the same way for their own type.
            foreach (AttrModifier amt in m_Attrs)
            {
                if (amt.aType == AttrModifier.Type.生命)
                {
                    return amt.param;
                }
            }
            return 0;
        }
    }
    //武术
    public int Str
    {
        get
        {
            foreach (AttrModifier amt in m_Attrs)
            {
                if (amt.aType == AttrModifier.Type.武术)
                {
                    return amt.param;
                }
            }
            return 0;
        }
    }

    //防御
    public int Def
    {
        get
        {
            foreach (AttrModifier amt in m_Attrs)
            {
                if (amt.aType == AttrModifier.Type.防御)
                {
                    return amt.param;
                }
            }
            return 0;
        }
    }
    /// <summary>
    /// 会心
    /// </summary>
    public int HuiXin
    {
        get
        {
            foreach (AttrModifier amt in m_Attrs)
            {
                if (amt.aType == AttrModifier.Type.会心)
                {
                    return amt.param;
                }
            }
            return 0;
        }
    }
    /// <summary>
    /// 会效
    /// </summary>
    public int HuiXiao
    {
        get
        {
            foreach (AttrModifier amt in m_Attrs)
            {
                if (amt.aType == AttrModifier.Type.会效)
                {
                    return amt.param;
                }
            }
            return 0;
        }
    }
    /// <summary>
    /// 吉运
    /// </summary>
    public int Lucky
    {
        get
        {
            foreach (AttrModifier amt in m_Attrs)
            {
                if (amt.aType == AttrModifier.Type.吉运)
                {
                    return amt.param;
                }
            }
            return 0;
        }
    }
    /// <summary>
    /// 灵力
    /// </summary>
    public int Spirituality
    {
        get
        {
            foreach (AttrModifier amt in m_Attrs)
            {
                if (amt.aType == AttrModifier.Type.灵力)
                {
                    return amt.param;
                }
            }
            return 0;
        }
    }

    public override string GetTypeString()
    {
        // Looks up the label by the numeric subtype, e.g. 鞋子 (3) maps to stCon[3].
        return stCon[(int)Type];
    }

    /// <summary>
    /// Each modifier is prefixed by the connector. With the default space, two modifiers give "装备:
    /// " followed by " tipA tipB"; passing "\n" puts each on its own line.
    /// </summary>
    public override string GetTip(string connector = " ")
    {
        string desc = "装备: ";
        foreach (AttrModifier am in m_Attrs)
        {
            desc += connector + am.tip(1.0f);
        }
        return desc;
    }


    public override string GetDevTip(Role r)
    {
        if ( m_DevelopMax > 0 )
        {
            // The percentage is factor × 100 truncated to an int, so 0.456 shows 45%.
            float factor = r.m_Equip.QueryDevelop(this) / m_DevelopMax;

            return string.Format("<color={1}>熟练: {0}% </color>", (int)(factor*100), BaseFun.RichColor(RC_Type.熟练度的蓝色));
        }
        return string.Empty;
    }
    /// <summary>
    /// Sums GetAttr over every proficiency node for the one attribute type, using the same ratio as
    /// GetDevTip.
    /// </summary>
    public int GetDevAttr(Role r, AttrModifier.Type amt)
    {
        if (m_DevelopMax > 0)
        {
            int val = 0;
            float factor = r.m_Equip.QueryDevelop(this) / m_DevelopMax;

            foreach (DevNode node in m_DevelopNode)
            {
                val += node.GetAttr(r, amt, factor);
            }
            return val;
        }
        return 0;
    }

    /// <summary>
    /// Each node's tip is wrapped in the proficiency color and appended with no separator. A 满熟练度
    /// node below full proficiency still appends an empty colored tag.
    /// </summary>
    public override string GetDevAttrTip(Role r)
    {
        StringBuilder sb = new StringBuilder(string.Empty);
        if (m_DevelopNode.Length > 0)
        {
            float factor = r.m_Equip.QueryDevelop(this) / m_DevelopMax;

            foreach (DevNode node in m_DevelopNode)
            {
                sb.Append(string.Format("<color={1}>{0}</color>", node.GetTip(factor), BaseFun.RichColor(RC_Type.熟练度的蓝色)));
            }
        }

        return sb.ToString();
    }

    /// <summary>
    /// The skill name is shown in dark gold once the role has finished developing the item, and in
    /// grey otherwise, including when r is null. Without a skill this falls back to the base empty
    /// string.
    /// </summary>
    public override string GetDevSkillTip(Role r)
    {
        if (m_DevelopSkill)
        {
            if ( r && r.m_Equip.IsDevelopFinish(this) )
            {
                //亮
                var info = string.Format("<color={0}>领悟:『{1}』</color>", BaseFun.RichColor(RC_Type.附带技能的暗金色), m_DevelopSkill.GetName());
                return info;
            }
            else
            {
                //暗
                return string.Format("<color=grey>领悟:『{0}』</color>", m_DevelopSkill.GetName());
            }
        }

        return base.GetDevSkillTip(r);
    }

    public override bool CheckStatus(Role r)
    {
        // An empty limit list or a null role passes. Otherwise the role's data ID must equal one
        // of the m_Limit values.
        if(m_Limit.Length >0)
        {
            if ( null != r )
            {
                foreach (iStatus limit in m_Limit)
                {
                    if (r.data.ID == (int)limit)
                    {
                        return true;
                    }
                }
                return false;
            }
            else
            {
                return true;
            }
        }
        return true;
    }

    /// <summary>
    /// Order: attach the model, add stats with +1, then let the base decrement the bag and spawn
    /// the put-on FSM.
    /// </summary>
    public override PlayMakerFSM OnPutOn(Role r)
    {
        m_Shape.SetShape(r);
        ModifyAttr(r, 1);
        return base.OnPutOn(r);
    }

    /// <summary>
    /// Mirrors OnPutOn in the same order: remove the model, subtract stats with -1, then return the
    /// item to the bag and spawn the take-off FSM.
    /// </summary>
    public override PlayMakerFSM OnTakeOff(Role r)
    {
        m_Shape.ClearShape(r);
        ModifyAttr(r, -1);
        return base.OnTakeOff(r);
    }

    /// <summary>
    /// Reapplies the item by taking it off and putting it on again, so stats are recomputed with
    /// the current proficiency. The bag sees an Insert followed by a Dec, and up to two FSMs are
    /// spawned whose references are dropped. Afterwards a guide message is shown.
    /// </summary>
    public void OnGrowUp(Role r)
    {
        OnTakeOff(r);
        OnPutOn(r);
        //弹出界面
        if (subType == (int)iSubType.武器 )
        {
            //武器
            if ( m_SpecialAttr == SpeAttr.装备技能 )
            {
                //激活技能
                string info = string.Format(
                    "{2}经过在战斗中的不断磨练，对武器{0}的掌握已炉火纯青，激活技能{1}。", 
                    richName,
                    m_DevelopSkill.richName,
                    r.data.Name
                    );
                ResMgr.UI_GUIDE.InfoGuide(info);
            }
            else
            {
                //普通提升
                string info = string.Format(
                    "{1}经过在战斗中的不断磨练，对武器{0}的掌握已炉火纯青，威力得到大幅提升。",
                    richName,
                    r.data.Name
                    );
                ResMgr.UI_GUIDE.InfoGuide(info);
            }
        }
        else
        {
            //法宝
            switch(m_SpecialAttr)
            {
                // SpeAttr has only 无 and 装备技能, so this switch covers every value.
                case SpeAttr.无:
                    {
                        string info = string.Format(
                         "法宝{0}经过{1}的悉心培养，终于完全成长了。",
                           richName,
                         r.data.Name
                         );
                        ResMgr.UI_GUIDE.InfoGuide(info);
                    }
                    break;
                case SpeAttr.装备技能:
                    {
                        string info = string.Format(
                         "法宝{0}经过{1}的悉心培养，终于完全成长了。激活技能{2}",
                           richName,
                         r.data.Name,
                         m_DevelopSkill.richName
                         );
                        ResMgr.UI_GUIDE.InfoGuide(info);
                    }
                    break;
            }
        }
        
    }

    /// <summary>
    /// Adds or removes stats and immunities only, leaving the model, the bag and the FSMs
    /// untouched.
    /// </summary>
    public void RefrashAttr(Role p, bool puOn)
    {
        //负变正
        ModifyAttr(p, puOn ? 1 : -1);
    }
    
    //计算属性
    private void ModifyAttr(Role r, int factor)
    {
        // Flat modifiers take the integer factor directly, so +1 adds them and -1 removes them.
        foreach (AttrModifier attrMdf in m_Attrs)
        {
            attrMdf.ModifyAttr(r, factor);
        }

        //根据熟练度计算属性
        float devFactor = r.m_Equip.QueryDevelop(this) / m_DevelopMax;
        // The clamp keeps the factor at most 1 when proficiency exceeds m_DevelopMax, so 满熟练度
        // nodes receive exactly ±1. It also stops negative values from flipping the sign.
        devFactor = Mathf.Clamp(devFactor, 0.0f, 1.0f);

        foreach (DevNode node in m_DevelopNode)
        {
            node.ModifyAttr(r, factor * devFactor);
        }
        

        //免疫状态
        foreach (DBuffState ds in m_ImmuneState)
        {
            // The sign of factor decides add or remove; any non-positive factor removes.
            if ( factor > 0 )
            {
                r.m_Buffer.AddImmuneState(ds);
            }
            else
            {
                r.m_Buffer.RemoveImmuneState(ds);
            }
        }

        //免疫Buff
        foreach (Buffs.IBuffData ibd in m_ImmuneBuff)
        {
            if (factor > 0)
            {
                r.m_Buffer.AddImmunBuffer(ibd);
            }
            else
            {
                r.m_Buffer.RemoveImmuneBuffer(ibd);
            }
        }
    }

    /// <summary>
    /// Labels indexed by iSubType; six entries, one per value.
    /// </summary>
    private static readonly string[] stCon = new string[]
    {
        "武器",
        "头饰",
        "衣服",
        "鞋子",
        "饰品",
        "法宝",
    };
}

/// <summary>
/// Material items with a single subtype and a name for the processed product.
/// </summary>
public class ItemMaterialData : ItemData
{
    //子类型定义
    public enum iSubType
    {
        材料 = 0,
    }

    [Header("材料属性")]
    public iSubType Type = iSubType.材料;
    [Tooltip("材料加工后的名字")]
    public string m_ProductName;

    /// <summary>
    /// Always 0, since 材料 is the only subtype.
    /// </summary>
    public override int subType
    {
        get
        {
            return (int)Type;
        }
    }

    public override string GetTypeString()
    {
        return stCon[(int)Type];
    }

    private static readonly string[] stCon = new string[]
   {
        "材料",
   };
}

/// <summary>
/// Currency items. subType is fixed at 0, and there is no GetTypeString override, so the base label
/// 物品 is shown.
/// </summary>
public class ItemMoneyData : ItemData
{
    public const int 铜钱ID = 10290000;

    public override int subType
    {
        get
        {
            return 0;
        }
    }
}

/// <summary>
/// Special items such as books and recipes. They carry role limits, an experience requirement, an
/// unlockable skill, ingredient lists and success, by-product and failure outputs.
/// </summary>
public class ItemSpeData : ItemData
{
    [Serializable]
    public class matNode
    {
        public ItemMaterialData item;
        public int num;
        //入料时间：N秒，如果料始终不入玩家可能会失去这个配方；
        public float timeOut = 10;
    }
    [Serializable]
    public class pdNode
    {
        public ItemData item;
        public int num;
    }
    //子类型定义
    public enum iSubType
    {
        剧情 = 0,
        秘籍 = 1,
        图纸 = 2,
        药方 = 3,
        丹方 = 4,
        酒方 = 5,
        食谱 = 6,
        乐谱 = 7,
        特殊=8,
        炼器=9,
    }

    [Header("特殊属性")]
    [Tooltip("子类型")]
    public iSubType Type = iSubType.秘籍;
    [Tooltip("限定修炼者")]
    public iStatus[] LimitStatus;

    [Tooltip("需要修炼经验")]
    public ExpType expType = ExpType.武经;
    public int expCultivate;

    [Tooltip("获取技能")]
    public SkillNode skill;

    [Tooltip("原料")]
    public matNode[] 主药;
    public matNode[] 辅药;
    public matNode[] 药引;
    public matNode[] 燃料;

    [Tooltip("成功产物")]
    public pdNode succProduct;
    [Tooltip("成功副产物(随机产生)")]
    public pdNode succByproduct;
    [Tooltip("产生副产物的概率(千分比)")]
    [Range(0.0f, 1000.0f)]
    public int byProductRate = 0;
    [Tooltip("失败产物")]
    public pdNode failProduct;

    public override int subType
    {
        get
        {
            return (int)Type;
        }
    }

    public override string GetTypeString()
    {
        return stCon[(int)Type];
    }

    /// <summary>
    /// 秘籍 shows the skill name, or 无 when there is none. 药方 shows the product name and count, or
    /// ??? when no item is set; succProduct itself must exist. Every other subtype shows nothing.
    /// </summary>
    public override string GetTip(string connector = " ")
    {
        if ( Type == iSubType.秘籍 )
        {
            return "习得：\n" + ((null != skill) ? skill.GetName() : "无");
        }
        else if ( Type == iSubType.药方 )
        {
            if ( succProduct.item )
            {
                return string.Format("炼制：\n『<color=red>{0}</color>』x{1}", succProduct.item.Name, succProduct.num);
            }

            return "炼制：\n『<color=red>？？？</color>』";
        }
        return string.Empty;
    }

    /// <summary>
    /// Only 秘籍 is restricted by LimitStatus; every other subtype passes.
    /// </summary>
    public override bool CheckStatus(Role r)
    {
        switch(Type)
        {
            case iSubType.秘籍:
                return BookCheckStatus(r);
        }

        return true;
    }

    private static readonly string[] stCon = new string[]
   {
        "剧情",
        "秘籍",
        "图纸",
        "药方",
        "丹方",
        "酒方",
        "食谱",
        "乐谱",
        "特殊",
        "炼器",
   };
    /// <summary>
    /// Uses the same rule as ItemEquipData.CheckStatus: an empty list or a null role passes,
    /// otherwise the role ID must be listed.
    /// </summary>
    private bool BookCheckStatus(Role r)
    {
        if (LimitStatus.Length >0)
        {
            if (null != r)
            {
                foreach (iStatus limit in LimitStatus)
                {
                    if (r.data.ID == (int)limit)
                    {
                        return true;
                    }
                }
                return false;
            }
            else
            {
                return true;
            }
        }
        return true;
    }

    /// <summary>
    /// The base FSM is spawned before the subtype branch runs. 特殊 and 炼器 also forward to
    /// r.OnUseItem, 秘籍 and 药方 add nothing, and other subtypes only log.
    /// </summary>
    public override PlayMakerFSM OnUse(Role r)
    {
        PlayMakerFSM fsm = base.OnUse(r);
        switch(Type)
        {
            case iSubType.秘籍:
                {
                   
                }
                break;
            case iSubType.药方:
                {
                    
                }
                break;
            case iSubType.特殊:
            case iSubType.炼器:
                r.OnUseItem(this);
                break;
            default:
                Debug.Log("ItemSpeData.OnUse：未定义行为!");
                break;
        }

        return fsm;
    }

    public void OnAdept(float score)
    {
        switch (Type)
        {
            case iSubType.药方:
                {
                    
                }
                break;
            default:
                Debug.Log("ItemSpeData.OnAdept：未定义行为!");
                break;
        }
    }

    /// <summary>
    /// The thresholds are strict, so a score of 95 gives 2, 90 gives 1, and 80 gives 0.
    /// </summary>
    private int GetAttrByScore(float score)
    {
        if (score > 90)
        {
            return 2;
        }
        else if (score > 80)
        {
            return 1;
        }
        return 0;
    }
}


/// <summary>
/// Consumables: healing, state removal, buffs, sword-intent and stamina restoration, permanent stat
/// gains and revival, chosen by subtype.
/// </summary>
public class ItemDrugData :ItemData
{
    //药品子类型
    public enum iSubType
    {
        药材=0,
        //相生相克关系：红在黄前，黄在蓝前，蓝在红前
        红药=1,
        解药 =2,
        酒 = 3,
        食物 = 4,
        符咒 = 5,
        仙药 = 6,
        秘药 = 7,
    }

    [Header("药品属性")]
    [Tooltip("子类型")]
    public iSubType Type = iSubType.药材;
    [Tooltip("全队有效")]
    public bool bTeamUseful = false;
    [Tooltip("作用参数")]
    public int valueParam = 0;
    [Tooltip("解除状态")]
    public DBuffState[] stateUseful;
    [Tooltip("增加属性")]
    public AttrModifier[] modifier;

    [Header("Buff")]
    //使用对象
    public Buffs.IBuffData buff;
    public float duration;

    public override int subType
    {
        get
        {
            return (int)Type;
        }
    }

    public override string GetTypeString()
    {
        return stCon[(int)Type];
    }

    public override string GetTip(string connector = " ")
    {
        switch (Type)
        {
            case iSubType.药材:
            case iSubType.红药:
            case iSubType.解药:
                {
                    // Example: valueParam 50, team-wide, one state X gives "药效:\n全体生命+50\n解X".
                    // With neither healing nor states the tip reads 奇效.
                    if (valueParam <= 0)
                    {
                        if (stateUseful.Length > 0)
                        {
                            return string.Format("药效:\n{0}{1}", bTeamUseful ? "全体" : string.Empty, JieYaoTip());
                        }
                        else
                        {
                            return "药效:\n奇效";
                        }
                    }
                    else
                    {
                        if (stateUseful.Length > 0)
                        {
                            return string.Format("药效:\n{0}{1}\n{2}", bTeamUseful ? "全体" : string.Empty, "生命+" + valueParam, JieYaoTip());
                        }
                        else
                        {
                            return string.Format("药效:\n{0}{1}", bTeamUseful ? "全体" : string.Empty, "生命+" + valueParam);
                        }
                    }
                }
            case iSubType.酒:
                {
                    if (valueParam > 0)
                    {

                        // The arguments are reordered: {2} is the state list, {0} the sword-intent
                        // amount, {1} the duration.
                        return string.Format("酒:\n{2}\n恢复剑意{0}\n剑意{1}秒内不流失", valueParam, duration, JieYaoTip());
                    }
                    else
                    {
                        return "酒:\n奇效";
                    }
                }
            case iSubType.食物:
                {
                    // Depends on ShiWuTip, so buff must be a Buffs.BuffShiWu.
                    return string.Format("食物:\n恢复体力{0}\n{1}", valueParam,ShiWuTip());
                }
            case iSubType.符咒:
                {
                    return string.Format("符咒:\n{0}", JieYaoTip());
                }
            case iSubType.仙药:
                {
                    return string.Format("药效:{0}", XianYaoTip());
                }
            case iSubType.秘药:
                {
                    return string.Format("药效:\n复活、重生");
                }
        }

        return "未知！";
    }

    /// <summary>
    /// Follows the same branches as GetTip but without the heading lines, for compact displays.
    /// </summary>
    public override string GetUsefulTip()
    {
        switch (Type)
        {
            case iSubType.药材:
            case iSubType.红药:
            case iSubType.解药:
                {
                    if (valueParam <= 0)
                    {
                        if (stateUseful.Length > 0)
                        {
                            return string.Format("{0}", JieYaoTip());
                        }
                        else
                        {
                            return "奇效";
                        }
                    }
                    else
                    {
                        if (stateUseful.Length > 0)
                        {
                            if ( valueParam <= 0 && stateUseful.Length <=0 )
                            {
                                return string.Empty;
                            }
                            return string.Format("生命+{0}\n{1}", valueParam, JieYaoTip());
                        }
                        else
                        {
                            return string.Format("{0}", "生命+" + valueParam);
                        }
                    }
                }
            case iSubType.酒:
                {
                    if (valueParam > 0)
                    {
                        
                        return string.Format("{2}\n恢复剑意{0}\n剑意{1}秒内不流失", valueParam, duration, JieYaoTip());
                    }
                    else
                    {
                        return "奇效";
                    }
                }
            case iSubType.食物:
                {
                    return ShiWuTip();
                }
            case iSubType.符咒:
                {
                    return JieYaoTip();
                }
            case iSubType.仙药:
                {
                    return XianYaoTip();
                }
            case iSubType.秘药:
                {
                    return string.Format("复活、重生");
                }
        }

        return "未知！";
    }

    private string JieYaoTip()
    {
        // Builds "解" plus each state tip followed by "、", then drops the last character. States A
        // and B give "解A、B"; with no states the "解" itself is dropped and the result is empty.
        string desc = "解";
        foreach (DBuffState ds in stateUseful)
        {
            desc += DBuffStateTip.tip(ds) +"、";
        }
        
        return desc.Substring(0, desc.Length -1);
    }

    private string XianYaoTip()
    {
        // Each modifier is prefixed by a newline, so the result starts with "\n" and GetTip's
        // "药效:" heading ends up on its own line.
        string desc = string.Empty;
        foreach(AttrModifier am in modifier)
        {
            desc += "\n"+ am.tip(1.0f);
        }
        return desc;

    }

    private string ShiWuTip()
    {
        // Casts buff to Buffs.BuffShiWu to read tiliUP, so food items need that buff type
        // assigned.
        return string.Format("体力恢复+{0}%，持续{1}秒", (buff as Buffs.BuffShiWu).tiliUP, duration);
    }

    /// <summary>
    /// 红药 and 解药 share the label 药品. The order must match iSubType.
    /// </summary>
    private static readonly string[] stCon = new string[]
   {
        "药材",
        "药品",
        "药品",
        "酒",
        "食物",
        "符咒",
        "仙药",
        "秘药",
   };

    public override void OnUse()
    {
        base.OnUse();

        // A team-wide drug passes null as the target; OnUse(Role) swaps in the player only for the
        // FSM, while the healing branches keep the null.
        if (bTeamUseful)
        {
            OnUse(null);
        }
        else
        {
            OnUse(Singleton<Team>.Get.player);
        }
    }

    public override PlayMakerFSM OnUse(Role r)
    {
        PlayMakerFSM fsm = base.OnUse(r ? r : Singleton<Team>.Get.player);

        // Runs once per use, before any effect, whatever the subtype.
        Singleton<Team>.Get.bag.Dec(ID);

        switch (Type)
        {
            case iSubType.药材:
            case iSubType.红药:
            case iSubType.解药:
            case iSubType.符咒:
                {
                    // Only this group and 仙药 pass null for team-wide use; the 酒, 食物 and 秘药
                    // branches act on r itself.
                    if (valueParam > 0)
                    {
                        if (bTeamUseful)
                        {
                            Singleton<Team>.Get.ResumeHpByDrug(null, valueParam);
                        }
                        else
                        {
                            Singleton<Team>.Get.ResumeHpByDrug(r, valueParam);
                        }
                    }
                    if (stateUseful.Length >0)
                    {
                        if (bTeamUseful)
                        {
                            Singleton<Team>.Get.ResumeState(null, stateUseful);
                        }
                        else
                        {
                            Singleton<Team>.Get.ResumeState(r, stateUseful);
                        }
                    }

                    if ( buff )
                    {
                        if (bTeamUseful)
                        {
                            Singleton<Team>.Get.ApplyBuff(null, buff, duration);
                        }
                        else
                        {
                            Singleton<Team>.Get.ApplyBuff(r, buff, duration);
                        }
                    }
                }
                break;
            case iSubType.酒:
                {
                    // Sword-intent points go only to a Player role; the modifiers, state removal
                    // and buff below apply to any role.
                    if ( r is Player )
                    {
                        (r as Player).m_JYTalent.AddSP(valueParam);
                    }
                    if (modifier.Length > 0)
                    {
                        Singleton<Team>.Get.ModifyAttr(r, modifier);
                    }

                    if (stateUseful.Length > 0)
                    {
                        Singleton<Team>.Get.ResumeState(r, stateUseful);
                    }

                    Singleton<Team>.Get.ApplyBuff(r, buff, duration);
                }
                break;
            case iSubType.食物:
                {
                    //先加体力
                    r.m_CurAttr.curVitality += valueParam;
                    Singleton<Team>.Get.ApplyBuff(r, buff, duration);
                }
                break;
            case iSubType.仙药:
                {
                    if (bTeamUseful)
                    {
                        Singleton<Team>.Get.ModifyAttr(null, modifier);
                    }
                    else
                    {
                        Singleton<Team>.Get.ModifyAttr(r, modifier);
                    }
                }
                break;
            case iSubType.秘药:
                {
                    r.OnRelive(true);
                }
                break;
        }

        return fsm;
    }

    /// <summary>
    /// 判断是否能解除对应的状态
    /// </summary>
    public bool Match(Role r)
    {
        if (null == r)
        {
            return false;
        }
        //对象有这个buff状态
        foreach (DBuffState ds in stateUseful)
        {
            if (r.m_Buffer.ContainSState(ds))
            {
                return true;
            }
        }

        return false;
    }
}
