/*
 * Role extends Actor with a per-character attribute block (CurAttr) that backs level, HP and the
 * stat getters, adding Actor's own bonuses to strength, defence and luck. Per-frame coroutines
 * regenerate vitality and spirituality while the role is alive and allowed to. A third coroutine
 * counts down the fighting and fight-blend timers, and Process turns them into the animator
 * "Blend" value. Hits arrive through OnHurt or OnTrapDamage, and both reach DamageApply, which
 * fires OnDeath when HP crosses into death. Fight experience drives OnLevelUp, which rebases
 * CurAttr between table levels; ComboAttr turns fractional gains into whole stat points.
 */
using UnityEngine;
using System;
using System.Collections;

public abstract class Role : Actor
{
    public string storyVar { get; set; }

    [HeaderAttribute("Role属性")]
    public CurAttr m_CurAttr;
    public PlayerData m_Data;

    protected override ActorData _data
    {
        get { return m_Data; }
    }

    public override int level
    {
        get { return m_CurAttr.level; }
    }

    public override int maxHP
    {
        get { return m_CurAttr.maxHp; }
    }

    public override int curHP
    {
        get { return m_CurAttr.curHp; }
    }

    /// <summary>
    /// The attribute value plus Actor's bonus; realStr returns the attribute value alone.
    /// </summary>
    public override int str
    {
        get { return m_CurAttr.curStr + base.str; }
    }

    public virtual int realStr
    {
        get { return m_CurAttr.curStr; }
    }

    public override int def
    {
        get { return m_CurAttr.curDef + base.def; }
    }

    public virtual int realDef
    {
        get { return m_CurAttr.curDef; }
    }

    public override int lucky
    {
        get { return m_CurAttr.curLucky + base.lucky; }
    }

    /// <summary>
    /// Back attacks are allowed if either the attribute flag or the Actor base allows them.
    /// </summary>
    public override bool abilityBackKill
    {
        get { return m_CurAttr.canBackHit || base.abilityBackKill; }
    }

    public override float resumHp
    {
        get { return m_CurAttr.resumHp; }
    }

    public PlayerData data
    {
        get { return m_Data; }
    }

    public abstract SkillBase skill { get; }

    public SmartLock smartLock { get; set; }

    public Equip m_Equip = new Equip();

    public ComboAttr m_ComboAttr = new ComboAttr();

    public Action<Role> funOnComboModified { get; set; }

    public LastingBuffer m_LastingBuffer = new LastingBuffer();

    /// <summary>
    /// Both timers start at -1, so a new role is neither fighting nor blended until a timer is set
    /// above zero.
    /// </summary>
    public bool IsFighting
    {
        get { return _fighting > 0f; }
    }

    public bool IsFightBlend
    {
        get { return _fightBlend > 0f; }
    }

    public bool canResumVitality { get; set; }
    public bool canResumSpirituality { get; set; }

    /// <summary>
    /// A null handle means the loop has not been started. Init and SetAI start a loop only when its
    /// handle is null, and OnRest clears the handles.
    /// </summary>
    Coroutine _cVitality;
    Coroutine _cSpirituality;

    IEnumerator VitalityResume()
    {
        while (true) {
            yield return null;
            if (!IsDead() && canResumVitality) {
                // The rate is per second, scaled by frame time and clamped to [0, maxVitality].
                // Example: resumVitality 20 and tili 0 give 0.1545 * 1.2 = 0.1854 per second. This
                // loop yields before it updates.
                float rv = 0.1545f * (1f + m_CurAttr.resumVitality / 100f + m_TempAttr.tili / 100f);
                m_CurAttr.curVitality = Mathf.Clamp(m_CurAttr.curVitality + rv * Time.deltaTime, 0f, m_CurAttr.maxVitality);
            }
        }
    }

    IEnumerator ResumeSpirituality()
    {
        while (true) {
            if (!IsDead() && canResumSpirituality) {
                // Example: resumSpirituality 50 and lingli 0 give 0.0618 * 1.5 = 0.0927 per
                // second, clamped to [0, maxSpirituality]. Unlike the vitality loop, this one
                // updates before it yields.
                float rs = 0.0618f * (1f + m_CurAttr.resumSpirituality / 100f + m_TempAttr.lingli / 100f);
                m_CurAttr.curSpirituality = Mathf.Clamp(m_CurAttr.curSpirituality + rs * Time.deltaTime, 0f, m_CurAttr.maxSpirituality);
            }
            yield return null;
        }
    }

