/*
 * Equipment slots and develop progress for a Role. EquipBase defines six abstract slot properties
 * and implements putting on and taking off through GetSlot, SetSlot and ClearSlot, calling each
 * item's OnTakeOff and OnPutOn with the owner. It also keeps develop progress per item ID. Equip
 * backs the slots with serialized fields, saves and restores them as a six-entry ID list, and
 * builds stat comparison strings. Foster is a standalone progress table whose second OnAddExp
 * reports gathering experience to the UI. Init must set the owner before any put-on, take-off or
 * develop call.
 */
using System.Collections.Generic;
using UnityEngine;

///<summary>
/// 装备穿戴和卸下
///</summary>
public abstract class EquipBase
{
    ///<summary>
    /// 武器
    ///</summary>
    public abstract ItemEquipData weapon { get; set; }
    ///<summary>
    /// 头饰
    ///</summary>
    public abstract ItemEquipData helmet { get; set; }
    ///<summary>
    /// 衣服
    ///</summary>
    public abstract ItemEquipData armour { get; set; }
    ///<summary>
    /// 鞋子
    ///</summary>
    public abstract ItemEquipData shoes { get; set; }
    ///<summary>
    /// 饰品
    ///</summary>
    public abstract ItemEquipData jewelry { get; set; }
    ///<summary>
    /// 法宝
    ///</summary>
    public abstract ItemEquipData fabao { get; set; }

    /// <summary>
    /// Returns slot item IDs in the order SetData reads them back.
    /// </summary>
    public abstract List<int> GetData();

    protected Role _owner;

    /// <summary>
    /// Develop progress per item ID; 法宝 items are read elsewhere by QueryDevelop.
    /// </summary>
    protected Dictionary<int, float> _equipDevAttrs = new Dictionary<int, float>();
    protected EquipBase()
    {

    }

    ///<summary>
    /// 初始化
    ///</summary>
    public virtual void Init(Role p)
    {
        _owner = p;
    }
    ///<summary>
    /// 穿上装备
    ///</summary>
    public void PutOn(ItemEquipData item)
    {
        // SetSlot stores the new item and hands back the previous occupant. That item is taken off
        // before the new one is put on, so the old item's effects are removed first. An item whose
        // type matches none of the six slots is not stored, yet OnPutOn still runs.
        var t = SetSlot(item);
        if (t)
        {
            t.OnTakeOff(_owner);
        }
        item.OnPutOn(_owner);
    }
    public void Clear()
    {
        // Empties all six slots in a fixed order, calling OnTakeOff for each occupied one.
        TakeOff(ItemEquipData.iSubType.武器);
        TakeOff(ItemEquipData.iSubType.头饰);
        TakeOff(ItemEquipData.iSubType.衣服);
        TakeOff(ItemEquipData.iSubType.鞋子);
        TakeOff(ItemEquipData.iSubType.饰品);
        TakeOff(ItemEquipData.iSubType.法宝);
    }
    ///<summary>
    /// 脱下装备
    ///</summary>
    public void TakeOff(ItemEquipData.iSubType subType)
    {
        // The slot is cleared by the item's own Type rather than by the subType argument, and
        // OnTakeOff runs after the slot is already empty.
        var t = GetSlot(subType);
        if (t)
        {
            ClearSlot(t.Type);
            t.OnTakeOff(_owner);
        }
    }
    ///<summary>
    /// 得到装备槽
    ///</summary>
    public ItemEquipData GetSlot(ItemEquipData.iSubType subType)
    {
        // Unknown subtypes yield null, the same as an empty slot.
        switch (subType)
        {
            case ItemEquipData.iSubType.武器: return weapon;
            case ItemEquipData.iSubType.头饰: return helmet;
            case ItemEquipData.iSubType.衣服: return armour;
            case ItemEquipData.iSubType.鞋子: return shoes;
            case ItemEquipData.iSubType.饰品: return jewelry;
            case ItemEquipData.iSubType.法宝: return fabao;
        }
        return null;
    }
    ///<summary>
    /// 清空装备槽
    ///</summary>
    void ClearSlot(ItemEquipData.iSubType subType)
    {
        switch (subType)
        {
            case ItemEquipData.iSubType.武器: weapon = null; break;
            case ItemEquipData.iSubType.头饰: helmet = null; break;
            case ItemEquipData.iSubType.衣服: armour = null; break;
            case ItemEquipData.iSubType.鞋子: shoes = null; break;
            case ItemEquipData.iSubType.饰品: jewelry = null; break;
            case ItemEquipData.iSubType.法宝: fabao = null; break;
        }
    }
    ///<summary>
    /// 设置装备槽
    ///</summary>
    protected ItemEquipData SetSlot(ItemEquipData item)
    {
        ItemEquipData t = null;
        switch (item.Type)
        {
            case ItemEquipData.iSubType.武器: { t = weapon; weapon = item; break; }
            case ItemEquipData.iSubType.头饰: { t = helmet; helmet = item; break; }
            case ItemEquipData.iSubType.衣服: { t = armour; armour = item; break; }
            case ItemEquipData.iSubType.鞋子: { t = shoes; shoes = item; break; }
            case ItemEquipData.iSubType.饰品: { t = jewelry; jewelry = item; break; }
            case ItemEquipData.iSubType.法宝: { t = fabao; fabao = item; break; }
            default: break;
        }
        return t;
    }

