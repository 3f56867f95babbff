/*
 * Defines one skill's tuning data and runs its per-cast state. Cast resets the hit bookkeeping,
 * restarts the cooldown coroutine and spawns the skill's PlayMaker FSM with the caster, target and
 * this skill as variables. While the FSM runs, HitOther applies hits through _hurtSet, which caps
 * how many objects are hit per cast. GetDamage and BuffApply turn a hit into numbers and buffs.
 * OnFinish ends the cast.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using UnityEngine.Serialization;

public class SkillNode : SkillNodeBase 
{
    [Serializable]
    public class Node
    {
        public BindPoint bindPt;
        public GameObject effPrefab;
        public bool detachAtEnd;
        public bool managed = true;

        /// <summary>
        /// Spawns effPrefab at the actor's bind point and parents it there, or at the origin when
        /// no bind transform comes back. With dur at 0 or below the effect is never auto-destroyed.
        /// Returns null when no prefab is set.
        /// </summary>
        public GameObject Bind(IActor a, float dur = 1.2f)
        {
            if (effPrefab)
            {
                Transform parent = BaseFun.GetBP(a.myTr, bindPt, true);
                var pos = parent ? parent.position : Vector3.zero;
                var rot = parent ? parent.rotation : Quaternion.identity;
                GameObject go = Instantiate(effPrefab, pos, rot, parent);
                if (dur > 0) Destroy(go, dur);

                if (bindPt == BindPoint.BP_Pos) go.AddComponent<ActionSP.SP_BindPos>();

                // Unparenting right after spawning leaves the effect where it appeared while the
                // actor moves on.
                if (detachAtEnd)
                    go.transform.SetParent(null);

                return go;
            }
            return null;
        }
    }

    public enum CostType
    {
        无 = -1,
        全消耗 = 0,
        消耗剑意 = 1,
        消耗体力 = 2,
        消耗灵力 = 3,
        获得剑意 = 4
    }

    [Tooltip("技能槽")]
    public SlotType m_SlotType;
    [Tooltip("目标类型")]
    public TarType m_TargetType;
    [Tooltip("施法者死亡时依然有效-(本神无论)")]
    public bool m_AlsoUsefulInDeath;
    [Tooltip("冷却时间")]
    public float m_CD;
    [Tooltip("对同一目标单次只进行一次伤害")]
    public bool m_OnceHurt = true;
    [FormerlySerializedAs("m_AttackDistance")]
    [Tooltip("发动攻击的距离")]
    public float m_GetAttackDis;
    [Tooltip("攻击距离")]
    public float m_AttackDistance;
    [Tooltip("攻击角度")]
    [Range(0,180)]
    public float m_AttackAngle;

    [Header("施法属性")]
    [Tooltip("播放动作")]
    public string aniName;
    [Tooltip("施法特效")]
    public Node[] m_CastFX;
    [Tooltip("子弹特效")]
    public Node m_BulletFX;
    [Tooltip("技能FSM")]
    public GameObject fsmSkill;
    [Tooltip("连接的下一个技能")]
    public SkillNode m_Next;

    [Tooltip("伤害状态")]
    public AState m_HurtState;
    [Tooltip("伤害FSM")]
    public GameObject fsmHurt;
    [Tooltip("受击特效")]
    public BPNode m_HurtSE;
    [Tooltip("对自己有效")]
    public bool m_SetAITarget = true;
    [Space(5)]
    [Tooltip("伤害友军")]
    public bool m_HurtFriend;
    [Tooltip("基础伤害的倍数")]
    [Range(-10,10)]
    public float m_Damage;
    [Tooltip("基础伤害")]
    public float m_DamageBase;

    [Space(5)]
    [Tooltip("保底击退概率")]
    [Range(0, 100)]
    public float m_HitRate;
    [Tooltip("击退距离")]
    public HitBackType m_HBType;
    public float m_HitBack;
    public float m_HitBackAcc = 9.8f;
    [Header("伤害属性")]
    public int m_HurtNum = 1;

    [Header("buff属性")]
    public Buffs.CfgNode[] m_Buffs;

    [Header("技能点属性")]
    public CostType m_CostType;
    [Tooltip("消耗的剑意")]
    public int m_CostSP;
    [Tooltip("消耗的体力")]
    public int m_CostVitality;
    [Tooltip("消耗的灵力")]
    public int m_CostSpirituality;
    [Tooltip("技能打到目标后获得的SP(剑意：sword power)点")]
    public int m_SPGet;

    /// <summary>
    /// Set by Cast and cleared by OnFinish; Break does not clear it.
    /// </summary>
    bool _casting;
    /// <summary>
    /// Seconds of cooldown left. It counts down from m_CD and is 0 when the skill is ready.
    /// </summary>
    float _cooling;
    Coroutine _cCooling;

    /// <summary>
    /// Objects hit during the current cast. Its Count is checked against m_HurtNum, and it is
    /// cleared by Cast, Init, ClearHurtSet and OnFinish.
    /// </summary>
    HashSet<GameObject> _hurtSet = new HashSet<GameObject>();
    /// <summary>
    /// Objects hit this cast, read by ExistHurtObj. ClearHurtSet and OnFinish leave it alone, so it
    /// still lists earlier hits after a mid-cast clear.
    /// </summary>
    HashSet<GameObject> _existHurtSet = new HashSet<GameObject>();

    /// <summary>
    /// Lets the player's first-hit callback fire once per cast. Cast and ResetFirstHit re-arm it.
    /// </summary>
    bool _bFirstHurt = true;

    public override void Init(Actor a)
    {
        _cooling = 0;
        // Stopping the coroutine leaves _cCooling non-null, but _cooling is already 0, so IsCooled
        // is true and GetCD returns 1.
        if (_cCooling != null) Singleton<CoroutineMgr>.Get.StopCoroutine(_cCooling);
        _hurtSet.Clear();
        _existHurtSet.Clear();
    }

    public SkillNode Clone()
    {
        // Instantiate copies this object, so the copy's cooldown and hit sets are kept apart from
        // the source.
        return Instantiate(this);
    }

    public override string GetTip()
    {
        return Content;
    }
    public void ClearHurtSet()
    {
        _hurtSet.Clear();
    }
    public void ResetFirstHit()
    {
        _bFirstHurt = true;
    }
    public void OnFinish()
    {
        ClearHurtSet();
        _casting = false;
    }

    /// <summary>
    /// 施法
    /// </summary>
    /// <param name="caster">施法者</param>
    /// <param name="target">发动目标</param>
    /// <returns>若失败，则null</returns>
    public PlayMakerFSM Cast(GameObject caster, GameObject target)
    {
        Actor a = caster.GetComponent<Actor>();
        // A recast restarts the cooldown from full rather than stacking a second countdown.
        if (_cCooling != null) Singleton<CoroutineMgr>.Get.StopCoroutine(_cCooling);
        if (m_CD > 0) _cCooling = Singleton<CoroutineMgr>.Get.StartCoroutine(StartCooling());

        _hurtSet.Clear();
        _existHurtSet.Clear();
        _bFirstHurt = true;
        // The skill FSM is a fresh instance at the caster's position and rotation. It reads
        // v_caster, v_target and v_casterskill to drive the cast.
        var skObj = Instantiate(fsmSkill);
        skObj.transform.position = caster.transform.position;
        skObj.transform.localRotation = caster.transform.localRotation;
        var skFSM = skObj.GetComponent<PlayMakerFSM>();
        BaseFun.SetLocalGameObject(skFSM, "v_caster", caster);
        BaseFun.SetLocalGameObject(skFSM, "v_target", target);
        BaseFun.SetLocalObject(skFSM, "v_casterskill", this);

        if (a)
        {
            a.skillFsm = skFSM;
        }
        a.funOnCastSkill(a, this);
        _casting = true;
        return skFSM;
    }
    IEnumerator StartCooling()
    {
        _cooling = m_CD;
        // Subtracts frame time each frame. The last frame can overshoot below zero, which the
        // reset to 0 corrects so IsCooled's equality check holds.
        while(_cooling > 0)
        {
            yield return null;
            _cooling -= Time.deltaTime;
        }
        _cooling = 0;
        _cCooling = null;
    }
    public void Break(Actor a)
    {
        if (a && a.skillFsm)
        {
            // Only sends the break event to the actor's current skill FSM; cast state and hit sets
            // are left unchanged.
            a.skillFsm.SendEvent("PLAYER_SKILL_ONBREAK");
        }
    }
    public float GetCD()
    {
        // Cooldown progress from 0 to 1. For example, m_CD 4 with 1 second left gives (4 - 1) / 4
        // = 0.75. Returns 1 when the skill has no cooldown or no countdown is running.
        if (m_CD > 0 && _cCooling != null)
            return (m_CD - _cooling) / m_CD;
        return 1;
    }

    public bool IsCooled()
    {
        if (_cCooling == null) _cooling = 0;
        return _cooling == 0;
    }

    //击中并且伤害范围内
    public bool ExistHurtObj(GameObject obj)
    {
        return _existHurtSet.Contains(obj);
    }

    public PlayMakerFSM HitOther(GameObject killer, GameObject other, float dFactor, ref bool bHurt)
    {
        bHurt = false;
        Actor k = killer.GetComponent<Actor>();
        IActor o = other.GetComponent<IActor>();
        // Dead or missing killers and targets produce no hit. A dead killer still hits when
        // m_AlsoUsefulInDeath is set.
        if (null == k || (!m_AlsoUsefulInDeath && k.IsDead()) || o == null || o.IsDead()) return null;

        // Because _hurtSet is a set, hitting the same object again never raises its Count. So with
        // m_OnceHurt off and m_HurtNum 2, one target can be hit repeatedly while a second new
        // target is still allowed.
        if (k && o != null && !HasHurt(o.obj) && _hurtSet.Count < m_HurtNum)
        {
            Role r = k as Role;
            Player p = k as Player;
            bool bCritical = k.IsCritical();
            bool bBackKill = k.abilityBackKill && BaseFun.IsBackFace(o, k);
            if (r) r.RefrashFighting();
            if (p && _bFirstHurt)
            {
                p.OnFirstHit(o, this);
                _bFirstHurt = false;
            }

            _hurtSet.Add(o.obj);
            // bHurt carries what OnHurt reports; the return value is null on both paths.
            bHurt = o.OnHurt(new DamageParam(killer, this, bCritical, bBackKill, o.obj, dFactor));

            k.funOnHitOther(k, o.host, this);

            _existHurtSet.Add(o.obj);
        }

        return null;
    }

    public bool IsCasting()
    {
        return _casting;
    }

    public bool HasHurt(GameObject go) 
    {
        return m_OnceHurt && _hurtSet.Contains(go);
    }

    public int GetDamage(Actor killer, Actor wounded, float factor, DamageParam dp)
    {
        // A negative multiplier scales raw strength instead of the defence-adjusted base damage.
        float d = m_Damage < 0 ? killer.str : killer.BaseDamage(killer.str, wounded.def);
        d *= m_Damage;
        d *= factor;

        d = killer.FixedDamage(d);

        d += m_DamageBase;

        // Any fraction is pushed out to a whole point: 0.4 becomes 1 and -0.3 becomes -1, so a
        // nonzero result never truncates to 0.
        if(d < 1 && d > 0) d = 1;
        if (d > -1 && d < 0) d = -1;

        // Only positive damage is zeroed between same-tag actors when m_HurtFriend is off;
        // negative values pass through.
        if (d > 0 && killer.tag == wounded.tag && !m_HurtFriend) d = 0;
        if (dp != null)
            d = dp.FixedDamage((int)d);
        return (int)d;
    }

    public override void OnLevelUp(Role p)
    {
        // Logs a warning and changes nothing.
        Debug.LogWarning("招式不支持升级...");
    }

    public void BuffApply(Actor killer, Actor wounded)
    {
        BaseFun.BufferApply(killer, wounded, this, m_Buffs);
    }
}
