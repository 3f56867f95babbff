/*
 * Holds one player class's talent state: four skill slots, combat stats and an SP pool. Init
 * starts the SPDrain coroutine on the owner, and it runs until stopped. Button handlers pick a
 * skill, then either cast it now through Cast or queue it in _autoNext for OnSkillFinish to fire.
 * SP goes up on first hits and down through skill costs and out-of-combat drain, always through
 * AddSP. BaseDamage and FixedDamage add this talent's percentage bonuses to damage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class JYTalent : Talent
{
    [Tooltip("脱战后x秒SP不流失")]
    public float m_SPBrainDelay;
    [Tooltip("脱战后SP流失速度(点/秒)")]
    public float m_SPBrain = 5;
    public float m_SPBrainFactor = 1;
    [Tooltip("普攻")]
    public SkillNode m_PuGong;
    [Tooltip("闪避")]
    public SkillNode m_Roll;
    [Tooltip("技能1")]
    public SkillNode m_Skill1;
    [Tooltip("技能2")]
    public SkillNode m_Skill2;
    [Tooltip("普攻XP")]
    public SkillNode m_PuGongXP;
    [Tooltip("攻击")]
    public float m_Str;
    [SerializeField]
    [Tooltip("剑意值")]
    float m_SP;
    [SerializeField]
    [Tooltip("剑意上限")]
    float m_SPMax = 100;
    [Tooltip("增强攻击力(x%)")]
    public float m_StrFactor;
    [Tooltip("忽视敌人的防御(x%)")]
    public float m_IgnoreDef;
    [Tooltip("纵横增加伤害(x%)")]
    public float m_zhDamage;
    [Tooltip("骤雨增加伤害(x%)")]
    public float m_zyDamage;
    [Tooltip("有余")]
    public bool m_bYouYu;
    [Tooltip("万仞")]
    public bool m_bWanRen;
    [Tooltip("藏器：特殊攻击")]
    public SkillNode m_CangQiAttack;
    public int m_CangQiBuffSharedID;
    [Tooltip("极刃状态")]
    public bool m_bJiRen;
    [Tooltip("无生")]
    public bool m_bWuSheng;
    [Tooltip("气刃攻击范围")]
    public float m_QiRenFactor;
    [Tooltip("增加的伤害")]
    public int m_DamageFixed;
    /// <summary>
    /// The skill queued to cast when the current one finishes. OnSkillBreak clears it, as does a
    /// new direct basic attack.
    /// </summary>
    SkillNode _autoNext;
    Coroutine _cSPDrain;

    /// <summary>
    /// Maps a skill ID to an SP amount taken off that skill's cost by FixedSP. A repeated ZhiJie
    /// call replaces the stored value.
    /// </summary>
    Dictionary<int, int> _ZhiJie = new Dictionary<int, int>();

    public float SP
    {
        get { return m_SP; }
        private set { }
    }
    public float SPMax
    {
        get { return m_SPMax; }
        set { m_SPMax = value; }
    }
    public override SkillNode pugong
    {
        get { return m_PuGongTemp ? m_PuGongTemp : m_PuGong; }
    }
    public override SkillNode roll
    {
        get { return m_Roll; }
    }
    public override SkillNode skill1
    {
        get { return m_Skill1; }
    }
    public override SkillNode skill2
    {
        get { return m_Skill2; }
    }
    public override int str
    {
        get { return (int)m_Str; }
    }

    public override void Init(Player p)
    {
        base.Init(p);
        _cSPDrain = p.StartCoroutine(SPDrain());
    }
    IEnumerator SPDrain()
    {
        while (true)
        {
            // The loop waits out combat, then restarts the delay counter each time combat ends.
            // For example, with a delay of 3, a rate of 5 and a factor of 1, SP is untouched for 3
            // peaceful seconds and then drops about 5 points per second.
            yield return new WaitWhile(() => _owner.IsFighting);
            float counter = 0;
            while(!_owner.IsFighting)
            {
                if (counter < m_SPBrainDelay)
                    counter += Time.deltaTime;
                else
                    AddSP(-m_SPBrain * m_SPBrainFactor * Time.deltaTime);
                yield return null;
            }
        }
    }
    public void AddSP(float off)
    {
        // Clamped to the range 0 to m_SPMax; for example, 95 plus 10 with a max of 100 gives 100.
        // The owner's SP callback fires even when the clamp leaves the value unchanged.
        m_SP = Mathf.Clamp(m_SP + off, 0, m_SPMax);
        _owner.funOnSPModified(_owner);
    }

    public void ZhiJie(int skID, int sp)
    {
        if (_ZhiJie.ContainsKey(skID))
            _ZhiJie[skID] = sp;
        else
            _ZhiJie.Add(skID, sp);
    }
    public int FixedSP(SkillNode sn)
    {
        if (_ZhiJie.ContainsKey(sn.m_ID))
            return sn.m_CostSP - _ZhiJie[sn.m_ID];
        return sn.m_CostSP;
    }

    public override void OnPuGongDown()
    {
        // Ignored while the owner is dead or beyond, or while picking up.
        if (_owner.astate >= AState.Dead || _owner.astate == AState.PickUp) return;

        if (_owner.curSkill)
        {
            // During a basic-slot skill, a press only queues the combo step. The stored special
            // attack is spent first, then the skill's m_Next. If neither exists and both JiRen and
            // WuSheng are set, m_PuGongXP is queued unless it is already playing.
            if(_owner.curSkill.m_SlotType == SkillNodeBase.SlotType.普攻)
            {
                if (m_CangQiAttack)
                {
                    _autoNext = m_CangQiAttack;
                    m_CangQiAttack = null;
                }
                else
                {
                    _autoNext = _owner.curSkill.m_Next;

                    //无生
                    if(!_autoNext && _owner.curSkill != m_PuGongXP && m_bJiRen && m_bWuSheng)
                        _autoNext = m_PuGongXP;
                }
            }
        }
        else if (m_CangQiAttack)
        {
            // With no current skill, the stored special attack goes through Cast, so it breaks and
            // pays SP. The plain basic attack below is cast directly with no SP charge.
            Cast(m_CangQiAttack);
            m_CangQiAttack = null;
        }
        else if (m_PuGong)
        {
            _owner.curSkill = m_PuGong;
            _autoNext = null;
            GameObject target = _owner.smartLock.FaceToSmart(_owner.curSkill.m_TargetType, true);
            _owner.curSkill.Cast(_owner.gameObject, target);
        }
    }

    public override void OnSkill1Down()
    {
        if (_owner.astate < AState.OnHit)
            Cast(m_Skill1);
        else if (m_bYouYu && _owner.astate < AState.Defence)
        {
            // Only interrupts a basic-slot skill, and casts only if no current skill remains after
            // that break.
            if (_owner.curSkill && _owner.curSkill.m_SlotType == SkillNodeBase.SlotType.普攻)
                _owner.OnSkillBreak();
            if (null == _owner.curSkill)
            {
                Cast(m_Skill1);
            }
        }

        // The special-attack buff is removed on every press, whether or not a skill was cast.
        if(m_CangQiBuffSharedID != 0)
            _owner.m_Buffer.RemoveBufferBySharedID(m_CangQiBuffSharedID);
    }

    public override void OnSkill2Down()
    {
        if (_owner.astate < AState.OnHit)
            Cast(m_Skill2);

        if (m_CangQiBuffSharedID != 0)
            _owner.m_Buffer.RemoveBufferBySharedID(m_CangQiBuffSharedID);
    }

    void Cast(SkillNode sn)
    {
        if (sn)
        {
            _owner.OnSkillBreak();
            _owner.curSkill = sn;
            int costSP = FixedSP(sn);
            if (costSP != 0)
            {
                AddSP(-costSP);
                ResMgr.UI_Role.SPSpread();
            }

            GameObject target = null;
            switch (sn.m_TargetType)
            {
                // Only the attacking and smart target types pick a target; any other type casts
                // with a null target.
                case TarType.attacking:
                    target = _owner.smartLock.manualAttakingTarget;
                    if (target)
                        _owner.FaceTo(target.transform.position);
                    break;

                case TarType.smart:
                    target = _owner.smartLock.FaceToSmart(sn.m_TargetType, true);
                    break;
            }
            sn.Cast(_owner.gameObject, target);
        }
    }

    public override void OnSkillBreak()
    {
        _autoNext = null;
    }

    public override void OnSkillFinish()
    {
        // Fires the queued skill once and clears the queue first, so a later finish does not
        // repeat it.
        if (_autoNext)
        {
            _owner.curSkill = _autoNext;
            _autoNext = null;

            GameObject target = _owner.smartLock.FaceToSmart(_owner.curSkill.m_TargetType, true);
            _owner.curSkill.Cast(_owner.gameObject, target);
        }
    }

    public override void OnFirstHit(IActor a, SkillNode sk)
    {
        //万仞不加体魄 (消耗小招前提是万仞，不消耗)
        if (!m_bWanRen && !m_bJiRen)
            AddSP(sk.m_SPGet);

        _owner.funOnFirstHit(_owner, a, sk);
    }

    public override SkillNodeBase SkillGet(SkillNode sk)
    {
        SkillNodeBase replaced = null;
        // Swaps the skill into its slot and returns the one it replaced. A slot type outside these
        // four changes nothing and returns null.
        switch (sk.m_SlotType)
        {
            case SkillNodeBase.SlotType.普攻:
                ResMgr.gevent.Add(10);
                replaced = m_PuGong;
                m_PuGong = sk;
                break;

            case SkillNodeBase.SlotType.腾挪:
                ResMgr.gevent.Add(11);
                replaced = m_Roll;
                m_Roll = sk;
                break;

            case SkillNodeBase.SlotType.技能1:
                ResMgr.gevent.Add(12);
                replaced = m_Skill1;
                m_Skill1 = sk;
                break;

            case SkillNodeBase.SlotType.技能2:
                ResMgr.gevent.Add(13);
                replaced = m_Skill2;
                m_Skill2 = sk;
                break;
        }

        return replaced;
    }

    public override float BaseDamage(float str, float def)
    {
        // Each bonus is at least 1 point once its percentage is positive. For example, str 50 with
        // 10% gives 5, but str 5 gives max(0.5, 1) = 1. Likewise, def 30 with 20% ignored lowers
        // defence to 24.
        float bonusAtk = m_StrFactor > 0 ? Mathf.Max(str * m_StrFactor / 100, 1) : 0;
        float lessDef = m_IgnoreDef > 0 ? Mathf.Max(def * m_IgnoreDef / 100, 1) : 0;
        return BaseFun.GetBaseDamage(str + bonusAtk, def - lessDef);
    }
    public override float FixedDamage(float damage)
    {
        float dFactor = m_zhDamage/100 + m_zyDamage/100;
        // The two percentages add up: 10% and 5% on 40 damage give a bonus of 6, floored at 1. The
        // flat m_DamageFixed is then added.
        float bonus = dFactor > 0 ? Mathf.Max(damage * dFactor, 1) : 0;
        return damage + bonus + m_DamageFixed;
    }
}