    /// <summary>
    /// Progress changes between two RefrashAttr calls: the false call runs with the old value and
    /// the true call with the new one. Example: with m_DevelopMax 100, stored 95 and v 10, min(105,
    /// 100) = 100 is stored, which finishes development and calls OnGrowUp. A first entry stores v
    /// without the cap. Zero or negative v, or an item already finished, changes nothing.
    /// </summary>
    protected void _AddDevelop(ItemEquipData item, int v)
    {
        if (v > 0 && !IsDevelopFinish(item))
        {
            item.RefrashAttr(_owner, false);
            if (_equipDevAttrs.ContainsKey(item.ID))
            {
                _equipDevAttrs[item.ID] = Mathf.Min(_equipDevAttrs[item.ID] + v, item.m_DevelopMax);
            }
            else
            {
                _equipDevAttrs.Add(item.ID, v);
            }
            item.RefrashAttr(_owner, true);
            if (IsDevelopFinish(item))
            {
                item.OnGrowUp(_owner);
            }
        }
    }
    ///<summary>
    /// 查询装备的培养
    ///</summary>
    public float QueryDevelop(ItemEquipData item)
    {
        //注意 法宝有自己的Develop系统
        if (item.subType == (int)ItemEquipData.iSubType.法宝)
        {
            return Team.Get.fabao.QueryDevelop(item.ID);
        }

        if (_equipDevAttrs.ContainsKey(item.ID))
        {
            return _equipDevAttrs[item.ID];

        }
        return 0f;
    }
    ///<summary>
    /// 培养是否完结
    ///</summary>
    public bool IsDevelopFinish(ItemEquipData item)
    {
        // Items with no recorded progress count as 0, so an item whose m_DevelopMax is 0 or less
        // is already finished.
        return QueryDevelop(item) >= item.m_DevelopMax;
    }
    public List<DevelopAttr> GetDevelopData()
    {
        List<DevelopAttr> list = new List<DevelopAttr>();
        foreach (var kv in _equipDevAttrs)
        {
            list.Add(new DevelopAttr() { ID = kv.Key, fParam = kv.Value });
        }
        return list;
    }
    ///<summary>
    /// 拷贝自数据
    ///</summary>
    public virtual void SetData(List<int> equipIDs, List<DevelopAttr> equipDevelops)
    {
        // A null develop list keeps the current table. Otherwise the table is replaced, and a
        // repeated ID throws from Dictionary.Add.
        if (equipDevelops != null)
        {
            _equipDevAttrs.Clear();
            equipDevelops.ForEach(x => _equipDevAttrs.Add(x.ID, x.fParam));
        }
    }
}
///<summary>
/// 穿戴装备
///</summary>
[System.Serializable]
public class Equip : EquipBase
{
    /// <summary>
    /// Serialized so the slots can be set in the Unity inspector; the properties below read and
    /// write these fields directly.
    /// </summary>
    [SerializeField]
    [Tooltip("武器")]
    ItemEquipData m_Weapon;
    [SerializeField]
    [Tooltip("帽子")]
    ItemEquipData m_Helmet;
    [SerializeField]
    [Tooltip("防具")]
    ItemEquipData m_Armour;
    [SerializeField]
    [Tooltip("鞋子")]
    ItemEquipData m_Shoes;
    [SerializeField]
    [Tooltip("配饰")]
    ItemEquipData m_Jewelry;
    [SerializeField]
    [Tooltip("法宝")]
    ItemEquipData m_Fabao;