    float _fighting = -1f;
    float _fightBlend = -1f;
    /// <summary>
    /// Runs forever and lowers each positive timer by frame time, so a timer can end slightly below
    /// zero. It is started by Init when the object is active and by OnBattle.
    /// </summary>
    IEnumerator Drain()
    {
        while (true) {
            yield return null;
            if (_fighting > 0f) {
                _fighting -= Time.deltaTime;
            }
            if (_fightBlend > 0f) {
                _fightBlend -= Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// Deactivating the object stops its coroutines in Unity, so the handles are nulled to let
    /// SetAI or Init start fresh regen loops later.
    /// </summary>
    public void OnRest()
    {
        gameObject.SetActive(false);
        m_Buffer.Clear();
        _cVitality = null;
        _cSpirituality = null;
    }

    /// <summary>
    /// Reactivates the role and restarts Drain. SetAI then restarts the regen loops, because OnRest
    /// cleared their handles.
    /// </summary>
    public void OnBattle()
    {
        gameObject.SetActive(true);
        StartCoroutine(Drain());
        SetAI(true, true);
    }

    /// <summary>
    /// The order matters: Init() sets up Actor, the lock, combo and equipment, then the skill is
    /// bound. A non-null ca replaces the serialized attributes; a null one keeps them. storyvar
    /// must not be null because RefrashVar reads its Length.
    /// </summary>
    public virtual void Init(string storyvar, CurAttr ca)
    {
        Init();
        skill.Init(this);
        skill.SetData();

        if (null != ca) {
            m_CurAttr = ca;
        }
        storyVar = storyvar;
        RefrashVar();

        // Replaces any earlier handlers with a no-op.
        funOnComboModified = (a) => { };
        canResumVitality = true;
        canResumSpirituality = true;

        // Skipped when the component is inactive; SetAI starts the loops once the role is active.
        if (null == _cVitality && isActiveAndEnabled) {
            _cVitality = StartCoroutine(VitalityResume());
        }
        if (null == _cSpirituality && isActiveAndEnabled) {
            _cSpirituality = StartCoroutine(ResumeSpirituality());
        }
    }

    public override void Init()
    {
        base.Init();

        m_LastingBuffer.Init(this);

        smartLock = new SmartLock(this);
        m_ComboAttr.Init(this);
        m_Equip.Init(this);

        if (isActiveAndEnabled) {
            StartCoroutine(Drain());
        }
    }

    //恢复生命值
    public override void ResumeHp(int hp, bool bFlyFont = true)
    {
        // Dead roles are not healed. Example: curHp 90, maxHp 100, hp 25 gives 100, but base still
        // receives the full 25.
        if (IsDead()) {
            return;
        }
        m_CurAttr.curHp = Mathf.Clamp(m_CurAttr.curHp + hp, 0, m_CurAttr.maxHp);
        base.ResumeHp(hp, bFlyFont);
    }

    /// <summary>
    /// Starts any missing regen loop before handing the AI flags to Actor.
    /// </summary>
    public override void SetAI(bool bSet, bool bCC)
    {
        if (null == _cVitality && isActiveAndEnabled) {
            _cVitality = StartCoroutine(VitalityResume());
        }
        if (null == _cSpirituality && isActiveAndEnabled) {
            _cSpirituality = StartCoroutine(ResumeSpirituality());
        }
        base.SetAI(bSet, bCC);
    }

    public override void OnSkillFinish()
    {
        // FightPose(5) keeps the fight blend on for at least 5 seconds after any other skill ends.
        if (curSkill && curSkill.m_SlotType != SkillNodeBase.SlotType.腾挪) {     //腾挪时不进入战斗状态
            FightPose(5f);
        }
        base.OnSkillFinish();
    }

    /// <summary>
    /// Only raises the blend timer. If it is at 3, dur 5 sets it to 5; if it is at 7, dur 5 changes
    /// nothing. A non-positive dur that does not raise the timer resets it to 0 and forces the
    /// animator Blend to 0 immediately.
    /// </summary>
    public virtual void FightPose(float dur)
    {
        if (_fightBlend < dur) {
            _fightBlend = dur;
        } else if (dur <= 0f) {
            _fightBlend = 0f;
            ani.SetFloat("Blend", 0f);
        }
    }

    /// <summary>
    /// Overwrites both timers, even when that lowers them.
    /// </summary>
    public void Fighting(float dur)
    {
        _fighting = dur; _fightBlend = dur;
    }

    /// <summary>
    /// Extends _fighting to at least data.OutOfFighting and never shortens it.
    /// </summary>
    public virtual void RefrashFighting()
    {
        if (_fighting < data.OutOfFighting) {
            _fighting = data.OutOfFighting;
        }
    }

    /// <summary>
    /// Clears buffs and their visuals, refills HP, drops the current skill, reapplies AI according
    /// to ResMgr.manulCtrl and restarts idle from time 0, then runs Actor's relive.
    /// </summary>
    public override void OnRelive(bool bEffect)
    {
        if (bEffect) {
            GameObject go = ResMgr.CreateObject(myTr, ResMgr.solidData.ote_relive);
            Destroy(go, 1.5f);
        }

        m_Buffer.Clear();
        BaseFun.DestroyAllChild(bpBuff, false);
        m_CurAttr.curHp = m_CurAttr.maxHp;
        curSkill = null;
        SetAI(ResMgr.manulCtrl, true);
        ani.Play("idle", -1, 0f);
        base.OnRelive(bEffect);
    }

    public void RefrashVar()
    {
        // An empty storyVar skips global registration.
        if (storyVar.Length > 0) {
            BaseFun.SetGlobalGameObject(storyVar, gameObject);
        }
    }

    /// <summary>
    /// Returns whatever HitOther writes into bf, or false when there is no current skill. Every hit
    /// with a skill refreshes the fighting timer.
    /// </summary>
    public override bool OnHitSomeOne(GameObject other, float dFactor)
    {
        bool bf = false;
        if (curSkill) {
            if (curSkill.m_SetAITarget) {
                smartLock.AttackTarget(this, other);
            }
            curSkill.HitOther(gameObject, other, dFactor, ref bf);
            RefrashFighting();
        }
        return bf;
    }

    public override bool IsDead()
    {
        // lostMaxHP is the death threshold taken from Actor.
        return m_CurAttr.curHp <= lostMaxHP;
    }

    public override bool IsCritical()
    {
        // Range(0, 100) yields 0–99, so rateCritical 15 plus huixin 5 hits on 0–19, a 20% chance.
        return UnityEngine.Random.Range(0, 100) < (m_CurAttr.rateCritical + m_TempAttr.huixin);
    }

    //CalculateCriticalDamage
    public override float FixedDamageByCritical(float hp)
    {
        // factorCritical is a percentage: 200 damage with factor 150 gives 300.
        return hp * m_CurAttr.factorCritical / 100f;
    }

    public void MoveStop()
    {
        // Crossfades to idle only for states up to InAir in enum order, excluding Empty and
        // LowBack.
        if (astate != AState.Empty && astate <= AState.InAir && astate != AState.LowBack) {
            ani.CrossFade("idle", 0.24f);
        }
    }

    public override bool OnHurt(DamageParam p)
    {
        // Refreshing, notifying and applying skill buffs all happen before damage is computed, so
        // they still run when a roll or invincibility rejects the hit below.
        RefrashFighting();
        funOnHitMe(this, p.killerActor, p.skill);
        p.skill.BuffApply(p.killerActor, this);

        int nDamage = p.skill.GetDamage(p.killerActor, this, p.fFactor, p);    //传入攻击方和被攻击方的属性
        nDamage = (int)FixedHurt(nDamage);
        nDamage = BaseFun.FixedHurtByDCLevel(nDamage);
        // Only positive damage is rejected, and the method returns false. Healing or zero damage
        // continues.
        if (astate == AState.Roll || fstate == FState.无敌) {
            if (nDamage > 0) {
                return false;
            }
        }

        // The handler may rewrite the damage, including its sign.
        nDamage = (int)funOnHurt(this, p.killerActor, nDamage);

        if (null != smartLock) {
            smartLock.DamageSource(this, p.killer);
        }

        // Misses when 0–99 exceeds the attacker's mingzhong. With mingzhong 90, rolls 91–99 miss
        // (9%), showing a miss popup and still returning true.
        if (UnityEngine.Random.Range(0, 100) > (p.killerActor.m_TempAttr.mingzhong)) {
            DamageFlyFont(0, FFType.ByLost);
        } else {
            // Negative damage heals by its absolute value. Positive damage records the killer,
            // shows the number, applies it and binds the skill's m_HurtSE to this role.
            if (nDamage < 0) {              //回血
                ResumeHp(-nDamage);
            } else if (nDamage > 0) {
                killer = p.killerActor;
                DamageFlyFont(nDamage, FFType.ByEnemy);
                DamageApply(nDamage, p.killerActor);
                p.skill.m_HurtSE.Bind(this);

                // Actor's hurt handling runs only while fstate is below 无敌 in enum order.
                if (fstate < FState.无敌) {
                    base.OnHurt(p);
                }
            } else if (nDamage == 0 && fstate < FState.无敌) {
                base.OnHurt(p);
            }
        }
        return true;
    }

    public override void OnTrapDamage(TrapDamageParam tdp)
    {
        // Trap damage skips the hit roll, the invincibility check and funOnHurt, and gives no
        // killer.
        DamageFlyFont(tdp.damage, tdp.flyFontType);
        DamageApply(tdp.damage, null);
        RefrashFighting();
        base.OnTrapDamage(tdp);
    }

    protected void DamageFlyFont(int damage, FFType ffType)
    {
        DamagePopup damagePopup = null;
        // Popups are created under bpTop and anchored to bpHurt when set, otherwise to myTr. The
        // lost popup shows no number.
        switch (ffType) {
            case FFType.ByPoison:
                damagePopup = ResMgr.CreateObject<DamagePopup>(bpTop, ResMgr.solidData.byPoison);
                damagePopup.CreateDamagePopup(damage, bpHurt ? bpHurt : myTr);
                break;
            case FFType.ByLost:
                damagePopup = ResMgr.CreateObject<DamagePopup>(bpTop, ResMgr.solidData.byLost);
                damagePopup.BindParent(bpHurt ? bpHurt : myTr);
                break;
            default:
                damagePopup = ResMgr.CreateObject<DamagePopup>(bpTop, ResMgr.solidData.byEnemy);
                damagePopup.CreateDamagePopup(damage, bpHurt ? bpHurt : myTr);
                break;
        }
    }

    protected void DamageApply(int damage, Actor killer)
    {
        // OnDeath fires only on the hit that crosses into death, and HP is then pinned to -1.
        // Later damage to a dead role lowers HP without another OnDeath.
        var prevNotDead = !this.IsDead();
        m_CurAttr.curHp -= damage;
        if (prevNotDead && this.IsDead()) {
            m_CurAttr.curHp = -1;
            OnDeath(killer);
        }
    }

    public virtual void OnAddQi(int exp)
    {
        m_CurAttr.curQi += exp;
    }

    public virtual void OnAddFightExp(int exp)
    {
        // Each call grants at least 1 experience and can trigger at most one level-up.
        exp = Mathf.Max(exp, 1);
        m_CurAttr.fightExp += exp;
        if (m_CurAttr.fightExp >= m_CurAttr.upgradeExp) {
            OnLevelUp();
        }
    }

    public virtual void OnLevelUp()
    {
        // With no next-level row, nothing changes and experience keeps piling up. The current row
        // is subtracted to keep gains beyond the table, then the next row is added. Example: maxHp
        // 130, level-5 HP 100, level-6 HP 120 give 150, with HP refilled to 150.
        if (null != CsvMgr.QueryFtAttr(m_Data.ID, m_CurAttr.level + 1)) {
            m_CurAttr.fightExp -= m_CurAttr.upgradeExp;
            CurAttr fadd = m_CurAttr - CsvMgr.QueryFtAttr(m_Data.ID, m_CurAttr.level);
            m_CurAttr = fadd + CsvMgr.QueryFtAttr(m_Data.ID, m_CurAttr.level + 1);
        }
    }

    public override void KillMySelf(bool playDeath)
    {
        // Deals maxHP + 1 as trap damage, so it uses the same popup, DamageApply and death path as
        // a trap hit.
        OnTrapDamage(new TrapDamageParam(DDType.肉体伤害, AState.Empty, Vector3.zero, (maxHP+1), FFType.SmartMatch));
    }

    protected virtual void UpdateAniBlend()
    {
        // Blend is 1 while either timer is positive, otherwise 0.
        ani.SetFloat("Blend", (IsFightBlend || IsFighting) ? 1 : 0);
    }

    protected override void Process()
    {
        UpdateAniBlend();
        base.Process();
    }

    [Serializable]
    public class CurAttr
    {
        [TooltipAttribute("等级")]
        public int level;
        [TooltipAttribute("当前血量")]
        public int curHp;
        [TooltipAttribute("最大血量")]
        public int maxHp;
        [TooltipAttribute("当前攻击")]
        public int curStr;
        [TooltipAttribute("当前防御")]
        public int curDef;
        [TooltipAttribute("当前幸运")]
        public int curLucky;
        [TooltipAttribute("生命回复加快x%")]
        public float resumHp;
        [TooltipAttribute("连击感悟")]
        public int combolLevel;

        [TooltipAttribute("最大体力[0~5]")]
        public float maxVitality = 1f;
        [TooltipAttribute("当前体力[0~5]")]
        public float curVitality;
        [TooltipAttribute("体力回复加快x%")]
        public float resumVitality;

        [TooltipAttribute("最大灵力[0~9]")]
        public int maxSpirituality = 1;
        [TooltipAttribute("当前灵力[0~9]")]
        public float curSpirituality;
        [TooltipAttribute("灵力回复加快x%")]
        public float resumSpirituality;

        [TooltipAttribute("炁")]
        public int curQi;
        [TooltipAttribute("战斗经验")]
        public int fightExp;
        [TooltipAttribute("升级所需经验")]
        public int upgradeExp;

        [TooltipAttribute("可以对敌人进行背击")]
        public bool canBackHit;

        [TooltipAttribute("会心一击几率x%")]
        public float rateCritical;
        [TooltipAttribute("会心一击伤害(会效)x%")]
        public float factorCritical;

        public CurAttr() { }
        /// <summary>
        /// Builds attributes from a table row with full HP and no qi or experience. Luck stays 0,
        /// and max vitality and max spirituality keep their default of 1.
        /// </summary>
        public CurAttr(ref FtAttr pFtAttr)
        {
            level = pFtAttr.m_Level;
            maxHp = pFtAttr.m_HP;
            curHp = maxHp;
            curStr = pFtAttr.m_Str;
            curDef = pFtAttr.m_Def;
            curQi = 0;
            fightExp = 0;
            upgradeExp = pFtAttr.m_Exp;
        }

        /// <summary>
        /// Removes only the table's HP, strength and defence parts. The result has level 0, HP
        /// refilled to the new maxHp and upgradeExp taken from b; every other field is copied.
        /// </summary>
        public static CurAttr operator - (CurAttr a, FtAttr b)
        {
            var af = new CurAttr();
            af.level = 0;
            af.maxHp = a.maxHp - b.m_HP;
            af.curHp = af.maxHp;
            af.curStr = a.curStr - b.m_Str;
            af.curDef = a.curDef - b.m_Def;
            af.curLucky = a.curLucky;
            af.resumHp = a.resumHp;
            af.combolLevel = a.combolLevel;

            af.curVitality = a.curVitality; af.maxVitality = a.maxVitality; af.resumVitality = a.resumVitality;
            af.curSpirituality = a.curSpirituality; af.maxSpirituality = a.maxSpirituality; af.resumSpirituality = a.resumSpirituality;

            af.curQi = a.curQi;
            af.fightExp = a.fightExp;
            af.upgradeExp = b.m_Exp;

            af.canBackHit = a.canBackHit;
            af.rateCritical = a.rateCritical;
            af.factorCritical = a.factorCritical;
            return af;
        }

        /// <summary>
        /// Adds a table row's HP, strength and defence, takes level and upgradeExp from it and
        /// refills HP. Every other field is copied.
        /// </summary>
        public static CurAttr operator + (CurAttr a, FtAttr b)
        {
            var af = new CurAttr();
            af.level = b.m_Level;
            af.maxHp = a.maxHp + b.m_HP;
            af.curHp = af.maxHp;
            af.curStr = a.curStr + b.m_Str;
            af.curDef = a.curDef + b.m_Def;
            af.curLucky = a.curLucky;
            af.resumHp = a.resumHp;
            af.combolLevel = a.combolLevel;

            af.curVitality = a.curVitality; af.maxVitality = a.maxVitality; af.resumVitality = a.resumVitality;
            af.curSpirituality = a.curSpirituality; af.maxSpirituality = a.maxSpirituality; af.resumSpirituality = a.resumSpirituality;

            af.curQi = a.curQi;
            af.fightExp = a.fightExp;
            af.upgradeExp = b.m_Exp;

            af.canBackHit = a.canBackHit;
            af.rateCritical = a.rateCritical;
            af.factorCritical = a.factorCritical;
            return af;
        }
    }

    [Serializable]
    public class ComboAttr
    {
        private Role _owner;

        [TooltipAttribute("加血量")]
        public float _hp;
        [TooltipAttribute("加攻击")]
        public float _str;
        [TooltipAttribute("加防御")]
        public float _def;

        public void Init(Role p)
        {
            _owner = p;
        }

        public void AddHp(float v)
        {
            _hp += v;
            // Only whole points of 1 or more move across. Negative input just lowers the stored
            // fraction and never takes points away.
            if (_hp >= 1f) {
                _owner.m_CurAttr.maxHp += (int)_hp;
                _owner.m_CurAttr.curHp += (int)_hp;
                _hp -= (int)_hp;
            }
        }

        public void AddStr(float v)
        {
            _str += v;
            if (_str >= 1f) {
                _owner.m_CurAttr.curStr += (int)_str;
                _str -= (int)_str;
            }
        }

        public void AddDef(float v)
        {
            _def += v;
            if (_def >= 1f) {
                _owner.m_CurAttr.curDef += (int)_def;
                _def -= (int)_def;
            }
        }
    }
}
