/*
 * Player drives the user-controlled character on top of Role. Input handlers for moving,
 * attacking, skills, rolling, magic items and interaction check manual control, the safe area and
 * the possession flag, then pass the action to the Talent or cast a skill directly. The Talent is
 * set by Init(string, CurAttr), so the members that forward to it need that call first. OnMoving
 * stores a direction that Process uses once and then clears. A coroutine shows a low-HP warning,
 * and death handling depends on the teammate's skills.
 */
using HutongGames.PlayMaker;
using System;
using System.Collections;
using UnityEngine;

public class Player : Role
{
    Transform _bpFocal;

    Talent _talent;

    [HeaderAttribute("Player属性")]
    public JYTalent m_JYTalent = new JYTalent();

    GameObject _hpLowEff;

    /// <summary>
    /// Loops for the object's lifetime. With maxHP 100 the threshold is 25: the warning starts
    /// below 25 and stops above 25, so at exactly 25 it keeps its current state. When the player
    /// dies the effect resets and waits for revival before watching again. The wait gives the new
    /// effect time to set up before its Animator is read.
    /// </summary>
    private IEnumerator HpLowWarning()
    {
        if (null == _hpLowEff) {
            _hpLowEff = Instantiate(ResMgr.solidData.hp_low);
            _hpLowEff.transform.SetParent(ResMgr.UIRoot);
        }

        yield return new WaitForSeconds(0.618f);

        Animator ani = _hpLowEff.GetComponent<Animator>();

        while (true) {
            yield return new WaitUntil(() => curHP < (int)(maxHP * 0.25f));
            ani.Play("Highlighted", -1, 0.0f);
            while (true) {
                if (curHP > (int)(maxHP * 0.25f)) {
                    ani.Play("Disabled", -1, 0.0f);
                    break;
                } else if (IsDead()) {
                    ani.Play("Normal", -1, 0.0f);
                    yield return new WaitWhile(() => IsDead());
                    break;
                }
                yield return null;
            }
        }
    }

    void OnDestroy()
    {
        Destroy(_hpLowEff);
    }

    /// <summary>
    /// Both handler fields are replaced with empty actions, which discards any handler assigned
    /// earlier. _talent stays null until this runs.
    /// </summary>
    public override void Init(string storyvar, CurAttr ca)
    {
        base.Init(storyvar, ca);

        StartCoroutine(HpLowWarning());

        m_JYTalent.Init(this);

        funOnSPModified = (a) => { };
        funOnFirstHit = (a, b, sk) => { };

        _talent = m_JYTalent;
    }

    public override void Init()
    {
        base.Init();

        // Caches the focal bone lookup so bpFocal does not search the hierarchy again.
        _bpFocal = BaseFun.GetBP(myTr, "BP_Focal");
        ads.volume = 1f;
    }

    public override SkillBase skill
    {
        get { return m_Skill; }
    }

    public override int str
    {
        get{ return _talent.str + base.str; }
    }

    public override int realStr
    {
        get { return _talent.str + base.realStr; }
    }

    /// <summary>
    /// Returns true even when base.OnDeath returns false. The team-wide death is skipped when a
    /// living friend has the fuhuo skill, and the player plays "weak" instead when the friend has
    /// shouhu. Otherwise the team death is triggered.
    /// </summary>
    public override bool OnDeath(Actor killer)
    {
        if (base.OnDeath(killer)) {
            Friend friend = Singleton<Team>.Get.friend;
            if (null == friend || friend.IsDead()) {
                ani.CrossFade("die", 0.12f);
                Singleton<Team>.Get.OnDeath();
            } else {
                // Sent before the skill checks, so the friend is notified whatever branch follows.
                friend.OnDeathSync();
                if (friend.skill.Exist(ResMgr.solidData.fuhuo.ID)) {
                    ani.CrossFade("die", 0.12f);
                } else if (friend.skill.Exist(ResMgr.solidData.shouhu.ID)) {
                    ani.CrossFade("weak", 0.12f);
                } else {
                    ani.CrossFade("die", 0.12f);
                    Singleton<Team>.Get.OnDeath();
                }
            }
        }
        return true;
    }

    public Transform bpFocal
    {
        get { return _bpFocal; }
    }

