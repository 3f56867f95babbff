/*
 * A damageable region of a Monster with its own HP pool, set in Init as a share of the monster's
 * maxHP. OnHurt, called from Boss.OnHurt when a hit names this part's GameObject, computes the
 * skill damage, shows a popup and subtracts the damage from the part. Damage is passed on to the
 * owning monster, capped at the part's remaining HP, and a breakable part that drops below zero
 * tells the monster's AI FSM which part and mesh to destroy. OnRelive restores the pool and
 * reactivates the part.
 */
using System;
using UnityEngine;

/// <summary>
/// 部位
/// </summary>
public class BodyPart : MonoBehaviour, IActor
{
    // 生命比例
    [Tooltip("占全部生命的系数"), Range(0f, 1f)]
    public float hpFactor;

    // 可破坏
    [Tooltip("可被破坏")]
    public bool canBreak;
    
    // 模型
    public GameObject meshObj;

    Transform _myTr;

    // 生命值
    [SerializeField]
    int _hp;

    // 所属怪物
    Monster _body;

    // 血条顶部
    Transform _bpTop;

    // 伤害系数
    [Tooltip("伤害系数"), Range(0f, 5f)]
    public float damageFactor = 1f;

    public Transform myTr
    {
        get
        {
            return _myTr;
        }
    }

    public Actor host
    {
        get
        {
            return _body;
        }
    }

    public GameObject obj
    {
        get
        {
            return gameObject;
        }
    }

    // 初始化
    public void Init(Monster m)
    {
        _myTr = transform;
        _body = m;
        // The +1 keeps HP above zero, e.g. maxHP 1000 with hpFactor 0.3 gives 301, and hpFactor 0
        // still gives 1.
        _hp = (int)(m.maxHP * hpFactor) + 1;
        _bpTop = BaseFun.GetBP(_myTr, "BP_Top");
    }

    // 受伤
    public bool OnHurt(DamageParam p)
    {
        // 部位不可破坏
        if(_hp < 0)
        {
            // Once HP is below zero further hits are refused; at exactly 0 hits are still
            // processed but pass nothing on to the monster.
            return false;
        }

        // 计算攻击力
        int damage = p.skill.GetDamage(p.killerActor, _body, 1, p);

        // Negative damage heals both the monster and the part.
        if (damage < 0)
        {
            // 加血
            _body.ResumeHp(-damage);

            // 增加自身生命
            _hp += -damage;
        }
        else
        {
            // 造成伤害
            if(_body.funOnHitMe != null)
            {
                // After this callback, damage is scaled by damageFactor and truncated, e.g. 50 ×
                // 1.5 gives 75; critical hits use the back-hit popup.
                _body.funOnHitMe(_body, p.killerActor, p.skill);
            }

            // 按系数矫正
            damage = (int)(damage * damageFactor);

            // 记录杀手
            _body.killer = p.killerActor;

            // 飘血字
            DamageFlyFont(damage, p.killerActor == Team.Get.player, p.bCritical ? FFType.ByBack : FFType.默认);

            // 伤害部位
            DamageApply(damage, p.bCritical, p.killerActor);

            // 受击特效
            p.skill.m_HurtSE.Bind(this, 1.2f);

            // 刷新自身的血条
            _body.AfterDamageApply(p, damage);
        }

        return true;
    }
    // 飘伤
    void DamageFlyFont(int damage, bool curCtrl, FFType flyFontType)
    {
        DamagePopup dp = null;
        // The popup prefab is chosen by type first, then by whether the attacker is the player.
        if (flyFontType == FFType.ByPoison)
        {
            dp = ResMgr.CreateObject<DamagePopup>(_bpTop,
                ResMgr.solidData.byPoison);
            
        }
        else if(flyFontType == FFType.ByBack)
        {
            dp = ResMgr.CreateObject<DamagePopup>(_bpTop,
                ResMgr.solidData.baoji);
        }
        else if(flyFontType == FFType.ByMustKill)
        {
            dp = ResMgr.CreateObject<DamagePopup>(_bpTop,
                ResMgr.solidData.bisha);
        }
        else if (curCtrl)
        {
            dp = ResMgr.CreateObject<DamagePopup>(_bpTop,
                ResMgr.solidData.byPlayer);
        }
        else
        {
            dp = ResMgr.CreateObject<DamagePopup>(_bpTop,
                ResMgr.solidData.byFriend);
        }

        dp.CreateDamagePopup(damage, _bpTop, 1);
    }

    // 被破坏
    void DamageApply(int damage, bool backHit, Actor killer)
    {
        int hpBak = _hp;

        _hp -= damage;

        // Breaking only signals the AI FSM; since OnHurt then refuses later hits, the signal is
        // sent once per life.
        if(_hp < 0 && canBreak)
        {
            BaseFun.SetLocalGameObject(_body.aiFsm, "v_DestroyPart", gameObject, false);
            BaseFun.SetLocalGameObject(_body.aiFsm, "v_DestroyMesh", meshObj, false);
            _body.aiFsm.SendEvent("PLAYER_PARTDESTROY");
        }

        Monster m = host as Monster;

        if(m)
        {
            // The monster loses at most what the part had left, e.g. hpBak 30 and damage 50 passes
            // on 30.
            m.DamageApply(Mathf.Min(hpBak, damage), backHit, killer);
        }
    }

    // 是否死亡
    public bool IsDead()
    {
        return _hp <= 0;
    }

    public void OnRelive(Monster m)
    {
        _hp = (int)(m.maxHP * hpFactor) + 1;
        if (meshObj)
        {
            meshObj.SetActive(true);
        }
        
        gameObject.SetActive(true);
    }
}
