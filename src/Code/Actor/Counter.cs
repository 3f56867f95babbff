/*
 * Two counter stores. Counter maps IDs made of the prefix "Counter" plus a 1-based number onto the
 * shared list ResMgr.gcounter, growing that list with zeros as needed. MemCounter keeps named
 * counts per GameObject in a static dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

///<summary>
/// 任务计数器
///</summary>
public class Counter
{
    static string _Pre = "Counter";

    public Counter()
    {

    }

    public static void SetCounter(string counterID, int v)
    {
        var index = FixedCounter(counterID);
        if (index >= 0)
        {
            ResMgr.gcounter[index] = v;
        }
    }
    public static void IncCounter(string counterID)
    {
        var index = FixedCounter(counterID);
        if (index >= 0)
        {
            ResMgr.gcounter[index]++;
        }
    }
    public static void DecCounter(string counterID)
    {
        var index = FixedCounter(counterID);
        if (index >= 0)
        {
            ResMgr.gcounter[index]--;
        }
    }
    public static int GetCounter(string counterID)
    {
        var index = FixedCounter(counterID);
        if (index >= 0)
        {
            return ResMgr.gcounter[index];
        }
        // int.MinValue is returned when the ID lacks the prefix or yields a negative index.
        return int.MinValue;
    }
    ///<summary>
    /// 格式化计数器
    ///</summary>
    static int FixedCounter(string counterID)
    {
        // Example: "Counter5" passes the prefix check and yields index 5. The list grows to at
        // least five zeros and 4 is returned. "Counter0" returns -1 and is ignored like a bad
        // prefix. A non-numeric suffix makes Convert.ToInt32 throw FormatException.
        if (String.Compare(counterID, 0, _Pre, 0, _Pre.Length) != 0)
        {
            Debug.LogError("使用Counter变量，前缀错误.");
            return -1;
        }
        string ID = counterID.Substring(_Pre.Length);
        int index = Convert.ToInt32(ID);
        if (ResMgr.gcounter.Count < index)
        {
            for (int i = ResMgr.gcounter.Count; i < index; ++i)
            {
                ResMgr.gcounter.Add(0);
            }
        }
        return index - 1;
    }
}
///<summary>
/// 节点计数器
///</summary>
public class MemCounter
{
    /// <summary>
    /// Entries are never removed here, so each GameObject passed in stays a key for the life of the
    /// dictionary.
    /// </summary>
    static Dictionary<GameObject, Dictionary<string, int>> _node = new Dictionary<GameObject, Dictionary<string, int>>();

    public MemCounter()
    {

    }
    public static void IncCounter(GameObject go, string strKey)
    {
        if (_node.ContainsKey(go))
        {
            var kv = _node[go];
            if (kv.ContainsKey(strKey))
            {
                kv[strKey] += 1;
            }
            else
            {
                kv.Add(strKey, 1);
            }
        }
        else
        {
            _node.Add(go, new Dictionary<string, int>() { { strKey, 1 } });
        }
    }
    /// <summary>
    /// Does nothing for an unknown object or key, but an existing count can be decremented below
    /// zero.
    /// </summary>
    public static void DecCounter(GameObject go, string strKey)
    {
        if (_node.ContainsKey(go))
        {
            var kv = _node[go];
            if (kv.ContainsKey(strKey))
            {
                kv[strKey] -= 1;
            }
        }
    }
    /// <summary>
    /// -1 is returned both for an unknown object and for an unknown key.
    /// </summary>
    public static int GetCounter(GameObject go, string strKey)
    {
        if (_node.ContainsKey(go))
        {
            var kv = _node[go];
            if (kv.ContainsKey(strKey))
            {
                return kv[strKey];
            }
            return -1;
        }
        return -1;
    }
}
