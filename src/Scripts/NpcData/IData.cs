/*
 * ScriptableObject base that gives each data asset an ID and a Name.
 */
using UnityEngine;

public class IData : ScriptableObject
{
    [Header("Base属性")]
    public int ID;
    public string Name;
}