    public Func<Actor, bool> funOnDaZuo { get; set; }
    public Func<Actor, bool> funOnPuGong { get; set; }
    public Action<Actor, Vector3> funOnMoving { get; set; }
    public Action<Actor> funOnSPModified { get; set; }
    public Action<IActor, IActor, SkillNode> funOnFirstHit { get; set; }

    /// <summary>
    /// The player has no AI state machine.
    /// </summary>
    public override PlayMakerFSM aiFsm
    {
        get { return null; }
    }

    public Talent tal
    {
        get { return _talent; }
    }

    Vector3 _moveDir = Vector3.zero;
    /// <summary>
    /// Skipped without manual control. The handler gets the raw direction before it is flattened
    /// and normalized.
    /// </summary>
    public void OnMoving(Vector3 dir)
    {
        if (!ResMgr.manulCtrl) {
            return;
        }

        if (null != funOnMoving) {
            funOnMoving(this, dir);
        }

        dir.y = 0f;
        dir.Normalize();

        // WindMill keeps moving without turning, Roll turns without moving, and Run does both.
        // Other states below InAir switch to Run but leave _moveDir unset, so movement starts on
        // the next call. States at or above InAir ignore input.
        if (astate == AState.WindMill) {
            _moveDir = dir;
        } else if (astate == AState.Roll) {
            myTr.LookAt(transform.position + dir);
        } else if (astate == AState.Run) {
            _moveDir = dir;
            myTr.LookAt(transform.position + dir);
        } else if (astate < AState.InAir) {
            astate = AState.Run;
            myTr.LookAt(transform.position + dir);
            ani.CrossFade("run", 0.24f);
        }
    }

    public bool OnJiaoHu()
    {
        if (!ResMgr.manulCtrl) {
            return false;
        }

        // If smart targeting reports true within radius 3, no interaction happens and the method
        // returns false.
        if (smartLock.SmartTarget(3f, false)) {
            return false;
        }

        if (astate < AState.SingleSkillBegin && ResMgr.jiaohu.Count > 0) {
            JiaoHuObj();
            return true;
        }
        return false;
    }

    public void OnPuGongDown()
    {
        if (!ResMgr.manulCtrl) {
            return;
        }

        // A handler that returns true consumes the press. It runs before the safe-area and
        // possession checks, so it is not blocked by them.
        if (null != funOnPuGong && funOnPuGong(this)) {
            return;
        }

        if (Singleton<Team>.Get.insafearea) {
            return;
        }

        //附身的时候不能使用招式
        if (IsFuShen) {
            return;
        }

        _talent.OnPuGongDown();
    }

    public void OnSkill1Down()
    {
        if (!ResMgr.manulCtrl) {
            return;
        }

        if (Singleton<Team>.Get.insafearea) {
            return;
        }

        //附身的时候不能使用招式
        if (IsFuShen) {
            return;
        }

        _talent.OnSkill1Down();
    }

    public void OnSkill2Down()
    {
        if (!ResMgr.manulCtrl) {
            return;
        }

        if (Singleton<Team>.Get.insafearea) {
            return;
        }

        //附身的时候不能使用招式
        if (IsFuShen) {
            return;
        }

        _talent.OnSkill2Down();
    }

    public
    void OnRoll()
    {
        if (!ResMgr.manulCtrl) {
            return;
        }

        if (Singleton<Team>.Get.insafearea) {
            return;
        }

        //附身的时候不能使用招式
        if (IsFuShen) {
            return;
        }

        // Breaks the current skill, then swaps in the talent's roll and pays its vitality cost
        // before casting with no target.
        if (astate < AState.CantMove) {
            OnSkillBreak();
            curSkill = _talent.roll;
            m_CurAttr.curVitality -= curSkill.m_CostVitality;
            curSkill.Cast(gameObject, null);
        }
    }

