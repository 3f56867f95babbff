/*
 * Npc is a story character driven by a PlayMaker machine named "NpcAI". Awake fetches the machine
 * and disables AI. Start then calls Init, which re-enables AI according to the data's AIActive
 * flag.
 */
using UnityEngine;
using HutongGames.PlayMaker;

/// <summary>
/// Npc - 封主要针对剧情
/// </summary>

public class Npc : Actor {

    #region 数据
    public NpcData m_Data;
    private PlayMakerFSM m_AIFSM;

    protected override ActorData _data
    {
        get { return m_Data; }
    }
    public NpcData data { get { return m_Data; } }
    public override PlayMakerFSM aiFsm { get { return m_AIFSM; } }
    #endregion

    #region 状态
	void Awake()
	{
            m_AIFSM = BaseFun.GetFsm( gameObject, "NpcAI" );
            SetAI( false,true);
	}

    void Start()
    {
        Init();
    }

    public override void Init()
    {
        base.Init();
        if (data)
        {
            data.Init(m_AIFSM,null);
        }

        SetAI(data.AIActive, false);
    }

    public override void SetAI(bool bSet, bool bCC)
    {
        if (m_AIFSM)
        {
            // The global ResMgr.npcAI switch is combined with bSet, so AI stays off while it is
            // false; without a machine the call does nothing.
            base.SetAI(bSet && ResMgr.npcAI,bCC);
            m_AIFSM.enabled = bSet && ResMgr.npcAI;
        }

    }
    #endregion

    #region 攻击
    /// <summary>
    /// Returns false for every target.
    /// </summary>
    public override bool OnHitSomeOne(GameObject other, float dFactor)
    {
        return false;
    }
    #endregion
}
