/*
 * Friend is a team companion whose behaviour runs on a PlayMaker state machine named "FriendAI".
 * It turns death, death sync and the assist skill into events sent to that machine, and turns its
 * AI on or off as control passes to or from it.
 */
using UnityEngine;
using HutongGames.PlayMaker;

/// <summary>
/// 伙伴
/// </summary>

public class Friend : Role {
	
	PlayMakerFSM _apcFSM;
    public FriendSkill m_Skill = new FriendSkill();

    public override SkillBase skill { get { return m_Skill; } }
    public FriendSkill Skill { get { return m_Skill; } }
    public override PlayMakerFSM aiFsm
    {
        get
        {
            // The machine is found on first use and cached; if the lookup returns null, it is
            // tried again on the next access.
            if (null == _apcFSM)
            {
                _apcFSM = BaseFun.GetFsm(gameObject, "FriendAI");
            }
            return _apcFSM;
        }
    }

    #region 状态
    public override void Init(string storyvar, Role.CurAttr ca)
    {
        base.Init(storyvar, ca);
        // Runs after base.Init so that data is set up against the AI machine found above.
        data.Init(aiFsm, m_OverData);
        ads.volume = 0.3f;
    }
    #endregion
    #region 死亡
    public override bool OnDeath(Actor killer)
    {
        // Only a death accepted by the base class changes state, plays the animation and informs
        // the AI; the method returns true either way.
        if( base.OnDeath(killer) )
        {
            astate = AState.Die;
            ani.CrossFade("die", 0.12f);
            aiFsm.SendEvent("PLAYER_ONDEAD");
        }
        return true;
    }
    #endregion
    #region ai
    public override void SetAI(bool bSet, bool bCC)
    {
        base.SetAI(bSet,bCC);
    }

    public override void UpdateLeaveCtrl()
    {
        // Any skill in progress is broken off before AI is switched off.
        OnSkillBreak();
        SetAI(false, true);
        base.UpdateLeaveCtrl();
    }
    public override void UpdateGetCtrl()
    {
        SetAI(true, true);

        base.UpdateGetCtrl();
    }
    public void OnLeave()
    {
        gameObject.SetActive( false );
        SetAI(false, true);
    }

    #endregion

    public override void OnLevelUp()
    {
        base.OnLevelUp();
        // The level-up effect plays only for the team's current friend while it is alive, and is
        // destroyed after 5 seconds.
        if( this==Singleton<Team>.Get.friend && !IsDead() )
        {
            GameObject goOte = ResMgr.CreateObject(bpBuff, ResMgr.solidData.ote_levelup);
            Destroy(goOte, 5);
        }
    }

    #region 技能
    public void OnSkillXZ()
    {
        if (!IsDead() && m_Skill.xzSkill)
        {
            aiFsm.SendEvent("PLAYER_XIEZHAN");
        }
    }
    #endregion

    #region 死亡同步
    public void OnDeathSync() 
    {
        aiFsm.SendEvent("PLAYER_DEATHSYNC");
    }
    #endregion
}
