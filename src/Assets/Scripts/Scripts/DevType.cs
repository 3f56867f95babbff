using System;
using UnityEngine;

/// <summary>
/// 可以养成的类型
/// </summary>
public enum DevType
{
    None = 0,

    /// <summary>
    /// 武器
    /// </summary>
    武器 = 1,
    /// <summary>
    /// 法宝
    /// </summary>
    法宝 = 2,
    /// <summary>
    /// 技能
    /// </summary>
    技能 = 3,
}

/// <summary>
/// 养成属性
/// 养成属性类,只存储数据,数据的应用都放在Scripttable类中
/// </summary>
[System.Serializable]
public struct DevelopAttr
{
    /// <summary>
    /// 养成属性ID值
    /// </summary>
    public int ID;
    /// <summary>
    /// 属性参数值
    /// </summary>
    public int nParam;
    public float fParam;

}