    public Equip()
    {

    }
    public override ItemEquipData weapon
    {
        get { return m_Weapon; }
        set { m_Weapon = value; }
    }
    public override ItemEquipData helmet
    {
        get { return m_Helmet; }
        set { m_Helmet = value; }
    }
    public override ItemEquipData armour
    {
        get { return m_Armour; }
        set { m_Armour = value; }
    }
    public override ItemEquipData shoes
    {
        get { return m_Shoes; }
        set { m_Shoes = value; }
    }
    public override ItemEquipData jewelry
    {
        get { return m_Jewelry; }
        set { m_Jewelry = value; }
    }
    public override ItemEquipData fabao
    {
        get { return m_Fabao; }
        set { m_Fabao = value; }
    }
    /// <summary>
    /// Fixed order is weapon, helmet, armour, shoes, jewelry, fabao, with -1 for an empty slot.
    /// SetData maps index 0 to 5 back onto the same slots.
    /// </summary>
    public override List<int> GetData()
    {
        List<int> list = new List<int>();
        list.Add(weapon ? weapon.ID : -1);
        list.Add(helmet ? helmet.ID : -1);
        list.Add(armour ? armour.ID : -1);
        list.Add(shoes ? shoes.ID : -1);
        list.Add(jewelry ? jewelry.ID : -1);
        list.Add(fabao ? fabao.ID : -1);
        return list;
    }
    public override void SetData(List<int> equipIDs, List<DevelopAttr> equipDevelops)
    {
        // Develop data is restored first, before any item's OnPutOn runs below.
        base.SetData(equipIDs, equipDevelops);
        // Each ID is resolved through ResMgr.QueryItem, and a result that is not an ItemEquipData
        // leaves its slot null. Entries past index 5 are resolved but stored nowhere. A null
        // equipIDs throws at Count.
        for (int i = 0; i < equipIDs.Count; ++i)
        {
            var t = ResMgr.QueryItem(equipIDs[i]) as ItemEquipData;
            if (t)
            {
                t.OnTakeOff(_owner);
                t.OnPutOn(_owner);
            }

            if (i == 0)
            {
                weapon = t;
            }
            else if (i == 1)
            {
                helmet = t;
            }
            else if (i == 2)
            {
                armour = t;
            }
            else if (i == 3)
            {
                shoes = t;
            }
            else if (i == 4)
            {
                jewelry = t;
            }
            else if (i == 5)
            {
                fabao = t;
            }
        }
    }

