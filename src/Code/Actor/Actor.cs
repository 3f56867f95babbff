/*
 * Abstract base for characters. Init caches components, snapshots layers and installs do-nothing
 * default callbacks; after that, each frame while alive, Update decays any hit-back push and moves
 * the CharacterController by it. Incoming hits go through OnHurt, which rolls a hit chance, may
 * spawn a hurt FSM prefab and starts a push through SetHitBack. OnDeath, LockFrame, OnSpeed and
 * the astate setter keep animation state and animator speed in step. Subclasses supply data, stats
 * and the AI FSM by overriding virtual members, whose base versions return fixed placeholders.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

/// <summary>
/// 角色
/// </summary>
public abstract class Actor : MonoBehaviour, IActor
{
    /// <summary>
    /// 临时属性
    /// </summary>
    [System.Serializable]
    public class TempAttr
    {
        /// <summary>
        /// Flat bonuses read by the str, def and lucky getters, which also add 1, so a zero bonus
        /// yields 1.
        /// </summary>
        public int str;
        public int def;
        public int lucky;
        /// <summary>
        /// ignoreHurt, upDamage and deepHurt are percentages: FixedDamage and FixedHurt divide them
        /// by 100.
        /// </summary>
        public float ignoreHurt;
        public float upDamage;
        public float deepHurt;
        /// <summary>
        /// Fraction of maxHP counted as lost; lostMaxHP truncates the product, e.g. 1000 × 0.25
        /// gives 250.
        /// </summary>
        public float lostMaxHpFactor;

        public float huixin;
        public float tili;
        public float lingli;
        public float jinu;

        public float mingzhong = 100.0f;

        /// <summary>
        /// Speed multipliers where 1 means unchanged; OnSpeedRestore applies the one that deviates
        /// most from 1, and OnScale writes scSpeed.
        /// </summary>
        public float cqSpeed = 1.0f;
        public float gbSpeed = 1.0f;
        public float bfSpeed = 1.0f;
        public float scSpeed = 1.0f;

        /// <summary>
        /// Scales drug healing in ResumeHpByDrug after clamping to 0–1, so values above 1 never
        /// raise healing.
        /// </summary>
        public float drugFactor = 1.0f;
    }

    [Header("Actor属性")]
    [Tooltip("模型ID")]
    public int m_ShowID;

    [Tooltip("覆写数据")]
    public ActorData.OverData m_OverData = new ActorData.OverData();

    [Tooltip("Buffer状态管理")]
    public Buffer m_Buffer = new Buffer();

    [Tooltip("伤害抗性")]
    public KDamageMgr m_KDamage = new KDamageMgr();

    // 动态速度
    protected float m_SpeedFactor = 1.0f;

    // 我的Mesh障碍链
    public HashSet<OffMeshLink> omls = new HashSet<OffMeshLink>();

    public TempAttr m_TempAttr = new TempAttr();

    // 运动控制

    Vector3 m_AccSpeed = Vector3.zero;
    // 减速度
    float m_HitBackAcc = 9.8f;

    
    AState _astate;
    // 动画控制
    Animator _ani;
    // 角色控制
    CharacterController _cc;
    // 导航
    Walker _agent;
    
    // 是否已经初始化
    bool _bInit;
    
    // transform缓存
    Transform _myTr;

    // 脸部缓存
    Transform _bpTop;
    
    // Buff缓存
    Transform _bpBuff;

    // 受击缓存
    Transform _bpHurt;

    // 死亡特效缓存
    GameObject _fxDeath;

    // 击中某物
    public abstract bool OnHitSomeOne(GameObject other, float dFactor);

    // AI状态机
    public abstract PlayMakerFSM aiFsm { get; }
    
    /// <summary>
    /// Empty hooks for subclasses; the base Actor does nothing when they are called.
    /// </summary>
    public virtual void KillMySelf(bool playDeath) { }

    public virtual void ActiveWeapon(bool bActive) { }
    public virtual void OnMoveSpeedModified(float speed) { }

    // 是否暴击
    public virtual bool IsCritical()
    {
        return false;
    }

    // 暴击伤害矫正
    public virtual float FixedDamageByCritical(float hp)
    {
        return hp;
    }

    /// <summary>
    /// Returns null here, so members that read data (abilityBackKill, OnDeath, OnTrapDamage,
    /// OnHurt, SetHitBack) need a subclass that overrides _data or data.
    /// </summary>
    protected virtual ActorData _data
    {
        get
        {
            return null;
        }
    }


    public virtual ActorData data
    {
        get
        {
            return _data;
        }
    }

    // 是否拥有背击能力
    public virtual bool abilityBackKill
    {
        get
        {
            // Tests a single flag bit of data.m_Bits; other bits do not affect the result.
            return (data.m_Bits & ActorData.BitFlags.拥有背击能力) != 0;
        }
    }

    // 获得速度系数
    public float spdfactor
    {
        get
        {
            return m_SpeedFactor;
        }
    }

    // 初始化状
    protected bool m_bInitAI;

    /// <summary>
    /// Base stat getters return fixed placeholders (level, maxHP and curHP are 1, resumHp is 0)
    /// until a subclass overrides them.
    /// </summary>
    public virtual int level 
    {
        get { return 1; }
    }

    // 已经损失的最大生命值
    public virtual int lostMaxHP
    {
        get { return (int)(maxHP * m_TempAttr.lostMaxHpFactor); }
    }

    // 最大生命值
    public virtual int maxHP
    {
        get { return 1; }
    }

    // 当前生命值
    public virtual int curHP 
    {
        get { return 1; }
    }

    // 力量
    public virtual int str
    {
        get { return m_TempAttr.str + 1;  }
    }

    // 防御
    public virtual int def
    {
        get { return m_TempAttr.def + 1;  }
    }

    // 幸运
    public virtual int lucky
    {
        get { return m_TempAttr.lucky + 1;  }
    }

    // 身体、生命体的恢复能力
    public virtual float resumHp
    {
        get { return 0;  }
    }

    // 速度
    public virtual Vector3 velocity { get; set; }

    // 脸部
    public ActorFace face { get; set; }

    // 当前释放的技能
    public SkillNode curSkill { get; set; }
    
    // 技能Fsm
    public PlayMakerFSM skillFsm { get; set; }

    // 锁住位置状态
    public bool buffLockPos { get; set; }

    // 动作状态
    // 当计算进程为非实时运行时，速度为0则认为绝对静态，则动画只能由FState控制
    public AState astate
    {
        get
        {
            return _astate;
        }

        set
        {
            // While the animator is frozen (speed 0), any state ordered below BlinkDying is stored
            // as LockFrame instead; e.g. setting Idle with speed 0 leaves LockFrame, while
            // BlinkDying and later states still go through.
            if(ani != null  && ani.speed == 0 && value < AState.BlinkDying)
            {
                _astate = AState.LockFrame;
            }
            else
            {
                _astate = value;
            }
        }
    }

    // 因谁死亡
    public Actor killer { get; set; }

    // 帧动作状态
    public FState fstate { get; set; }

    // 速度状态
    public DBuffState speState { get; set; }

    // 动画
    public Animator ani {
        get
        {
            // The Unity null check also fetches the component again if the cached one was
            // destroyed; cc, agent and myTr use the same lazy pattern.
            if (!_ani)
            {
                _ani = GetComponent<Animator>();
            }
            return _ani;
        }
    }

    // 角色控制
    public CharacterController cc
    {
        get
        {
            if (!_cc)
            {
                _cc = GetComponent<CharacterController>();
            }

            return _cc;
        }
    }
    public AudioSource ads { get; private set; }

    public GameObject _stepFX;

    // 导航
    public Walker agent
    {
        get
        {
            if(!_agent)
            {
                _agent = GetComponent<Walker>();
            }
            return _agent;
        }
    }

    // 自定义死亡动作
    public Func<bool> funDeathAction { get; set; }

    // 使用物品
    public Func<ItemData, bool> funOnUseItem { get; set; }

    // 解开动作帧的事件
    public Func<Actor, bool> funUnLockFrameAction { get; set; }

    // 收到技能伤害时
    public Action<Actor, Actor, SkillNode> funOnHitMe { get; set; }

    // 伤害生效时
    public Action<Actor, SkillNode> funOnCastSkill { get; set; }

    // 伤害别人时
    public Action<Actor, Actor, SkillNode> funOnHitOther { get; set; }

    // 自身受到伤害后 返回量
    public Func<Actor, Actor, float, float> funOnHurt { get; set; }

    // 当自身死亡时
    public Action<Actor> funOnDie { get; set; }

    // 陷阱伤害
    public Action<Actor, TrapDamageParam> funOnTrapDamage { get; set; }

    // 转向缓存
    public Transform myTr
    {
        get
        {
            if (!_myTr)
            {
                _myTr = transform;
            }
            return _myTr;
        }
    }

    // 我的碰撞
    public Collider myCollider { get; private set; }

    // 链接到我的关节
    public OffMeshLink oml { get; set; }
    
    // 宿主
    public Actor host
    {
        // Returns itself, so callers that work through IActor get the owning Actor; BodyPart
        // returns its monster here instead.
        get
        {
            return this;
        }
    }

    // 物体
    public GameObject obj
    {
        get
        {
            return gameObject;
        }
    }

    // 头顶区块
    public Transform bpTop
    {
        get
        {
            return _bpTop;
        }
    }

    public Transform bpBuff
    {
        get
        {
            return _bpBuff;
        }
    }

    public Transform bpHurt
    {
        get
        {
            return _bpHurt;
        }
    }

    public GameObject fxDeath
    {
        get
        {
            return _fxDeath;
        }
    }

    /// <summary>
    /// Resets killer and buffLockPos, caches the transform and components, and finds the BP_Top,
    /// BP_Buff, BP_Hurt and BP_Fire anchors that popups, the face and death cleanup use later.
    /// </summary>
    public virtual void Init()
    {
        killer = null;
        // 获得缓存对象
        _bInit = true;
        _myTr = transform;
        buffLockPos = false;
        myCollider = GetComponent<Collider>();
        _ani = GetComponent<Animator>();
        _cc = GetComponent<CharacterController>();
        ads = GetComponent<AudioSource>();
        // An AudioSource is added when missing, so ads is set after Init and sends its output to
        // the effects mixer group.
        if (!ads)
        {
            ads = gameObject.AddComponent<AudioSource>();
        }
        if (ads)
        {
            ads.outputAudioMixerGroup = ResMgr.soundMgr.seMixer;
        }
        _agent = GetComponent<Walker>();
        _bpTop = BaseFun.GetBP(_myTr, "BP_Top");
        _bpBuff = BaseFun.GetBP(_myTr, "BP_Buff");
        _bpHurt = BaseFun.GetBP(_myTr, "BP_Hurt", false);
        _bpFire = BaseFun.GetBP(_myTr, "BP_Fire", false);

        
        // 创建脸部
        face = ResMgr.CreateObject<ActorFace>(bpTop, ResPath.UI_FacePlane);
        // The face is created under BP_Top and hidden at once; SetAI hides it again.
        face.Hide();

        // 初始化Buff
        m_Buffer.Init(this);
        // 抗性
        m_KDamage.Init(this);
        
        // 默认值
        funOnUseItem = (ItemData item) => { return true; };

        // 默认锁定动作帧
        funUnLockFrameAction = (Actor a)=> { return true; };

        // 默认受击
        funOnHitMe = (Actor a, Actor b, SkillNode c)=> { return; };

        // 默认施放技能
        funOnCastSkill = (Actor a, SkillNode b) => { return; };

        // 默认击中
        funOnHitOther = (Actor a, Actor b, SkillNode c) => { return; };

        // 默认受伤
        funOnHurt = (Actor a, Actor b, float f) => { return f; };

        // 默认死亡
        funOnDie = (Actor a) => { return; };

        // 默认陷阱伤害
        funOnTrapDamage = (Actor a, TrapDamageParam b) => { return; };

        // 修改状态图层
        var colliders = GetComponentsInChildren<Collider>();
        var renderers = GetComponentsInChildren<Renderer>();

        // Records the original layer of each child collider object and then each renderer object,
        // the renderers placed after the colliders; e.g. 3 colliders and 2 renderers give 5
        // entries with the renderers at 3 and 4. An object that has both appears twice.
        layParts = new LayerObj[colliders.Length + renderers.Length];

        for(int i = 0; i < colliders.Length; i ++)
        {
            layParts[i] = new LayerObj();
            layParts[i].obj = colliders[i].gameObject;
            layParts[i].layer = colliders[i].gameObject.layer;
        }

        for (int i = 0, j = colliders.Length; i < renderers.Length; i ++)
        {
            layParts[i + j] = new LayerObj();
            layParts[i + j].obj = renderers[i].gameObject;
            layParts[i + j].layer = renderers[i].gameObject.layer;
        }
    }

    public void RestoreLayer()
    {
        // Writes back the layers recorded in Init, skipping objects destroyed since; layParts is
        // built only in Init, so Init must have run first.
        foreach(var e in layParts)
        {
            if(e.obj)
            {
                e.obj.layer = e.layer;
            }
        }
    }
    
    // 设置FSM物体
    public void SetFsmVar(string varName, GameObject go)
    {
        BaseFun.SetLocalGameObject(aiFsm, varName, go, false);
    }

    /// <summary>
    /// Disables the CharacterController and Walker so they stop driving this actor; UpdateGetCtrl
    /// turns both back on.
    /// </summary>
    public virtual void UpdateLeaveCtrl()
    {
        if (cc)
        {
            cc.enabled = false;
        }
        if (agent)
        {
            agent.enabled = false;
        }
    }
    public virtual void UpdateGetCtrl()
    {
        if (cc)
        {
            cc.enabled = true;
        }
        if (agent)
        {
            agent.enabled = true;
        }
    }
    // 生命体回复生命
    public virtual void ResumeHpByDrug(int hp)
    {
        // 血量
        hp = Mathf.RoundToInt(hp * Mathf.Clamp(m_TempAttr.drugFactor, 0, 1));

        // hp has already been scaled by drugFactor clamped to 0–1 and rounded, e.g. 100 with
        // factor 0.35 gives 35, and factor 1.5 gives 100.
        ResumeHp(hp);
    }
    public virtual void ResumeHp(int hp, bool bFlyFont = true)
    {
        // 血量
        if (bFlyFont)
        {
            // The base version only spawns the heal popup at BP_Top; it changes no stored value.
            DamagePopup dp = ResMgr.CreateObject<DamagePopup>(bpTop,
                ResMgr.solidData.jiaxue);

            dp.CreateResumePopup(hp, _myTr, 1);
        }
    }

    // 重新激活
    public virtual void OnRelive(bool bEffect)
    {
        astate = AState.Idle;
        speState = DBuffState.无;
        // agent is used without a null check, so reviving expects a Walker component.
        agent.enabled = true;
    }

    public virtual void OnSpeed(float speed, bool modifyAni = false)
    {
        // 动作变速
        m_SpeedFactor = speed;
        // While frame-locked the animator speed stays 0; m_SpeedFactor is still stored, and
        // LockFrame(false) applies it on unlock.
        if (modifyAni && astate != AState.LockFrame)
        {
            ani.speed = speed;
        }
    }

    public void OnSpeedRestore(bool modifyAni)
    {
        // Each value is how far a multiplier sits from 1; when ResMgr.manulCtrl is false all four
        // are 0 and the else branch restores speed 1.
        var jsFc= ResMgr.manulCtrl ? Mathf.Abs(m_TempAttr.gbSpeed - 1) : 0;
        var jmFc= ResMgr.manulCtrl ? Mathf.Abs(m_TempAttr.cqSpeed - 1)  : 0;
        var bfFc= ResMgr.manulCtrl ? Mathf.Abs(m_TempAttr.bfSpeed - 1)  : 0;
        var scFc = ResMgr.manulCtrl ? Mathf.Abs(m_TempAttr.scSpeed - 1) : 0;

        // Applies the multiplier whose deviation is strictly largest, e.g. gbSpeed 0.5 (0.5)
        // against cqSpeed 1.2 (0.2) selects 0.5; if gbSpeed and cqSpeed both deviate by 0.5 and
        // the others by 0, no branch matches and speed falls back to 1.
        if (jsFc>jmFc&&jsFc>bfFc&&jsFc>scFc)
        {
            OnSpeed(m_TempAttr.gbSpeed, modifyAni);
        }
        else if (jmFc > jsFc && jmFc > bfFc && jmFc > scFc)
        {
            OnSpeed(m_TempAttr.cqSpeed, modifyAni);
        }
        else if (bfFc > jsFc && bfFc > scFc)
        {
            OnSpeed(m_TempAttr.bfSpeed, modifyAni);
        }
        else if (scFc > jsFc && scFc > jmFc && scFc > bfFc)
        {
            OnSpeed(m_TempAttr.scSpeed, modifyAni);
        }
        else
        {
            OnSpeed(1f, modifyAni);
        }

    }

    /// <summary>
    /// Scale also sets the speed factor, and writing scSpeed lets OnSpeedRestore consider it later;
    /// the animator speed is not changed here.
    /// </summary>
    public virtual void OnScale(float s)
    {
        // 动作变速
        m_SpeedFactor = s;
        m_TempAttr.scSpeed = s;

        myTr.localScale = new Vector3(s, s,s);
    }

    public virtual void OnResetScale()
    {
        // 动作变速
        m_SpeedFactor = 1f;
        m_TempAttr.scSpeed = 1f;

        myTr.localScale = Vector3.one;
    }

    public virtual void OnHide(bool bHide)
    {
        // 默认这里切换网格即可
        if (bHide)
        {
            // Renderers hidden here are kept in m_HideRenderers so that unhiding restores exactly
            // those, skipping any destroyed in between.
            var arrChild = GetComponentsInChildren<Renderer>();
            foreach (var r in arrChild)
            {
                r.enabled = false;
                m_HideRenderers.Add(r);
            }
        }
        else
        {
            foreach(var r in m_HideRenderers)
            {
                if(r)
                {
                    r.enabled = true;
                }
            }
            m_HideRenderers.Clear();
        }
    }

    // 设置死亡
    public virtual bool OnDeath(Actor killer)
    {
        if(_stepFX)
        {
            _stepFX.SetActive(false);
        }
        // The killer is recorded before funOnDie runs, and buffs and the current skill are cleared
        // before the death condition is checked.
        this.killer = killer;

        // 副死亡
        funOnDie(this);

        m_Buffer.Clear();

        // 中断技能
        OnSkillBreak();

        // 判断死亡条件，不符合死亡条件则点击死亡动作
        if (funDeathAction == null || funDeathAction())
        {
            // With no funDeathAction, or when it returns true, the actor enters Die, effects under
            // BP_Fire are removed and the death effect is bound; otherwise the method returns
            // false and astate is left as it was.
            astate = AState.Die;
            fstate = FState.None;
            speState = DBuffState.无;
            BaseFun.DestroyAllChild(_bpFire, false);
            _fxDeath = data.m_DeathSE.Bind(this, -1);
            return true;
        }
        return false;
    }

    public void FaceTo(Vector3 pos)
    {
        // Flattening the target to the actor's own height keeps it upright while turning.
        pos.y = myTr.position.y;
        myTr.LookAt(pos);
    }


    public virtual bool IsDead()
    {
        return false;
    }

    // 技能终断
    public virtual void OnSkillBreak()
    {
        // Break tells the skill it was interrupted, whereas OnSkillFinish calls OnFinish; both
        // clear curSkill even when it was already null.
        if(curSkill)
        {
            curSkill.Break(this);
        }
        curSkill = null;
    }

    // 技能完成结束
    public virtual void OnSkillFinish()
    {
        if(curSkill)
        {
            curSkill.OnFinish();
        }
        curSkill = null;
    }

    public virtual float BaseDamage(float str, float def)
    {
        return BaseFun.GetBaseDamage(str, def);
    }

    // 修正输出伤害 1 + m_TempAttr.upDamage / 100;
    public virtual float FixedDamage(float damage)
    {
        // upDamage is a percentage bonus, e.g. 20 turns 100 into 120.
        return damage * (1f + m_TempAttr.upDamage / 100f);
    }

    // 修正受到伤害 1 - m_TempAttr.ignoreHurt / 100 + m_TempAttr.deepHurt / 100;
    public virtual float FixedHurt(float damage)
    {
        // e.g. ignoreHurt 30 and deepHurt 10 give a 0.8 multiplier, so 100 becomes 80.
        return damage * (1f - m_TempAttr.ignoreHurt / 100f + m_TempAttr.deepHurt / 100f);
    }

    // 锁定/解锁帧
    public virtual void LockFrame(bool bLock)
    {
        // Locking freezes the animator and marks LockFrame; unlocking restores the stored speed
        // factor, returns to Idle and passes the recorded killer to funUnLockFrameAction.
        if(bLock)
        {
            ani.speed = 0;
            astate = AState.LockFrame;
        }
        else
        {
            ani.speed = m_SpeedFactor;
            astate = AState.Idle;
            funUnLockFrameAction(killer);
        }
    }

    public virtual void OnTrapDamage(TrapDamageParam tdp)
    {
        // The callback runs on every trap hit; the reaction below runs only when the current state
        // is ordered at or below the trap's hit state, so higher states are not interrupted.
        funOnTrapDamage(this, tdp);

        if (astate <= tdp.hitState)
        {
            switch(tdp.hitState)
            {
                case AState.Hit:
                    {
                        if (data.canHit)
                        {
                            // Hit and HitFly both use tdp.hitBack as a push velocity that Process
                            // then decays; HitDown has no animation and only logs.
                            m_AccSpeed = tdp.hitBack;
                            ani.Play("hit", -1, 0);
                            if(aiFsm)
                            {
                                aiFsm.SendEvent("PLAYER_ONHIT");
                            }
                        }
                        break;
                    }
                case AState.HitFly:
                    {
                        if (data.canHitFly)
                        {
                            m_AccSpeed = tdp.hitBack;
                            ani.Play("hitfly", -1, 0);
                            if (aiFsm)
                            {
                                aiFsm.SendEvent("PLAYER_ONHIT");
                            }
                        }
                        break;
                    }
                case AState.HitDown:
                    {
                        Debug.Log("没有击倒动作");
                        break;
                    }
            }
        }
    }

    Coroutine _cBlink;
    public void FightBlink()
    {
        // _cBlink blocks overlapping flashes; the coroutine is started on CoroutineMgr.Get rather
        // than on this actor.
        if(_cBlink == null && isActiveAndEnabled)
        {
            _cBlink = CoroutineMgr.Get.StartCoroutine(_Blink());
        }
    }

    IEnumerator _Blink()
    {
        var smrs = GetComponentsInChildren<SkinnedMeshRenderer>();

        foreach(var s in smrs)
        {
            // Appends the blink material as an extra slot for 0.1 s, then removes the last slot
            // again; renderers destroyed during the wait are skipped.
            Material[] arr = new Material[s.materials.Length + 1];
            s.materials.CopyTo(arr, 0);
            arr[s.materials.Length] = ResMgr.solidData.matBlink;
            s.materials = arr;
        }

        yield return new WaitForSeconds(0.1f);

        foreach (var s in smrs)
        {
            if(s)
            {
                var list = new List<Material>(s.materials);
                list.RemoveAt(list.Count - 1);
                s.materials = list.ToArray();
            }
        }

        _cBlink = null;
    }

    // 被打
    public virtual bool OnHurt(DamageParam p)
    {
        // Random.Range with int arguments yields 0–99, so an m_HitRate of 100 always hits and 0
        // hits only through the luck check.
        var bHit = Random.Range(0, 100) < p.skill.m_HitRate || BaseFun.CheckByLuck(p.killerActor, this);



        if (!IsDead() && bHit)
        {
            if(p.skill.fsmHurt)
            {
                // 没有受伤或者正在受伤可相同处理
                if (astate < p.skill.m_HurtState || astate == AState.Hit && p.skill.m_HurtState == AState.Hit)
                {
                    // 判断受击
                    GameObject fsm = null;

                    // A new hurt reaction starts only when the current state is ordered below the
                    // skill's hurt state, or when a Hit lands during Hit; HitDown and HitFly fall
                    // back to the shared hurtFSM when the actor can only take plain hits.
                    switch (p.skill.m_HurtState)
                    {
                        case AState.Hit:
                            fsm = data.canHit ? p.skill.fsmHurt : null;
                            break;
                        case AState.HitDown:
                            fsm = data.canHitDown ? p.skill.fsmHurt : data.canHit ? ResMgr.solidData.hurtFSM : null;
                            break;
                        case AState.HitFly:
                            fsm = data.canHitFly ? p.skill.fsmHurt : data.canHit ? ResMgr.solidData.hurtFSM : null;
                            break;
                    }
                    if (fsm)
                    {
                        OnSkillBreak();
                        // Each reaction instantiates its own FSM prefab and tells it who was
                        // wounded and by whom; the running skill is broken first.
                        GameObject go = GameObject.Instantiate(fsm);
                        var pfsm = go.GetComponent<PlayMakerFSM>();

                        BaseFun.SetLocalGameObject(pfsm, "v_wounded", gameObject, false);
                        BaseFun.SetLocalGameObject(pfsm, "v_killer", p.killer, false);
                        
                        if (aiFsm)
                        {
                            aiFsm.SendEvent("PLAYER_ONHIT");
                        }

                        data.m_HurtSE.Bind(this, 2);
                    }
                }
            }
            
            // The push applies to any landed hit on a living actor, even when no hurt FSM ran; the
            // method returns true whether or not the hit landed.
            if(p.skill.m_HitBack > 0 && data.canHitBack)
            {
                SetHitBack(p.skill.m_HBType, p.skill.m_HitBack, p.skill.m_HitBackAcc, p.killerActor.myTr, false);
            }
        }

        return true;
    }

    // 设置被推开
    public virtual void SetHitBack(HitBackType hbt, float distance, float acc, Transform killerTr, bool ignoreLockPos)
    {
        // No push when the actor cannot be knocked back, or when a buff locks its position and
        // ignoreLockPos is false.
        if (!data.canHitBack || (!ignoreLockPos && buffLockPos))
        {
            return;
        }

        // 开始别打运动

        // 确定减速度
        m_HitBackAcc = acc;

        // 确定初速度
        float initV = BaseFun.GetInitialVelocityByDistance(distance, acc);

        // 初速度方向
        Vector3 vector = Vector3.forward;

        // Push direction is along the attacker's facing, away from the attacker, toward it, or
        // sideways; for the sideways case a cross product with positive y means the target stands
        // on the attacker's right, so it is pushed further right.
        switch(hbt)
        {
            case HitBackType.冲击方向:
                vector = killerTr.TransformDirection(Vector3.forward);
                break;
            case HitBackType.目标向量:
                vector = myTr.position - killerTr.position;
                vector.y = 0;
                vector.Normalize();
                break;
            case HitBackType.反目标向量:
                vector = killerTr.position - myTr.position;
                vector.y = 0;
                vector.Normalize();
                break;
            case HitBackType.冲击切向:
                vector = myTr.position - killerTr.position;
                if (Vector3.Cross(killerTr.forward, vector).y >= 0)
                {
                    vector = killerTr.TransformDirection(Vector3.right);
                }
                else
                {
                    vector = killerTr.TransformDirection(Vector3.left);
                }
                break;
        }

        // Only direction times starting speed is stored; Process reduces it each frame by
        // m_HitBackAcc.
        m_AccSpeed = vector * initV;


    }

    // 设置AI是否开启
    public virtual void SetAI(bool bSet, bool bCC = true)
    {
        m_bInitAI = true;
        if(cc && bCC)
        {
            // The controller is enabled only when AI is on and either there is no Walker or the
            // Walker runs in 导航网格 mode; with bCC false both movement components are left as they
            // are.
            cc.enabled = bSet && (agent ? agent.m_Mode == Walker.Mode.导航网格 : true);
        }
        if (agent && bCC)
        {
            agent.enabled = bSet;
        }
        if(aiFsm)
        {
            aiFsm.enabled = bSet;
        }
        if(face)
        {
            face.Hide();
        }
        if (_bpTop)
        {
            BaseFun.ActiveAllChild(_bpTop, false);
        }

        // Every call, whether enabling or disabling, clears the head-top children and removes this
        // object from ResMgr.jiaohu.
        ResMgr.jiaohu.Remove(gameObject);
    }

    // 处理使用物品
    public virtual void OnUseItem(ItemData item)
    {
        funOnUseItem(item);
    }

    // 动画事件
    void SetAStateByAnimationEvent(AState state)
    {
        // Animation events change the state only while the actor is below Hit, so clips cannot
        // overwrite hurt or later states.
        if(astate < AState.Hit)
        {
            astate = state;
        }
    }

    #region Unity消息
    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        Rigidbody body = hit.collider.GetComponent<Rigidbody>();
        // Pushes non-kinematic rigidbodies sideways at 5 units/s; contacts while moving steeply
        // downward (y below -0.3, e.g. landing on them) are ignored.
        if (body == null || body.isKinematic)
            return;

        if (hit.moveDirection.y < -0.3F)
            return;

        Vector3 pushDir = new Vector3(hit.moveDirection.x, 0, hit.moveDirection.z);
        body.velocity = pushDir * 5;
    }
    #endregion Unity消息

    // 在位移期间清除 角色动作 位移移动会频繁执行产生大量检索 及其消耗性能
    private void ClearSkillHurtSet()
    {
        // Does nothing when no skill is running.
        if(curSkill)
        { 
            curSkill.ClearHurtSet();
        }
    }

    // 处理运动
    protected virtual void Process()
    {
        if (cc)
        {
            velocity = cc.velocity;
        }

        // Hit-back speed decays linearly on x and z, clamped at 0 with its sign kept: x = 6 with
        // m_HitBackAcc 9.8 and a 0.02 s frame becomes 5.804; y is not decayed here.
        float x = Mathf.Abs(m_AccSpeed.x) - m_HitBackAcc * Time.deltaTime;
        m_AccSpeed.x = (Mathf.Max(x, 0) * (m_AccSpeed.x > 0 ? 1 : -1));
        float z = Mathf.Abs(m_AccSpeed.z) - m_HitBackAcc * Time.deltaTime;
        m_AccSpeed.z = (Mathf.Max(z, 0) * (m_AccSpeed.z > 0 ? 1 : -1));

        if (cc && cc.enabled)
        {
            // The push is applied only while the controller is enabled, so UpdateLeaveCtrl or
            // SetAI(false) suspend movement while the decay above goes on.
            cc.Move(m_AccSpeed * Time.deltaTime);
        }
        if(_stepFX)
        {
            // The step effect is shown only while running.
            _stepFX.SetActive(astate == AState.Run);
        }

    }

    public void SetStepFX(GameObject go)
    {
        if(_stepFX)
        {
            // Replaces any previous step effect; the new one is parented to the transform cached
            // in Init, so Init must have run first.
            Destroy(_stepFX);
        }
        _stepFX = go;
        _stepFX.transform.SetParent(_myTr);
        _stepFX.transform.localPosition = Vector3.zero;
        _stepFX.transform.localRotation = Quaternion.identity;
    }
    private void Update()
    {
        // Nothing moves before Init or after death.
        if(_bInit && !IsDead())
        {
            Process();
        }
    }
    private class LayerObj
    {
        public GameObject obj;
        public int layer;
    }
    
    LayerObj[] layParts;
    private Transform _bpFire;
    HashSet<Renderer> m_HideRenderers = new HashSet<Renderer>();
}
