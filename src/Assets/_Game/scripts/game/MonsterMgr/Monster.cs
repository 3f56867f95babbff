/*
 * A combat monster built on Actor. It keeps its own HP, level and fight attributes, clones its
 * skills from its MonsterData, and drives a PlayMaker FSM named MonsterAI through local variables
 * and events. Start calls Init, which sets the level, and with it the HP, before wiring up the
 * data, skills and AI. OnHurt handles a hit: it applies buffs, works out the damage, rolls for a
 * miss, shows a popup and calls DamageApply. DamageApply calls OnDeath when HP first drops to zero
 * or below, and OnDeath grants experience and spawns qi pickups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Monster : Actor
{
    #region 数据
    [Header("Monster属性")]
    public int m_Level;
    /// <summary>
    /// When positive this overrides lucky; otherwise lucky falls back to the fight-attribute level.
    /// </summary>
    public int m_Lucky;

    public MonsterData m_Data;
    public FtAttr m_FightAttr;
    /// <summary>
    /// HP is stored as a float; curHP and maxHP truncate it to int, and IsDead treats any value at
    /// or below zero as dead.
    /// </summary>
    public float m_curHp;
    public float m_maxHp;

    private PlayMakerFSM m_AIFSM;
    private MonDataRT m_DataRT = new MonDataRT();
    private Transform m_Weapon;
    private bool m_backKill;
    GameObject m_TargetGO;

    protected override ActorData _data
    {
        get { return m_Data; }
    }
    public MonsterData data { get { return m_Data; } }
    public MonDataRT dataRT { get { return m_DataRT; } }

    public override PlayMakerFSM aiFsm { get { return m_AIFSM; } }
    public override int level { get { return m_Level; } }
    public override int maxHP { get { return (int)m_maxHp; } }
    public override int curHP { get { return (int)m_curHp; } }
    /// <summary>
    /// Strength and defence add the fight-attribute values on top of the Actor base values.
    /// </summary>
    public override int str { get { return m_FightAttr.m_Str + base.str; } }
    public override int def { get { return m_FightAttr.m_Def + base.def; } }
    public override int lucky { get { return m_Lucky > 0 ? m_Lucky : m_FightAttr.m_Level; } }

    //普通攻击
    public SkillNode pugong1 { get; private set; }
    public SkillNode pugong2 { get; private set; }
    public SkillNode pugong3 { get; private set; }
    public SkillNode pugong4 { get; private set; }
    public SkillNode pugongXP { get; private set; }//破防
    
    /// 自身技能
    public SkillNode skill1{ get; private set; }
    public SkillNode skill2{ get; private set; }
    public SkillNode skill3{ get; private set; }
    public SkillNode skill4{ get; private set; }
    public SkillNode skill5{ get; private set; }
	public SkillNode skillXP{get;private set;}//必杀

    public bool killerBackHit {  get { return m_backKill; } }

    #endregion

    #region 状态
    void Awake()
    {
        m_AIFSM = BaseFun.GetFsm(gameObject, "MonsterAI");
        // The AI FSM stays disabled until SetAI turns it on.
        m_AIFSM.enabled = false;
    }
    void Start()
    {
        Init();
    }

    public override void Init() 
    {
        base.Init();
        // SetLevel runs first so that m_FightAttr and the HP exist before data.Init and the skill
        // cloning.
        SetLevel(m_Level); //每个关卡都必须预设等级
        m_backKill = false;
        // Keeps the monster alive at start even when the scaled HP truncates to 0, e.g. HP 1 with
        // factor 0.5 gives 0, which is raised to 1 here; m_maxHp is left as set.
        m_curHp = Mathf.Max(m_curHp, 1); //添加最小血量限制

        m_Weapon = BaseFun.FindChild(myTr, "Weapon");

        data.Init(m_AIFSM, m_OverData);
        InitSkill();
        // The AI is switched on here only when m_bInitAI is false; OnRelive handles the case where
        // it is true.
        if (!m_bInitAI)
        {
            SetAI(m_OverData.AiActive(data.AIActive), false);
        }
    }

    /// <summary>
    /// Each slot gets a clone of the data's skill bound to this monster, so monsters never share
    /// SkillNode instances.
    /// </summary>
    public virtual  void InitSkill()
    {
        pugong1 = BaseFun.CloneSkillAtActor(data.pugong, this);
        pugong2 = BaseFun.CloneSkillAtActor(data.pugong2, this);
        pugong3 = BaseFun.CloneSkillAtActor(data.pugong3, this);
        pugong4 = BaseFun.CloneSkillAtActor(data.pugong4, this);
        skill1 = BaseFun.CloneSkillAtActor( data.skill1, this );
        skill2 = BaseFun.CloneSkillAtActor(data.skill2, this);
        skill3 = BaseFun.CloneSkillAtActor(data.skill3, this);
        skill4 = BaseFun.CloneSkillAtActor(data.skill4, this);
        skill5 = BaseFun.CloneSkillAtActor(data.skill5, this);
		skillXP = BaseFun.CloneSkillAtActor(data.skillXP, this);
    }
    /// <summary>
    /// Replaces the slot that matches sk.m_SlotType with a clone and writes its reach into the
    /// FSM's matching distance variable, scaled by 0.707; e.g. attack distance 4 gives 2.828. The
    /// XP slot has no FSM variable, and other slot types change nothing.
    /// </summary>
    public void GetSkill(SkillNode sk)
    {
        switch (sk.m_SlotType)
        {
            case SkillNodeBase.SlotType.普攻:
                pugong1 = BaseFun.CloneSkillAtActor(sk, this);
                BaseFun.SetLocalFloat(aiFsm, "v_AttakDis", pugong1.m_AttackDistance * 0.707f);
                break;
            case SkillNodeBase.SlotType.技能1:
                skill1 = BaseFun.CloneSkillAtActor(sk, this);
                BaseFun.SetLocalFloat(aiFsm, "v_Skill1Dis", skill1.m_AttackDistance * 0.707f);
                break;
            case SkillNodeBase.SlotType.技能2:
                skill2 = BaseFun.CloneSkillAtActor(sk, this);
                BaseFun.SetLocalFloat(aiFsm, "v_Skill2Dis", skill2.m_AttackDistance * 0.707f);
                break;
            case SkillNodeBase.SlotType.技能3:
                skill3 = BaseFun.CloneSkillAtActor(sk, this);
                BaseFun.SetLocalFloat(aiFsm, "v_Skill3Dis", skill3.m_AttackDistance * 0.707f);
                break;
            case SkillNodeBase.SlotType.技能4:
                skill4 = BaseFun.CloneSkillAtActor(sk, this);
                BaseFun.SetLocalFloat(aiFsm, "v_Skill4Dis", skill4.m_AttackDistance * 0.707f);
                break;
            case SkillNodeBase.SlotType.技能5:
                skill5 = BaseFun.CloneSkillAtActor(sk, this);
                BaseFun.SetLocalFloat(aiFsm, "v_Skill5Dis", skill5.m_AttackDistance * 0.707f);
                break;
            case SkillNodeBase.SlotType.XP技:
                skillXP = BaseFun.CloneSkillAtActor(sk, this);
                break;
        }
    }

	/// <summary>
	/// 级别改变
	/// </summary>
	/// <param name="level"></param>
    public virtual void SetLevel(int level)
    {
		m_Level = Mathf.Clamp(level, 0, 99);
        //设置强度
        float fDCFactor = DCHpFactor(m_OverData.MonsterType(data.monType));
        float fHpFactor = m_OverData.HpFactor(fDCFactor);
        if (m_Level > 0)
        {//怪物有等级
            // With a level set, the attributes come from the CSV table for this monster type and
            // level.
            m_FightAttr = CsvMgr.QueryMonsterAttr(m_OverData.MonsterType(data.monType), m_Level);
            // Current and max HP both become the scaled value truncated to int, e.g. base 1000
            // with factor 1.5 gives 1500, so any level change also refills HP.
            m_curHp = (int)(m_FightAttr.m_HP * fHpFactor);
            m_maxHp = m_curHp;
        }
        else
        {//怪物无等级
            m_FightAttr = data.FightAttribute;
            m_curHp = (int)( m_FightAttr.m_HP * fHpFactor );
            m_maxHp = m_curHp;

            // Without a level, m_Level takes the attribute's own level.
            m_Level = m_FightAttr.m_Level;
        }
    }
    /// <summary>
    /// Returns a per-difficulty multiplier indexed by ResMgr.difficulty. Small monsters and elites
    /// share one table, bosses use another, and any other type gets 1.
    /// </summary>
    float DCHpFactor(ActorData.MonType monType)
    {
        switch (monType)
        {
            case ActorData.MonType.小怪:
            case ActorData.MonType.精英:
                return Const.DC_MonHpFactor[(int)ResMgr.difficulty];
            case ActorData.MonType.Boss:
                return Const.DC_BossHpFactor[(int)ResMgr.difficulty];
            default:
                return 1;
        }
    }

    /// <summary>
    /// 回血
    /// </summary>
    /// <param name="hp"></param>
    public override void ResumeHp(int hp,bool bFlyFont = true)
    {
        if (IsDead())
            return;

        // Dead monsters are never healed, and HP is clamped to 0..max, e.g. 90 of 100 healed by 30
        // gives 100.
        m_curHp = UnityEngine.Mathf.Clamp(m_curHp + hp, 0f, m_maxHp);
        base.ResumeHp(hp, bFlyFont);
    }
    #endregion

    #region 复活
    /// <summary>
    /// 复活
    /// </summary>
    /// <param name="bEffect">复活特效</param>
    public override void OnRelive( bool bEffect )
    {
        // Reactivates the object and refills HP before the AI is switched back on.
        gameObject.SetActive(true);
        m_curHp = m_maxHp;

        if (m_bInitAI)
        {
            SetAI(m_OverData.AiActive(data.AIActive), true);
        }

        base.OnRelive(bEffect);
    }
    #endregion

    #region 死亡
    /// <summary>
    /// 是否死亡
    /// </summary>
    /// <returns></returns>
    public override bool IsDead() 
    {  
        return (m_curHp <= 0); 
    }
    /// <summary>
    /// 秒杀
    /// </summary>
    /// <param name="playDeath">是否播放死亡动画</param>
    public override void KillMySelf(bool playDeath)
    {
        // With playDeath, the must-kill popup shows one more than the remaining HP, and this
        // class's OnDeath grants the rewards.
        if (playDeath)
        {
            DamageFlyFont(curHP + 1, FFType.ByMustKill);
            m_curHp = -1;
            OnDeath(this);
        }
        else
        {
            // Without playDeath only base.OnDeath runs, so no experience or qi is granted and the
            // object is hidden at once; the else branch also sets the Die state and binds the
            // death effect.
            if (base.OnDeath(this))
            {
                m_curHp = -1;
                myCollider.enabled = data.ccOnDeath;
                // Unsubscribing stops a death that DamageApply deferred from running again.
                funUnLockFrameAction -= OnDeath;
                gameObject.SetActive(false);
            }
            else
            {
                m_curHp = -1;

                myCollider.enabled = data.ccOnDeath;
                funUnLockFrameAction -= OnDeath;
                astate = AState.Die;
                data.m_DeathSE.Bind( this, 1.2f);
                gameObject.SetActive(false);
            }
        }
    }
    public override bool OnDeath(Actor killer)
    {
        // Clearing the target stops DelaySetTarget from restoring it after a relive.
        m_TargetGO = null;

        data.Explode(this);

        // Rewards are granted only when base.OnDeath returns true, yet this method returns true
        // either way.
        if (base.OnDeath(killer))
        {
            myCollider.enabled = data.ccOnDeath;
            funUnLockFrameAction -= OnDeath;

            float fExp = m_OverData.GetExp(m_FightAttr.m_Exp);
            // Experience is scaled by the level of the killer, or of the team player when there is
            // no killer, against this monster's level.
            fExp *= BaseFun.GetRateByLevel( killer ? killer.level : Singleton<Team>.Get.player.level , level  );
            if (fExp > 0) 
            { 
                Singleton<Team>.Get.AddExp(fExp, ExpType.战斗经验, null);
            }
            int qi = m_OverData.GetQi(m_FightAttr.m_Qi);
            if (qi > 0)
            {
                // Development gained is the square root of qi, e.g. qi 16 gives 4.
                float fDev = UnityEngine.Mathf.Sqrt(qi);
                Singleton<Team>.Get.AddDevelop(fDev);

                switch (data.monType)
                {
                    case ActorData.MonType.Boss:
                    case ActorData.MonType.精英:
                        {
                            // Bosses and elites split qi over at most 9 pickups of qi/qibase each,
                            // plus one extra for the remainder. E.g. qi 23 gives 9 pickups of 2
                            // and one of 5; qi 5 gives 5 pickups of 1 and no extra.
                            int qibase = Mathf.Min(qi, 9);
                            int qidir = qi / qibase;
                            for (int i=0;i<qibase;i++)
                            {
                                GameObject goOte = Instantiate(ResMgr.solidData.ote_qi, myTr.position, myTr.rotation);
                                PlayMakerFSM fsm = goOte.GetComponent<PlayMakerFSM>();
                                BaseFun.SetLocalInt(fsm, "v_num", qidir);
                            }
                            int qires = qi - qidir * qibase;
                            if (qires > 0)
                            {
                                GameObject goOte = Instantiate(ResMgr.solidData.ote_qi, myTr.position, myTr.rotation);
                                PlayMakerFSM fsm = goOte.GetComponent<PlayMakerFSM>();
                                BaseFun.SetLocalInt(fsm, "v_num", qires);
                            }
                            break;
                        }
                    default:
                        {
                            // Any other type drops a single pickup holding all the qi.
                            GameObject goOte = Instantiate(ResMgr.solidData.ote_qi, myTr.position, myTr.rotation);
                            PlayMakerFSM fsm = goOte.GetComponent<PlayMakerFSM>();
                            BaseFun.SetLocalInt(fsm, "v_num", qi);
                            break;
                        }
                }
            }

            m_AIFSM.SendEvent("PLAYER_ONDEAD");
        }

        return true;
    }
    #endregion

    #region 受伤
    public override bool OnHurt(DamageParam p)
    {
        // Returns false only for an already dead monster; a miss or a heal still returns true.
        if (IsDead())
        {//已经死亡
            return false;
        }

        // The hit callback and buffs are applied before the miss roll, so they take effect even on
        // a miss.
        funOnHitMe(this, p.killerActor, p.skill );
        p.skill.BuffApply(p.killerActor,this);

        int damage = p.skill.GetDamage(p.killerActor, this, p.fFactor, p);
        damage = (int)FixedHurt(damage);

        // == 闪避
        if (UnityEngine.Random.Range(0,100) > p.killerActor.m_TempAttr.mingzhong)
        {
            // The roll is 0..99 and a miss happens when it exceeds the attacker's mingzhong, e.g.
            // mingzhong 80 misses on 81..99, 19 rolls in 100; mingzhong 99 or more never misses.
            DamageFlyFont(0, FFType.ByLost);
            return true;
        }

        // 减血变加血
        if (damage < 0)
        {
            // Negative damage heals by its size and skips funOnHurt, the hurt popup and
            // DamageApply.
            ResumeHp(-damage, true);
            p.skill.m_HurtSE.Bind(this, 1.2f);
            return true;
        }

        // funOnHurt may change the damage before it is shown and applied.
        damage = (int)funOnHurt.Invoke(this, p.killerActor, damage);

        // == 受击闪烁        
        FightBlink();
        killer = p.killerActor;
        FFType fftype = FFType.ByFriend;
        if (p.killerActor is Player)
        {
            // Only Player attacks choose a special popup, with back hit taking precedence over
            // critical; every other attacker uses ByFriend.
            fftype = p.bBackHit ? FFType.ByBack : (p.bCritical ? FFType.ByCritical : FFType.ByPlayer);
        }
        DamageFlyFont(damage, fftype);
        DamageApply(damage, p.bBackHit, p.killerActor);
        p.skill.m_HurtSE.Bind(this, 1.2f);

        AfterDamageApply(p,damage);

        // The base hurt reaction runs only for states ordered below 霸体; the damage has already
        // been applied either way.
        if( fstate < FState.霸体 )
        {
            base.OnHurt(p);
        }

        return true;
    }

    /// <summary>
    /// Trap damage skips the miss roll, buffs and funOnHurt, and passes no killer to DamageApply.
    /// </summary>
    public override void OnTrapDamage(TrapDamageParam tdp)
    {
        DamageFlyFont(tdp.damage, tdp.flyFontType);
        DamageApply( tdp.damage, false, null );
        base.OnTrapDamage(tdp);
    }
    #endregion

    #region 跳字
    /// <summary>
    /// Picks the popup prefab for the type and anchors it at bpHurt, or at the transform when
    /// bpHurt is null. ByLost shows no number.
    /// </summary>
    void DamageFlyFont(int damage, FFType flyFontType)
    {
        DamagePopup dp = null;
        switch (flyFontType)
        {
            case FFType.ByLost:
                dp = ResMgr.CreateObject<DamagePopup>(bpTop, ResMgr.solidData.byLost);
                dp.BindParent(null == bpHurt ? myTr : bpHurt, 1);
                break;
            case FFType.ByPoison:
                dp = ResMgr.CreateObject<DamagePopup>(bpTop, ResMgr.solidData.byPoison);
                dp.CreateDamagePopup(damage, null == bpHurt ? myTr : bpHurt, 1);
                break;
            case FFType.ByBack:
                dp = ResMgr.CreateObject<DamagePopup>(bpTop, ResMgr.solidData.baoji);
                dp.CreateDamagePopup(damage, null == bpHurt ? myTr : bpHurt, 1);
                break;
            case FFType.ByCritical:
                dp = ResMgr.CreateObject<DamagePopup>(bpTop, ResMgr.solidData.huixin);
                dp.CreateDamagePopup(damage, null == bpHurt ? myTr : bpHurt, 1);
                break;
            case FFType.ByMustKill:
                dp = ResMgr.CreateObject<DamagePopup>(bpTop, ResMgr.solidData.bisha);
                dp.CreateDamagePopup(damage, null == bpHurt ? myTr : bpHurt, 1);
                break;
            case FFType.ByPlayer:
                dp = ResMgr.CreateObject<DamagePopup>(bpTop, ResMgr.solidData.byPlayer);
                dp.CreateDamagePopup(damage, null == bpHurt ? myTr : bpHurt, 1);
                break;
            case FFType.ByFriendSkill:
                dp = ResMgr.CreateObject<DamagePopup>(bpTop, ResMgr.solidData.byFriendSkill);
                dp.CreateDamagePopup(damage, null == bpHurt ? myTr : bpHurt, 1);
                break;
            case FFType.ByEnemy:
                dp = ResMgr.CreateObject<DamagePopup>(bpTop, ResMgr.solidData.byEnemy);
                dp.CreateDamagePopup(damage, null == bpHurt ? myTr : bpHurt, 1);
                break;
            default:
                dp = ResMgr.CreateObject<DamagePopup>(bpTop, ResMgr.solidData.byFriend);
                dp.CreateDamagePopup(damage, null == bpHurt ? myTr : bpHurt, 1);
                break;
        }
    }
    #endregion

    #region 受伤扣血
    /// <summary>
    /// HP is reduced even on a corpse, but OnDeath fires only on the change from alive to HP at or
    /// below 0, so later hits never repeat the rewards. While the animator speed is 0 the death is
    /// queued on funUnLockFrameAction instead.
    /// </summary>
    public void DamageApply( int damage, bool backHit,Actor killer )
    {
        bool alive = !(IsDead());
        m_curHp -= damage;
        if (alive && m_curHp <= 0)
        {
            m_backKill = backHit;
            if (ani.speed > 0)
            {
                OnDeath(killer);
            }
            else
            {
                funUnLockFrameAction += OnDeath;
            }
        }
    }
    #endregion

    #region 武器
    public override void ActiveWeapon( bool bActive )
    {
        // Monsters without a child named Weapon ignore this call.
        if (m_Weapon)
        {
            m_Weapon.gameObject.SetActive(bActive);
        }
    }
    #endregion

    #region 攻击
    public override bool OnHitSomeOne(GameObject other, float dFactor)
    {
        bool bRes = false;
        // A hit counts only while a current skill exists and the monster is in the Cast state.
        if (curSkill && astate == AState.Cast)
        {
            curSkill.HitOther(gameObject, other, dFactor, ref bRes);
        }
        return bRes;
    }
    #endregion

    #region ai
    /// <summary>
    /// 是否被Team管理
    /// </summary>
    /// <param name="bSet">是否开关AI</param>
    /// <param name="bCC">是否碰撞</param>
    public override void SetAI(bool bSet, bool bCC)
    {
        if (m_AIFSM)
        {
            // The base receives the requested state gated by ResMgr.monAI, and the FSM itself also
            // stays off for a dead monster.
            base.SetAI(ResMgr.monAI && bSet,bCC);
            bSet = bSet && ResMgr.monAI && (!IsDead());
            m_AIFSM.enabled = bSet;
            // A remembered target is sent again one frame after the FSM comes back on.
            if (bSet && m_TargetGO)
            {
                StartCoroutine(DelaySetTarget());
            }
        }
    }
    IEnumerator DelaySetTarget()
    {
        yield return null;
        if (m_TargetGO)
        {
            SetAITarget(m_TargetGO);
        }
    }

    public virtual  void SetAITarget(GameObject go)
    {
        if (m_AIFSM)
        {
            // The target is remembered so that SetAI can restore it later.
            m_TargetGO = go;
            BaseFun.SetLocalGameObject(m_AIFSM, "v_target", go);
            m_AIFSM.SendEvent("PLAYER_SETTARGET");
        }
    }
    #endregion

    #region 仇敌
    /// <summary>
    /// Takes the hitter as target only when the FSM has none and retargeting by hit is allowed. A
    /// Player hit also has a 30% chance (rolls 0..29 of 0..99) to switch the target to the team
    /// player, and every Player hit counts toward the combo.
    /// </summary>
    public void AfterDamageApply(DamageParam p,int hp)
    {
        GameObject goTarget = BaseFun.GetLocalGameObject(aiFsm, "v_target");
        if (null == goTarget && p.killer && m_OverData.ModifyTargetByHit( data.ModifyTargetByHit ) )
        {
            BaseFun.SetLocalGameObject(m_AIFSM, "v_target", p.killer.gameObject);
        }

        if (p.killerActor is Player)
        {
            if (m_OverData.ModifyTargetByHit( data.ModifyTargetByHit) && UnityEngine.Random.Range(0, 100) < 30)
            {
                BaseFun.SetLocalGameObject(m_AIFSM, "v_target", Singleton<Team>.Get.player.gameObject);
            }

            Singleton<Team>.Get.combo.Attack();
        }
    }
    #endregion

    public override void OnMoveSpeedModified( float speed )
    {
        float minSpeed = data.PatrolSpeed;
        float maxSpeed = data.SprintSpeed;
        float fspeed = Mathf.Clamp(speed, minSpeed, maxSpeed);
        // Maps the speed to 0..1 between patrol and sprint speed for the animator, e.g. patrol 2,
        // sprint 6 and speed 5 give 0.75; speeds outside that range clamp to 0 or 1.
        ani.SetFloat("Speed", (fspeed - minSpeed) / (maxSpeed - minSpeed));
    }
}