    /// <summary>
    /// Fills seven stat lines in fixed order: 0 生命, 1 武术, 2 防御, 3 会心, 4 会效, 5 吉运, 6 灵力. Each delta
    /// is the candidate's base stat plus GetDevAttr, minus the same for the item in its slot. fn
    /// receives the owner's current value, the delta, the label and a suffix, and variety gets the
    /// coloured delta. Example: candidate Str 30 with develop 5 against equipped Str 20 with
    /// develop 0 gives 35 - 20 = 15 for 武术.
    /// </summary>
    public void VarietyString(ItemEquipData item, out string[] original, out string[] variety, System.Func<int, int, string, string, string> fn)
    {
        original = new string[7] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
        variety = new string[7] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
        // The slot is chosen by the candidate's subType, so it is compared with the same kind of
        // equipment. A null item also leaves equiped null, so every delta is 0.
        var equiped = item ? this.GetSlot((ItemEquipData.iSubType)item.subType) : null;  //已经装备的

        int curValue, oldValue, v;

        curValue = item ? ((item.Hp + item.GetDevAttr(_owner, AttrModifier.Type.生命))) : 0;
        oldValue = equiped ? ((equiped.Hp + equiped.GetDevAttr(_owner, AttrModifier.Type.生命))) : 0;
        v = curValue - oldValue;
        original[0] = fn(_owner.maxHP, v, "生命", string.Empty);
        variety[0] = BaseFun.GetColorVariety(v, string.Empty);


        curValue = item ? (item.Str + item.GetDevAttr(_owner, AttrModifier.Type.武术)) : 0;
        oldValue = equiped ? (equiped.Str + equiped.GetDevAttr(_owner, AttrModifier.Type.武术)) : 0;
        v = curValue - oldValue;
        original[1] = fn(_owner.realStr, v, "武术", string.Empty);
        variety[1] = BaseFun.GetColorVariety(v, string.Empty);


        curValue = item ? (item.Def + item.GetDevAttr(_owner, AttrModifier.Type.防御)) : 0;
        oldValue = equiped ? (equiped.Def + equiped.GetDevAttr(_owner, AttrModifier.Type.防御)) : 0;
        v = curValue - oldValue;
        original[2] = fn(_owner.realDef, v, "防御", string.Empty);
        variety[2] = BaseFun.GetColorVariety(v, string.Empty);
        curValue = item ? (item.HuiXin + item.GetDevAttr(_owner, AttrModifier.Type.会心)) : 0;
        oldValue = equiped ? (equiped.HuiXin + equiped.GetDevAttr(_owner, AttrModifier.Type.会心)) : 0;
        v = curValue - oldValue;
        // Critical rate and factor are cast to int before formatting and carry a % suffix.
        original[3] = fn((int)_owner.m_CurAttr.rateCritical, v, "会心", "%");
        variety[3] = BaseFun.GetColorVariety(v, "%");

        curValue = item ? (item.HuiXiao + item.GetDevAttr(_owner, AttrModifier.Type.会效)) : 0;
        oldValue = equiped ? (equiped.HuiXiao + equiped.GetDevAttr(_owner, AttrModifier.Type.会效)) : 0;
        v = curValue - oldValue;
        original[4] = fn((int)_owner.m_CurAttr.factorCritical, v, "会效", "%");
        variety[4] = BaseFun.GetColorVariety(v, "%");
        curValue = item ? (item.Lucky + item.GetDevAttr(_owner, AttrModifier.Type.吉运)) : 0;
        oldValue = equiped ? (equiped.Lucky + equiped.GetDevAttr(_owner, AttrModifier.Type.吉运)) : 0;
        v = curValue - oldValue;
        original[5] = fn(_owner.m_CurAttr.curLucky, v, "吉运", string.Empty);
        variety[5] = BaseFun.GetColorVariety(v, string.Empty);
        curValue = item ? (item.Spirituality + item.GetDevAttr(_owner, AttrModifier.Type.灵力)) : 0;
        oldValue = equiped ? (equiped.Spirituality + equiped.GetDevAttr(_owner, AttrModifier.Type.灵力)) : 0;
        v = curValue - oldValue;
        original[6] = fn(_owner.m_CurAttr.maxSpirituality, v, "灵力", string.Empty);
        variety[6] = BaseFun.GetColorVariety(v, string.Empty);
    }

