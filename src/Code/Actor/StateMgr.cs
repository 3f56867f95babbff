/*
 * Resistance checks for buffs. KStateMgr keys chance entries by DBuffState and KBufferMgr by the
 * buff's m_SharedID, and each also holds an explicit immunity list. IsResist returns true for an
 * explicit immunity. Otherwise it rolls Random.Range(0, 100), an int from 0 to 99, against the
 * entry's rate, so rate 30 resists about 30% of calls and a rate of 100 or more always resists.
 */
using UnityEngine;
using System.Collections.Generic;
using Buffs;

#region // 异常状态
///<summary>
/// 麻痹状态数据
///</summary>
[System.Serializable]
public class KState
{
    public DBuffState state;
    [Range(0f, 150f)]
    public float rate;
    public KState()
    {

    }
}

///<summary>
/// 麻痹管理
///</summary>
public class KStateMgr
{
    Dictionary<DBuffState, KState> _nodes = new Dictionary<DBuffState, KState>();
    List<DBuffState> _immuneState = new List<DBuffState>();

    public KStateMgr()
    {

    }
    public void Clear()
    {
        _immuneState.Clear();
        _nodes.Clear();
    }
    /// <summary>
    /// A later entry for the same state replaces the earlier one.
    /// </summary>
    public void Add(KState n)
    {
        if (_nodes.ContainsKey(n.state))
        {
            _nodes[n.state] = n;
        }
        else
        {
            _nodes.Add(n.state, n);
        }
    }
    /// <summary>
    /// Duplicates are kept, and Remove drops one occurrence per call.
    /// </summary>
    public void Add(DBuffState dstate)
    {
        _immuneState.Add(dstate);
    }
    public void Remove(DBuffState dstate)
    {
        _immuneState.Remove(dstate);
    }
    public bool IsResist(DBuffState state)
    {
        if (_immuneState.Contains(state))
        {
            return true;
        }

        if (_nodes.ContainsKey(state))
        {
            return UnityEngine.Random.Range(0, 100) < _nodes[state].rate;
        }
        return false;
    }
}
#endregion
#region // 异常buffer

///<summary>
/// 异常buffer数据
///</summary>
[System.Serializable]
public class KBuffer
{
    public Buffs.IBuffData buff;
    [Range(0f, 150f)]
    public float rate;
    public KBuffer()
    {

    }
}

///<summary>
/// 异常buffer
///</summary>
public class KBufferMgr
{
    Dictionary<int, KBuffer> _nodes = new Dictionary<int, KBuffer>();
    List<Buffs.IBuffData> _immuneBuff = new List<Buffs.IBuffData>();

    public KBufferMgr()
    {

    }
    public void Clear()
    {
        _immuneBuff.Clear();
        _nodes.Clear();
    }
    public void Add(KBuffer n)
    {
        // Entries are keyed by the buff's shared ID, so buffs sharing an ID share one rate.
        if (_nodes.ContainsKey(n.buff.m_SharedID))
        {
            _nodes[n.buff.m_SharedID] = n;
        }
        else
        {
            _nodes.Add(n.buff.m_SharedID, n);
        }
    }
    public void Add(Buffs.IBuffData buff)
    {
        _immuneBuff.Add(buff);
    }
    public void Remove(Buffs.IBuffData buff)
    {
        _immuneBuff.Remove(buff);
    }
    public bool IsResist(Buffs.IBuffData buff)
    {
        // Explicit immunity matches the IBuffData itself, not its shared ID.
        if (_immuneBuff.Contains(buff))
        {
            return true;
        }

        if (_nodes.ContainsKey(buff.m_SharedID))
        {
            return UnityEngine.Random.Range(0, 100) < _nodes[buff.m_SharedID].rate;
        }
        return false;
    }
}
#endregion
