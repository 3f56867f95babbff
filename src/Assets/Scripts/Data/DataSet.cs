/*
 * ScriptableObject asset holding a note string and an array of ItemData entries.
 */
using UnityEngine;

public class DataSet : ScriptableObject
{
    public string 注释;

    [Header("数据项列表")]
    public ItemData[] m_Items;
}