    ///<summary>
    /// 武器，法宝，坐骑培养
    ///</summary>
    public void AddDevelop(float v)
    {
        // v is truncated to int on both paths, so a value below 1 adds nothing to the weapon,
        // whose _AddDevelop needs v > 0. The 法宝 gains experience through Team.Get.fabao instead of
        // _equipDevAttrs.
        if (weapon)
        {
            this._AddDevelop(weapon, (int)v);
        }
        if (fabao)
        {
            Team.Get.fabao.OnAddExp(_owner, fabao, (int)v);
        }
    }
    /// <summary>
    /// Matches by ID against the item in the slot for equip.Type; a null item or an empty slot
    /// gives false.
    /// </summary>
    public bool IsEquiping(ItemEquipData equip)
    {
        if (null == equip)
        {
            return false;
        }
        if (GetSlot(equip.Type) == null)
        {
            return false;
        }
        return GetSlot(equip.Type).ID == equip.ID;
    }
}
///<summary>
/// 采集培养
///</summary>
public class Foster
{
    /// <summary>
    /// Progress per item ID, capped on each add by the item's m_DevelopMax or by the max argument.
    /// </summary>
    protected Dictionary<int, float> _devAttrs = new Dictionary<int, float>();
    public Foster()
    {

    }
    public void Clear()
    {
        _devAttrs.Clear();
    }
    ///<summary>
    /// 添加经验
    ///</summary>
    public void OnAddExp(Role owner, ItemEquipData item, float v)
    {
        // Same refresh pattern as EquipBase._AddDevelop, but the first entry is capped too: v 150
        // with m_DevelopMax 100 stores 100 and calls OnGrowUp.
        if (v > 0f && !IsDevelopFinish(item))
        {
            item.RefrashAttr(owner, false);
            if (_devAttrs.ContainsKey(item.ID))
            {
                _devAttrs[item.ID] = Mathf.Min(_devAttrs[item.ID] + v, item.m_DevelopMax);
            }
            else
            {
                _devAttrs.Add(item.ID, Mathf.Min(v, item.m_DevelopMax));
            }
            item.RefrashAttr(owner, true);
            if (IsDevelopFinish(item))
            {
                item.OnGrowUp(owner);
            }
        }
    }
    /// <summary>
    /// leftMax is the room left below max. Example: stored 90, max 100, v 15 gives leftMax 10. The
    /// roll tip shows 10, the mastery tip fires because 10 &lt;= 15, and 100 is stored. Once
    /// progress reaches max, nothing is shown or changed.
    /// </summary>
    public void OnAddExp(ItemData item, float v, float max = 100.0f)
    {
        float leftMax = _devAttrs.ContainsKey(item.ID) ? (max - _devAttrs[item.ID]) : max;
        if (leftMax > 0.0f)
        {
            float realValue = Mathf.Min(leftMax, v);
            string tip = string.Format("<color=red>{0}</color>采集经验增加", item.Name);
            ResMgr.UI_AttrRollTip.ShowText(tip, realValue, true);
            if (leftMax <= v)
            {
                ResMgr.ShowCenterTip(string.Format("已完全掌握<color=red>{0}</color>的采集技巧", item.Name), 2.4f, true);
            }
            if (_devAttrs.ContainsKey(item.ID))
            {
                _devAttrs[item.ID] = Mathf.Min(_devAttrs[item.ID] + v, max);
            }
            else
            {
                _devAttrs.Add(item.ID, Mathf.Min(v, max));
            }
        }
    }
    ///<summary>
    ///  是否掌握
    ///</summary>
    public bool IsDevelopFinish(ItemEquipData item)
    {
        // Compares against m_DevelopMax, not the max argument used by the gathering OnAddExp.
        return QueryDevelop(item.ID) >= item.m_DevelopMax;
    }
    public float QueryDevelop(int id)
    {
        if (_devAttrs.ContainsKey(id))
        {
            return _devAttrs[id];

        }
        return 0f;
    }
    ///<summary>
    /// 序列化
    ///</summary>
    public List<DevelopAttr> GetDevData()
    {
        List<DevelopAttr> list = new List<DevelopAttr>();
        foreach (var kv in _devAttrs)
        {
            list.Add(new DevelopAttr() { ID = kv.Key, fParam = kv.Value });
        }
        return list;
    }
    ///<summary>
    /// 拷贝数据
    ///</summary>
    public void SetData(List<DevelopAttr> dAttrs)
    {
        // Replaces the whole table. A null list throws, and a repeated ID throws from
        // Dictionary.Add.
        _devAttrs.Clear();
        dAttrs.ForEach(x => _devAttrs.Add(x.ID, x.fParam));
    }
}