    public void OnFaBaoDown()
    {
        if (!ResMgr.manulCtrl) {
            return;
        }

        if (Singleton<Team>.Get.insafearea) {
            return;
        }

        //附身的时候不能使用招式
        if (IsFuShen) {
            return;
        }

        if (astate < AState.SingleSkillBegin) {
            OnSkillBreak();
            curSkill = m_Skill.fabaoSkill;
            GameObject target = null;
            // Attacking-type skills take the manual target and face it if there is one. Smart-type
            // skills let smartLock choose a target and turn toward it. Other types cast with a
            // null target.
            if (curSkill.m_TargetType == TarType.attacking) {
                target = smartLock.manualAttakingTarget;
                if (target) {
                    FaceTo(target.transform.position);
                }
            } else if (curSkill.m_TargetType == TarType.smart) {
                target = smartLock.FaceToSmart(curSkill.m_TargetType, false);
            }
            m_CurAttr.curSpirituality -= curSkill.m_CostSpirituality;
            curSkill.Cast(gameObject, target);
        }
    }

    public PlayerSkill m_Skill = new PlayerSkill();

    public PlayMakerFSM dartFsm { get; set; }

    public bool IsNaDao { get; set; }
    public bool IsNianLi { get; set; }
    public bool IsFuShen { get; set; }

    public override void OnSkillBreak()
    {
        base.OnSkillBreak();
        _talent.OnSkillBreak();
        // The dart FSM is told about the break once and then dropped, so later breaks do not
        // signal it again.
        if (dartFsm) {
            dartFsm.SendEvent("PLAYER_SKILL_ONBREAK");
            dartFsm = null;
        }
    }

    public override void OnSkillFinish()
    {
        base.OnSkillFinish();
        _talent.OnSkillFinish();
    }

    public override float BaseDamage(float str, float def)
    {
        return _talent.BaseDamage(str, def);
    }

    public override float FixedDamage(float damage)
    {
        // Base adjustment runs first and the talent adjusts its result.
        damage = base.FixedDamage(damage);
        return _talent.FixedDamage(damage);
    }

    public void OnFirstHit(IActor target, SkillNode sk)
    {
        _talent.OnFirstHit(target, sk);
    }

    public override void OnAddQi(int exp)
    {
        // Reads curQi before base.OnAddQi runs, so the roll starts from the value before the gain.
        ResMgr.UI_QiRoll.Roll(m_CurAttr.curQi, exp);
        base.OnAddQi(exp);
    }

    void JiaoHuObj()
    {
        // Clears null entries before the first element is used. Only that first object is
        // triggered, and every FSM on it receives the event.
        for (int i = ResMgr.jiaohu.Count - 1; i >= 0; i--) {
            ResMgr.jiaohu.Remove(null);
        }
        if (ResMgr.jiaohu.Count > 0) {
            PlayMakerFSM[] fsms = ResMgr.jiaohu[0].GetComponents<PlayMakerFSM>();
            foreach(PlayMakerFSM fsm in fsms)
            {
                fsm.SendEvent("PLAYER_JIAOHU");
            }
        }
    }

    public override void FightPose(float dur)
    {
        // The sheathed flag is cleared before the base pose, so UpdateAniBlend falls through to
        // the base blend.
        IsNaDao = false;
        base.FightPose(dur);
    }

    public override void RefrashFighting()
    {
        IsNaDao = false;
        base.RefrashFighting();
    }

    public override void OnLevelUp()
    {
        base.OnLevelUp();
        // The level-up effect is attached at the buff point and removed after 5 seconds.
        GameObject go = ResMgr.CreateObject(bpBuff, ResMgr.solidData.ote_levelup);
        Destroy(go, 5f);
    }

    protected override void UpdateAniBlend()
    {
        // Priority order: possession (3), then NianLi (2), then NaDao (0), else the base blend.
        if (IsFuShen) {
            ani.SetFloat("Blend", 3f);
        } else if (IsNianLi) {
            ani.SetFloat("Blend", 2f);
        } else if (IsNaDao) {
            ani.SetFloat("Blend", 0f);
        } else {
            base.UpdateAniBlend();
        }
    }

    protected override void Process()
    {
        // Possession and NianLi quarter the speed. With Speed 4 and factor 1, the player moves 1
        // unit per second.
        float selfSpeed = data.Speed * m_SpeedFactor * ((IsFuShen || IsNianLi) ? 0.25f : 1f);

        if (cc.enabled) {
            cc.Move(_moveDir * selfSpeed * Time.deltaTime);
        }
        // Cleared every frame, so the player only keeps moving while OnMoving is called each
        // frame.
        _moveDir = Vector3.zero;
        base.Process();
    }
}
