/*
 * Two buff containers built on BufferBase. LastingBuffer appends whatever buff the base call does
 * not return. Buffer first rejects buffs the actor resists, then lets buffs that share an active
 * special state refresh one record instead of stacking. It also tints or swaps materials on the
 * actor's top-level skinned meshes. Buffer.Init must run before the colour and material methods,
 * since it fills the renderer array and the default arrays they index into.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

///<summary>
/// 持有型Buffer容器
///</summary>
public class LastingBuffer : BufferBase
{
    public LastingBuffer()
    {

    }
    /// <summary>
    /// Returns the record the base call yields. Only when that is null is a fresh BuffRTData
    /// appended to _buffs, without any resistance or shared-state checks.
    /// </summary>
    public override BuffRTData AddBuffer(Buffs.IBuffData ibuf, float duration, UnityEngine.Object p1 = null, UnityEngine.Object p2 = null)
    {
        BuffRTData rtData = base.AddBuffer(ibuf, duration, p1, p2);
        if (rtData == null)
        {
            rtData = new BuffRTData(this, ibuf, duration, _owner, p1, p2);
            _buffs.Add(rtData);
            if (funOnAddFinish != null)
            {
                funOnAddFinish(_owner);
            }
        }
        return rtData;
    }
}
/// <summary>
/// Buffer容器
/// </summary>
public class Buffer : BufferBase
{
    Renderer[] _rs;
    Color[] _defaultColors;
    Material[] _defaultMats;
    KStateMgr _resistState = new KStateMgr();  //免疫的异常状态
    KBufferMgr _resistBuff = new KBufferMgr();
    /// <summary>
    /// Special states now on the actor, changed through AddSState and RemoveSState. List.Remove
    /// drops one occurrence, so a state added twice stays until it is removed twice.
    /// </summary>
    List<DBuffState> _speState = new List<DBuffState>();//特殊状态-不可叠加
    public Buffer()
    {

    }

    ///<summary>
    /// 准备工作
    ///</summary>
    public override void Init(Actor a)
    {
        base.Init(a);

        //Renderer 就不循环子节点了，小孩身体换装备换不了
        var skinAr = a.GetComponentsInChildren<SkinnedMeshRenderer>();
        var list = new List<SkinnedMeshRenderer>();
        foreach (var s in skinAr)
        {
            if (s.transform.parent == a.myTr)
            {
                list.Add(s);
            }
        }
        _rs = list.ToArray();
        //免疫状态
        _resistState.Clear();
        if (a.data.m_ResistState != null)
        {
            foreach (var kv in a.data.m_ResistState)
            {
                _resistState.Add(kv);
            }
        }
        //免疫buff
        _resistBuff.Clear();
        if (a.data.m_ResistBuff != null)
        {
            foreach (var kv in a.data.m_ResistBuff)
            {
                _resistBuff.Add(kv);
            }
        }

        // Reading Renderer.material gives each renderer its own instance; these cached instances
        // are what RestoreMat puts back, and their colours fill _defaultColors below.
        _defaultMats = new Material[_rs.Length];
        for (int i = 0; i < _rs.Length; ++i)
        {
            _defaultMats[i] = _rs[i].material;
        }

        _defaultColors = new Color[_rs.Length];
        for (int i = 0; i < _rs.Length; ++i)
        {
            _defaultColors[i] = _rs[i].material.color;
        }
    }
    ///<summary>
    /// 改变颜色
    ///</summary>
    public void ChangeColor(Color c)
    {
        foreach (var r in _rs)
        {
            r.material.color = c;
        }
    }
    ///<summary>
    /// 恢复颜色
    ///</summary>
    public void RestoreColor()
    {
        for (int i = 0; i < _rs.Length; ++i)
        {
            _rs[i].material.color = _defaultColors[i];
        }
    }
    ///<summary>
    /// 更换材质
    ///</summary>
    public void ReplaceMat(Material mat)
    {
        foreach (var r in _rs)
        {
            // Each renderer gets its own copy of mat that keeps the renderer's current texture and
            // colour, so an active tint survives the swap.
            var n = new Material(mat);
            n.mainTexture = r.material.mainTexture;
            n.color = r.material.color;
            r.material = n;
        }
    }
    ///<summary>
    /// 恢复材质
    ///</summary>
    public void RestoreMat()
    {
        // The current colour is carried onto the default material, so a tint set while swapped
        // remains; RestoreColor is what resets it.
        for (int i = 0; i < _rs.Length; ++i)
        {
            var c = _rs[i].material;
            _rs[i].material = _defaultMats[i];
            _rs[i].material.color = c.color;
        }
    }
    ///<summary>
    /// 添加特殊状态
    ///</summary>
    public override void AddSState(DBuffState ss)
    {
        _speState.Add(ss);
    }
    public override void RemoveSState(DBuffState ss)
    {
        this._speState.Remove(ss);
    }
    public override bool ContainSState(DBuffState ss)
    {
        return _speState.Contains(ss);
    }
    public bool ContainLockState()
    {
        return ContainSState(DBuffState.冰冻) || ContainSState(DBuffState.定身);
    }
    // 身上仍有的控制状态: 昏睡为Sleep, 眩晕/麻痹为Stun, 否则Idle
    public AState ControlState()
    {
        // 昏睡 is tested first, so an actor that also has 眩晕 or 麻痹 reports Sleep.
        return ContainSState(DBuffState.昏睡) ? AState.Sleep : ContainSState(DBuffState.眩晕) || ContainSState(DBuffState.麻痹) ? AState.Stun : AState.Idle;
    }
    ///<summary>
    /// 添加buff
    ///</summary>
    public override BuffRTData AddBuffer(Buffs.IBuffData ibuf, float duration, UnityEngine.Object p1 = null, UnityEngine.Object p2 = null)
    {
        //免疫
        if (_resistBuff.IsResist(ibuf) || _resistState.IsResist(ibuf.m_State))
        {
            return null;
        }
        // Reached only when neither resistance check fires. Each check may roll a random chance,
        // so the same buff can be refused once and accepted on a later call.
        BuffRTData rtData = base.AddBuffer(ibuf, duration, p1, p2);
        if (rtData == null)
        {
            int rtId = 0;
            // A buff whose shared state is already active refreshes the stored buff carrying that
            // shared state. If no stored buff carries it, rtData stays null and null is returned,
            // though funOnAddFinish still runs.
            if (ibuf.m_SharedState != DBuffState.无 && _speState.Contains(ibuf.m_SharedState))
            {
                rtId = _buffs.FindIndex(n => n.data.m_SharedState == ibuf.m_SharedState);
                if (rtId >= 0)
                {
                    rtData = _buffs[rtId];
                    rtData.Refrash(this, ibuf, duration, _owner, p1, p2);
                }
            }
            else
            {
                // Reached when the shared state is 无 or not in _speState: the buff is appended as
                // a new record.
                rtData = new BuffRTData(this, ibuf, duration, _owner, p1, p2);
                _buffs.Add(rtData);
            }
            if (funOnAddFinish != null)
            {
                funOnAddFinish(_owner);
            }
        }
        return rtData;
    }
    public void LoadBuffer(int id, float duration)
    {
        var s = ResMgr.QueryBuffer(id);
        AddBuffer(s, duration);
    }
    public void RemoveBufferByState(DBuffState state)
    {
        // Only the first buff with a matching state is removed, and the break ends the enumeration
        // right after RemoveBuffer.
        foreach (var rt in _buffs)
        {
            if (rt.data.m_State == state)
            {
                RemoveBuffer(rt.ID);
                break;
            }
        }
    }

    ///<summary>
    /// 获取当前buff的数据
    ///</summary>
    public List<BuffRTData> GetRTData()
    {
        List<BuffRTData> list = new List<BuffRTData>();
        list.AddRange(_buffs);
        return list;
    }
    ///<summary>
    /// 清空buff
    ///</summary>
    public void Clear()
    {
        // Loops until _buffs is empty, relying on each RemoveBuffer call to take the given entry
        // out of the list.
        while (_buffs.Count > 0)
        {
            this.RemoveBuffer(_buffs.First().ID);
        }
    }
    ///<summary>
    ///  免疫异常状态
    ///</summary>
    public void AddImmuneState(DBuffState ss)
    {
        _resistState.Add(ss);
        RemoveBufferByState(ss);
    }
    ///<summary>
    /// 免疫某些buff
    ///</summary>
    public void AddImmunBuffer(Buffs.IBuffData ibd)
    {
        _resistBuff.Add(ibd);
        RemoveBufferBySharedID(ibd.m_SharedID);
    }
    public void RemoveImmuneState(DBuffState ss)
    {
        _resistState.Remove(ss);
    }
    public void RemoveImmuneBuffer(Buffs.IBuffData ibd)
    {
        _resistBuff.Remove(ibd);
    }

    ///<summary>
    /// 变更属性
    ///</summary>
    public void FixedData()
    {
        //修正数据
        _buffs.ForEach(n => n.data.OnFixedData(_owner));
    }
}
