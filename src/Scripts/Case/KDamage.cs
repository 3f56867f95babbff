/*
 * Per-type damage resistance: KDamageMgr folds an actor's KDamage entries into one summed rate per
 * DDType, and ResistRate returns 0 for any type never added.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


[Serializable]
public class KDamage
{
    public DDType dType;
    [Range(-9f,1f)]
    public float rate;
}

public class KDamageMgr
{

    private Dictionary<DDType, KDamage> _nodes = new Dictionary<DDType, KDamage>();

    public void Init(Actor a)
    {
        if (a.data.m_ResistDamage == null) return;
        foreach (var item in a.data.m_ResistDamage)
        {
            Add(item);
        }
    }

    public void Clear()
    {
        _nodes.Clear();
    }

    public void Add(KDamage n)
    {
        // Duplicate types add up, so 0.2 then 0.3 gives 0.5. The first entry is stored as a copy,
        // so these sums never change the caller's entry.
        if(_nodes.ContainsKey(n.dType))
        {
            _nodes[n.dType].rate += n.rate;
        }
        else
        {
            _nodes.Add(n.dType, new KDamage{ dType=n.dType,rate = n.rate });
        }
    }

    public float ResistRate(DDType dType)
    {
        if (_nodes.ContainsKey(dType))
            return _nodes[dType].rate;
        return 0;
    }
}
