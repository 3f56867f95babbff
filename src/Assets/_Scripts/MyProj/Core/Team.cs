/*
 * A singleton Team holds the party: one player, at most one battle friend, and two friend
 * dictionaries keyed by each friend's data ID, a bench and a leave set. It also holds team-wide
 * counters, the bag, quests and other holders. Most group operations take an optional target, and
 * when it is null they fan out to a subset of those slots that differs from method to method, so
 * check each one. Control hand-off works as a pair: OnLeaveCtrl saves the camera flag into
 * ResMgr.camCtrlBak and OnGetCtrl restores it. GetTeamInfo and SetTeamInfo copy team fields to and
 * from a save record, while GetRoleInfo and GetScnRoleData build the role records.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Team : Singleton<Team>
{
    public bool zhentong
    {
        get
        {
            return _ZhenTong;
        }
        // The setter runs its side effects on every assignment, even when the value does not
        // change. Turning it on sets the mSpirit bit in the main camera's culling mask, and
        // turning it off clears that bit.
        set
        {
            _ZhenTong = value;

            if (_ZhenTong)
            {
                Camera.main.cullingMask |= LayerDef.mSpirit;

                // Monster buffers are only touched once ResMgr.isInit is true, and before that
                // only the camera mask changes. Living monsters whose data has hasZhenShen get the
                // zhenshen buffer with a duration of -1.
                if (ResMgr.isInit)
                {
                    GameObject[] monsterObjs = GameObject.FindGameObjectsWithTag(TagDef.Monster);//View Objects in the Game View Panel
                    foreach (GameObject m in monsterObjs)
                    {
                        Monster mo = m.GetComponent<Monster>();
                        if (null != mo && !mo.IsDead() && mo.data.hasZhenShen)
                        {
                            mo.m_Buffer.AddBuffer(ResMgr.solidData.zhenshen, -1, null, null);
                        }
                    }
                }
            }
            else
            {
                Camera.main.cullingMask &= ~LayerDef.mSpirit;
                // Removal checks hasZhenShen but not death, so dead monsters that still carry the
                // buffer lose it as well. It removes by the buffer data's ID.
                if (ResMgr.isInit)
                {
                    GameObject[] monsterObjs = GameObject.FindGameObjectsWithTag(TagDef.Monster);//View Objects in the Game View Panel
                    foreach (GameObject m in monsterObjs)
                    {
                        Monster mo = m.GetComponent<Monster>();
                        if (null != mo && mo.data.hasZhenShen)
                        {
                            mo.m_Buffer.RemoveBuffer(ResMgr.solidData.zhenshen.ID);
                        }
                    }
                }
            }
        }
    }

    //Team Member Attribute
    public enum TeamAttrType
    {
        能工巧匠,
        炼丹制药,
        烹茶酿酒,
        五音六律,
        书法绘画,
        占卜星象,
        坐隐手谈,
        仁慈,
        智慧,
        勇气,
        真瞳
    }

    /// <summary>
    /// This count is persisted under the PlayerPrefs key "DeathCount" by Init and OnDeath, not
    /// through the TeamInfo save record.
    /// </summary>
    public int m_DeathCount = 0;

    /// <summary>
    /// This mirrors the battle friend's m_ShowID, and 0 means no battle friend, as set by Rest and
    /// OnNewGame.
    /// </summary>
    public int m_BattleFriendShowID = 0;

    //In Safe Area
    private bool _inSafeArea = false;
    public bool insafearea
    {
        get
        {
            return _inSafeArea;
        }
        set
        {
            _inSafeArea = value;
        }
    }

    //////////////////////////////////////////////
    //---------------Role---------------//
    private Player _player;
    public Player player
    {
        get
        {
            return _player;
        }
    }

    private Friend _friend;
    public Friend friend
    {
        get
        {
            return _friend;
        }
    }

    //---------------Team Attributes---------------//
    public int m_KillCount = 0;
    public int m_MaxCombo = 0;
    public int m_NengGong = 0;//Ability
    public int m_DanYao = 0;//Alchemy
    public int m_ChaJiu = 0;//Temperance
    public int m_YinLv = 0;//Melody
    public int m_ShuHua = 0;//Calligraphy

    public int m_ZhanXing = 0;//Divination
    public int m_Qi = 0;//Go
    public float m_MoneyGetFactor = 1.0f;

    public int m_RenChi = 0;//Compassion
    public int m_ZhiHui = 0;//Wisdom
    public int m_YongQi = 0;//Bravery

    //True Vision
    bool _ZhenTong = false;
    //Drug Shortcut
    public ShortCut drug = new ShortCut((int)Def.DrugShortCutCount);

    //////////////////////////////////////////////
    //---------------Item Related---------------//
    public Bag bag = new Bag();

    //Magic Weapon
    public Foster fabao = new Foster();

    //Medicinal Herb
    public Foster caoyao = new Foster();

    //Quest
    public Quest quest = new Quest();

    //Combo
    public Combo combo = new Combo();
    
    //Resting Roles, Keyed by Role ID
    Dictionary<int, Friend> _bench = new Dictionary<int, Friend>();
    //Rescuing/Following/Hanging on Wall/Left in Different Location, Keyed by Role ID
    Dictionary<int, Friend> _leave = new Dictionary<int, Friend>();

    //Camp Fire
    public GameObject bonFirePlayer;
    /// <summary>
    /// OnNewGame and OnSceneCutOut both reset the two bonfire references to null.
    /// </summary>
    public GameObject bonFireFriend;
    
    public void Init()
    {
        // Assigning false also clears the spirit bit from the camera mask, so a session starts
        // without it.
        zhentong = false;

        m_DeathCount = PlayerPrefs.GetInt("DeathCount", 0);

        // The sound and display refresh runs 0.01 seconds later through CoroutineMgr instead of
        // inline.
        Singleton<CoroutineMgr>.Get.Invoke(()=>{
            BaseFun.UpdateSoundSet();
            DisplayView.RefrashSetting();
        }, 0.01f);
    }
    public void OnNewGame()//Different from Init(), as inheritance relation no longer needed after load/quit
    {
        m_BattleFriendShowID = 0;
        Singleton<Team>.Get.insafearea = false;
        m_MoneyGetFactor = 1.0f;

        bonFirePlayer = null;
        bonFireFriend = null;

        drug.Clear();
        bag.Clear();
        fabao.Clear();
        caoyao.Clear();
        quest.Clear();

        // Clear destroys the player, battle friend, bench and leave role objects and empties both
        // dictionaries.
        Clear();
    }
    public void OnSceneCutOut()//Called before SwitchScene, has ties with Singleton<CoroutineMgr>.Get.StopAllCoroutine()
    {
        bonFirePlayer = null;
        bonFireFriend = null;

        ResMgr.UI_BossHpBar.Close();
        ResMgr.UI_SceneName.Close();

        ResMgr.jiaohu.Clear();
    }

    public bool ExistMember(Friend p)
    {
        // Friends in the leave dictionary do not count as members, and ContainsValue scans the
        // bench one entry at a time.
        return p==_friend || _bench.ContainsValue(p);
    }
    public Friend GetLeaveFriend(int id)
    {
        if (_leave.ContainsKey(id))
            return _leave[id];

        return null;
    }

    public void Add(Friend p, bool bBattle, bool bLeave)
    {
        // Every added friend is parented under the team's transform, whatever slot it ends up in.
        p.myTr.SetParent(this.transform);
        // A battle request only takes the slot when it is empty; it then returns early, ignoring
        // bLeave and skipping OnRest. If the slot is taken, the friend falls through to the leave
        // or bench dictionary.
        if (bBattle && null==_friend)
        {
            _friend = p;
            m_BattleFriendShowID = _friend.m_ShowID;
            return;
        }
        if (bLeave)
        {
            // Dictionary.Add throws ArgumentException when the ID is already a key, so adding the
            // same friend twice fails here.
            _leave.Add(p.m_Data.ID, p);
            p.OnRest();
        }
        else
        {
            _bench.Add(p.m_Data.ID, p);
            p.OnRest();
        }
    }
    public void Add(Player p)
    {
        p.myTr.SetParent(this.transform);
        _player = p;
    }

    public void Leave(Friend p)
    {
        // The friend is taken out of the battle slot or the bench, then always gets OnLeave and is
        // added to the leave dictionary, which throws if its ID is already there.
        // m_BattleFriendShowID is left unchanged.
        if (p == _friend)
        {
            _friend = null;
        }
        else if(_bench.ContainsKey(p.data.ID))
        {
            _bench.Remove(p.data.ID);
        }

        p.OnLeave();
        _leave.Add(p.data.ID, p);
    }

    #region Friend Switch and Set Rest
    public void SwitchFriend(Friend f)
    {
        // The current battle friend goes to the bench first. If f is that same friend, it is added
        // and then removed again below, ending with OnRest followed by OnBattle.
        if (_friend)
        {
            _bench.Add(_friend.data.ID, _friend);
            _friend.OnRest();
        }

        if (_bench.ContainsValue(f))
        {
            _bench.Remove(f.data.ID);
        }
        if (_leave.ContainsValue(f))
        {
            _leave.Remove(f.data.ID);
        }

        f.OnBattle();
        _friend = f;
        m_BattleFriendShowID = _friend.m_ShowID;
    }
    public void ResumeFriend(Friend f)
    {
        // This adds to the bench without calling OnRest, and it throws if the ID is already
        // benched.
        _bench.Add(f.data.ID, f);
        if (_leave.ContainsValue(f))
        {
            _leave.Remove(f.data.ID);
        }
    }
    public void Rest(Friend f)
    {
        // Nothing happens unless f is the battle friend. In that case it is benched, its
        // GameObject is deactivated and the show ID is reset to 0.
        if (_friend == f)
        {
            _bench.Add(_friend.data.ID, _friend);
            _friend.gameObject.SetActive(false);
            _friend = null;
            m_BattleFriendShowID = 0;
        }
    }
    #endregion
    


    public List<Role> QueryOrderedBattle()
    {
        // The order is player, battle friend, then bench in dictionary enumeration order, which
        // Dictionary does not guarantee. Leave friends are excluded.
        List<Role> rs = new List<Role>();
        if (_player)
            rs.Add(_player);
        if (_friend)
            rs.Add(_friend);
        foreach (var v in _bench.Values)
        {
            rs.Add(v);
        }

        return rs;
    }

    public void Clear()
    {
        if (_player)
        {
            // Unity's Object.Destroy takes effect at the end of the frame, so the objects still
            // exist until then even though the references are dropped now.
            UnityEngine.Object.Destroy(_player.gameObject);
            _player = null;
        }
        if (_friend)
        {
            UnityEngine.Object.Destroy(_friend.gameObject);
            _friend = null;
        }
        foreach (var v in _bench)
        {
            Destroy(v.Value.gameObject);
        }
        _bench.Clear();
        foreach (var v in _leave)
        {
            Destroy(v.Value.gameObject);
        }
        _leave.Clear();
    }
    //////////////////////////////////////////////
    //HP Resume
    public void ResumeHpByDrug(Actor p, int value)
    {
        // With a null target only the player and the battle friend heal; bench and leave friends
        // are skipped.
        if (null != p)
        {
            p.ResumeHpByDrug(value);
        }
        else
        {
            if(_player)
                _player.ResumeHpByDrug(value);
            if(_friend)
                _friend.ResumeHpByDrug(value);
        }
    }

    #region State and Buff
    public void ApplyBuff(Actor p, Buffs.IBuffData buff, float duration)
    {
        // A null buff is ignored. With a null target the buff goes to the player and the battle
        // friend only, with the given duration.
        if (null == buff)
            return;

        if (null != p)
        {
            p.m_Buffer.AddBuffer(buff, duration, null, null);
        }
        else
        {
            if(_player)
                _player.m_Buffer.AddBuffer(buff, duration, null, null);
            if(_friend)
                _friend.m_Buffer.AddBuffer(buff, duration, null, null);
        }
    }
    public void ResumeState(Actor p, DBuffState[] ss)
    {
        // Unlike healing and buffs, a null target here also covers every bench friend, though
        // leave friends are skipped. Each state in ss removes the matching buffers.
        if (null != p)
        {
            _ResumeState(p, ss);
        }
        else
        {
            if (_player)
                _ResumeState(_player, ss);
            if (_friend)
                _ResumeState(_friend, ss);
            foreach (Friend f in _bench.Values)
            {
                _ResumeState(f, ss);
            }
        }
    }
    void _ResumeState(Actor p, DBuffState[] ss)
    {
        foreach (DBuffState s in ss)
        {
            p.m_Buffer.RemoveBufferByState(s);
        }
    }
    #endregion
    
    //Team Attribute Adjust
    public void ModifyTeamAttr(TeamAttrType taType, int aValue)
    {
        switch(taType)
        {
            case TeamAttrType.能工巧匠:
                {
                    m_NengGong += aValue;
                    ResMgr.UI_AttrRollTip.ShowText("能工巧匠", aValue);
                }
                break;
            case TeamAttrType.炼丹制药:
                {
                    m_DanYao += aValue;
                    ResMgr.UI_AttrRollTip.ShowText("炼丹制药", aValue);
                }
                break;
            case TeamAttrType.烹茶酿酒:
                {
                    m_ChaJiu += aValue;
                    ResMgr.UI_AttrRollTip.ShowText("烹茶酿酒", aValue);
                }
                break;
            case TeamAttrType.五音六律:
                {
                    m_YinLv += aValue;
                    ResMgr.UI_AttrRollTip.ShowText("五音六律", aValue);
                }
                break;
            case TeamAttrType.书法绘画:
                {
                    m_ShuHua += aValue;
                    ResMgr.UI_AttrRollTip.ShowText("书法绘画", aValue);
                }
                break;

            case TeamAttrType.占卜星象:
                {
                    m_ZhanXing += aValue;
                    ResMgr.UI_AttrRollTip.ShowText("占卜星象", aValue);
                }
                break;
            case TeamAttrType.坐隐手谈:
                {
                    m_Qi += aValue;
                    ResMgr.UI_AttrRollTip.ShowText("坐隐手谈", aValue);
                }
                break;

            case TeamAttrType.仁慈:
                {
                    m_RenChi += aValue;
                    ResMgr.UI_AttrRollTip.ShowText("善良", aValue);
                }
                break;
            case TeamAttrType.智慧:
                {
                    m_ZhiHui += aValue;
                    ResMgr.UI_AttrRollTip.ShowText("智慧", aValue);
                }
                break;
            case TeamAttrType.勇气:
                {
                    m_YongQi += aValue;
                    ResMgr.UI_AttrRollTip.ShowText("勇气", aValue);
                }
                break;
            case TeamAttrType.真瞳:
                {
                    // The 真瞳 entry is a switch, not a counter: any positive aValue turns it on,
                    // zero or a negative value turns it off, and no roll tip is shown.
                    if(aValue>0)
                        zhentong = true;//Update Value, There Is Set Operation
                    else
                        zhentong = false;//Update Value, There Is Set Operation
                }
                break;
        }		
    }

    public int QueryTeamAttr(TeamAttrType taType)
    {
        switch (taType)
        {
            case TeamAttrType.能工巧匠:
                return m_NengGong;
            case TeamAttrType.炼丹制药:
                return m_DanYao;
            case TeamAttrType.烹茶酿酒:
                return m_ChaJiu;
            case TeamAttrType.五音六律:
                return m_YinLv;
            case TeamAttrType.书法绘画:
                return m_ShuHua;
            case TeamAttrType.占卜星象:
                return m_ZhanXing;
            case TeamAttrType.坐隐手谈:
                return m_Qi;
            case TeamAttrType.仁慈:
                return m_RenChi;
            case TeamAttrType.智慧:
                return m_ZhiHui;
            case TeamAttrType.勇气:
                return m_YongQi;
            case TeamAttrType.真瞳:
                // The flag is reported as 1 or 0, which matches the threshold in ModifyTeamAttr.
                return zhentong ? 1 : 0;
                
            default:
                return 0;                
        }
    }

    //Character Attribute Adjust
    public void ModifyAttr(Role r, AttrModifier[] am)
    {
        // A null role applies the modifiers to the player, the battle friend and every bench
        // friend, and each modifier is applied with a factor of 1.
        if (null != r)
        {
            _ModifyAttr(r, am);
        }
        else
        {
            if(_player)
                _ModifyAttr(_player, am);
            if(_friend)
                _ModifyAttr(_friend, am);
            foreach (Friend f in _bench.Values)
            {
                _ModifyAttr(f, am);
            }
        }
    }
    void _ModifyAttr(Role r, AttrModifier[] am)
    {
        foreach (AttrModifier a in am)
        {
            a.ModifyAttr(r, 1);
        }
    }

    public void Relive(Vector3 pos, bool bShowEffect)
    {
        // The player is revived unconditionally. A dead battle friend farther than 6 units from
        // pos is first moved there: at 8 units it jumps to pos, while at 5 it stays where it fell.
        _player.OnRelive(bShowEffect);
        if (_friend)
        {
            if (_friend.IsDead() && Vector3.Distance(pos, _friend.myTr.position)>6f)
                _friend.myTr.position = pos;

            _friend.OnRelive(bShowEffect);
        }
        // Bench friends are revived too, but leave friends are not.
        foreach (Friend f in _bench.Values)
        {
            f.OnRelive(bShowEffect);
        }
    }
    public void AddDevelop(float v)
    {
        // Only the player and the battle friend receive develop points.
        _player.m_Equip.AddDevelop(v);
        if (_friend)
            _friend.m_Equip.AddDevelop(v);
    }
    public void AddExp(float exp, ExpType expType, ItemData item=null)
    {
        // Exp is truncated by the int cast, so 2.9 becomes 2, and exp types not listed here are
        // ignored.
        switch (expType)
        {
            case ExpType.炁:
                {
                    _player.OnAddQi((int)exp);
                    if(_friend)
                        _friend.OnAddQi((int)exp);
                }
                break;
            // 采药经验 goes to the caoyao holder along with the item and a fixed 100 as the last
            // argument.
            case ExpType.采药经验:
                caoyao.OnAddExp(item, exp, 100f);
                break;
            // 战斗经验 also reaches the bench, while 炁 only reaches the player and the battle friend.
            case ExpType.战斗经验:
                {
                    _player.OnAddFightExp((int)exp);
                    if (_friend)
                        _friend.OnAddFightExp((int)exp);
                    foreach (var v in _bench)
                    {
                        v.Value.OnAddFightExp((int)exp);
                    }
                }
                break;
        }
    }

    #region Scene Control
    public void OnGetCtrl(float fadeDur)
    {
        // Nothing happens until a player exists. The camera flag is restored from camCtrlBak,
        // which OnLeaveCtrl fills, so that call must come first or the saved flag may be stale.
        if (player)
        {
            ResMgr.manulCtrl = true;
            ResMgr.UI_Role.Show(true, fadeDur);
            ResMgr.UI_JoyStick.Show(true, fadeDur);
            ResMgr.UI_GUIDE.Show(true);

            Singleton<CamBinder>.Get.Bind();
            ResMgr.camCtrl = ResMgr.camCtrlBak;

            _player.UpdateGetCtrl();
            if (_friend)
            {
                _friend.UpdateGetCtrl();
            }
        }
    }

    public void OnDeath()
    {
        OnLeaveCtrl(true, true, 0.6f);
        // The pre-increment stores the new count: 3 becomes 4, and 4 is written.
        PlayerPrefs.SetInt("DeathCount", ++m_DeathCount);

        //Death View
        UIF_Die uid = null;
        ResMgr.InitPanel<UIF_Die>(ResPath.UI_PanelPath_Die, ref uid);
    }
    public void RefrashVar()
    {
        if (_player)
        {
            // The player's GameObject is published as the global "g_CurPlayer" before each role
            // refreshes. Unlike most lists here, leave friends are refreshed too.
            BaseFun.SetGlobalGameObject("g_CurPlayer", _player.gameObject);
            _player.RefrashVar();
        }
        if (_friend)
        {
            _friend.RefrashVar();
        }
        foreach (Friend f in _bench.Values)
        {
            f.RefrashVar();
        }
        foreach (Friend f in _leave.Values)
        {
            f.RefrashVar();
        }
    }
    public void OnLeaveCtrl(bool camLeave = true, bool joyLeave = true, float fadeDur = 0.6f)
    {
        if (camLeave)
        {
            // The current camera flag is saved before it is cleared. Calling this twice with
            // camLeave set saves false the second time, so a later OnGetCtrl restores false.
            ResMgr.camCtrlBak = ResMgr.camCtrl;
            ResMgr.camCtrl = false;
            Singleton<CamBinder>.Get.ReleaseCam();
        }

        if (joyLeave)
        {
            ResMgr.manulCtrl = false;
            ResMgr.UI_Role.Show(false, fadeDur);
            ResMgr.UI_JoyStick.Show(false, fadeDur);
            ResMgr.UI_GUIDE.Show(false);

            _player.UpdateLeaveCtrl();
            if (_friend)
                _friend.UpdateLeaveCtrl();
        }
    }
    #endregion
    #region Skill Tap And Forced Attack

    public void CommitAttackTarget(GameObject at)
    {
        if (_friend)
        {
            // Only the battle friend's manual target is set. The player is unaffected, and with no
            // battle friend the call does nothing.
            _friend.smartLock.manualAttakingTarget = at;
        }
    }
    #endregion

    public Role QueryRole(int id)
    {
        // The lookup checks the player, the battle friend, the bench and then the leave set, all
        // by data ID, and returns null when none match.
        if (id == _player.data.ID)
            return _player;
        if (_friend && id == _friend.data.ID)
            return _friend;

        if (_bench.ContainsKey(id))
            return _bench[id];

        if (_leave.ContainsKey(id))
            return _leave[id];

        return null;
    }
    public List<Role> QueryAllActiveRoles()
    {
        List<Role> rs = new List<Role>();
        if (_player)
            rs.Add(_player);
        if (_friend)
            rs.Add(_friend);
        foreach (Role r in _bench.Values)
        {
            rs.Add(r);
        }

        return rs;
    }
    public List<Role> QueryAllRoles()
    {
        // The result is the active list with leave friends appended after it.
        List<Role> rs = QueryAllActiveRoles();

        foreach (Role r in _leave.Values)
        {
            rs.Add(r);
        }

        return rs;
    }
    public Actor GetCloserRole(Vector3 pos, float dis, float ignoreHgt=1.7f, float maxHgt=3f, bool ignoreDeath=false, bool ignoreWuDi=false)
    {
        // The candidates are every GameObject tagged TagDef.Player that has an Actor, not just
        // team members.
        List<Actor> rs = new List<Actor>();
        GameObject[] objs = GameObject.FindGameObjectsWithTag(TagDef.Player);//View Objects in the Game View Panel
        foreach (GameObject a in objs)
        {
            Actor actor = a.GetComponent<Actor>();
            if (actor)
            {
                rs.Add(actor);
            }
        }

        // Squared distances avoid square roots. sqrDis shrinks to each new best, and the strict
        // less-than keeps the earlier actor on ties; null comes back when nothing is within dis.
        float sqrDis = dis * dis;
        Actor ar = null;
        foreach (Actor p in rs)
        {
            if (p.IsDead() && ignoreDeath)
                continue;

            if (p.fstate == FState.无敌 && ignoreWuDi)
                continue;

            Vector3 d = pos - p.myTr.position;
            // Height is compared as an absolute difference. Beyond maxHgt the actor is skipped,
            // and below ignoreHgt the height is zeroed so only horizontal distance counts. With
            // the defaults, pos (0,0,0) and an actor at (3,1,4), height 1 is under 1.7 and becomes
            // 0, giving 25, which is under 36 for dis 6. An actor at (0,2,2) keeps height 2 and
            // scores 8.
            if (d.y < 0)
                d.y = -d.y;

            if (d.y > maxHgt)
                continue;

            if (d.y < ignoreHgt)
                d.y = 0;
            if (d.sqrMagnitude<sqrDis)
            {
                ar = p;
                sqrDis = d.sqrMagnitude;
            }
        }

        return ar;
    }

    public void TakeOff(ItemEquipData.iSubType equipType)
    {
        // The equipment slot is taken off every role, including leave friends.
        List<Role> roles = QueryAllRoles();
        foreach (Role r in roles)
        {
            r.m_Equip.TakeOff(equipType);
        }
    }
    #region Data Save Load
    public List<Record.ScnInfo.Role> GetScnRoleData(GameObject roleReplacement)
    {
        List<Record.ScnInfo.Role> rs = new List<Record.ScnInfo.Role>();

        // A replacement object supplies only the player's saved position, and the rotation still
        // comes from the player. Bench and leave friends are not recorded.
        Vector3 playerP = null != roleReplacement ? roleReplacement.transform.position : _player.myTr.position;
        rs.Add(new Record.ScnInfo.Role(_player.data.ID, playerP, _player.myTr.rotation));
        if (_friend)
        {
            rs.Add(new Record.ScnInfo.Role(_friend.data.ID, _friend.myTr.position, _friend.myTr.rotation));
        }

        return rs;
    }
    public List<Record.MWData.Role> GetManyWeekRoleInfo()
    {
        List<Record.MWData.Role> roles = new List<Record.MWData.Role>();
        roles.Add(GetRMWR(_player));
        return roles;
    }
    Record.MWData.Role GetRMWR(Player n)
    {
        Record.MWData.Role role = new Record.MWData.Role();
        role.id = n.data.ID;

        // Building this record clears the player's equipment first, so attr is read after that
        // clear and the live player is changed as a side effect.
        n.m_Equip.Clear();
        role.attr = n.m_CurAttr;

        return role;
    }

    public List<Record.RoleInfo> GetRoleInfo()
    {
        List<Record.RoleInfo> roles = new List<Record.RoleInfo>();
        // The player and the battle friend are flagged as battle, and leave friends as leave. The
        // records use m_ShowID, not the data ID.
        if (null!=_player)
            roles.Add(GetRRI(_player, true, false));
        if (null != _friend)
            roles.Add(GetRRI(_friend, true, false));
        foreach (Friend f in _bench.Values)
        {
            roles.Add(GetRRI(f, false, false));
        }
        foreach (Friend f in _leave.Values)
        {
            roles.Add(GetRRI(f, false, true));
        }
        return roles;
    }
    Record.RoleInfo GetRRI(Role n, bool bBattle, bool bLeave)
    {
        Record.RoleInfo roleInfo = new Record.RoleInfo()
        {
            id = n.m_ShowID,
            bBattle = bBattle,
            bLeave = bLeave,
            storyVar = n.storyVar,
            curAttr = n.m_CurAttr,
            comboAttr = n.m_ComboAttr,
            equipIDs = n.m_Equip.GetData(),
            equipDevelops = n.m_Equip.GetDevelopData(),
            skills = n.skill.GetData(),
            bornList = n.skill.GetBurnData()
        };

        return roleInfo;
    }
    public Record.TeamInfo GetTeamInfo()
    {
        Record.TeamInfo team = new Record.TeamInfo()
        {
            //Team background
            insafeArea = _inSafeArea,

            //Current Battle Friend
            battleFriendShowID = m_BattleFriendShowID,

            //Team Related Info
            killCount = m_KillCount,
            maxCombo = m_MaxCombo,

            attrNG = m_NengGong,
            attrDY = m_DanYao,
            attrCJ = m_ChaJiu,
            attrYL = m_YinLv,
            attrSH = m_ShuHua,
            attrZX = m_ZhanXing,
            attrQi = m_Qi,
            attrRC = m_RenChi,
            attrZH = m_ZhiHui,
            attrYQ = m_YongQi,
            attrMoneyGet = m_MoneyGetFactor,

            finishQuestCount = quest.finishCount,

            //bag
            drugIDs = drug.GetData(),
            bagItems = bag.GetItemsData(),
            bagNewItems = bag.GetNewItemsData(),
            bagOnceItems = bag.GetOnceItemsData(),

            //thing item
            fabaoDevelops = fabao.GetDevData(),
            caoyaoDevelops = caoyao.GetDevData(),

            //quest
            storyLine = quest.GetStoryLineData(),
            storySide = quest.GetStorySideData()
        };

        return team;
    }

    public void SetTeamInfo(Record.TeamInfo ti)
    {
        // The flag is not part of TeamInfo, so loading always turns it off, which also clears the
        // camera bit. m_DeathCount and the roles are not touched here.
        zhentong = false;

        //Team background
        _inSafeArea = ti.insafeArea;

        //Current Battle Friend
        m_BattleFriendShowID = ti.battleFriendShowID;

        //Team Related Info
        m_KillCount = ti.killCount;
        m_MaxCombo = ti.maxCombo;

        m_NengGong = ti.attrNG;
        m_DanYao = ti.attrDY;
        m_ChaJiu = ti.attrCJ;
        m_YinLv = ti.attrYL;
        m_ShuHua = ti.attrSH;
        m_ZhanXing = ti.attrZX;
        m_MoneyGetFactor = ti.attrMoneyGet;
        m_Qi = ti.attrQi;
        m_RenChi = ti.attrRC;
        m_ZhiHui = ti.attrZH;
        m_YongQi = ti.attrYQ;

        //bag
        drug.SetData(ti.drugIDs);
        bag.SetData(ti.bagItems, ti.bagNewItems, ti.bagOnceItems);

        //thing item
        fabao.SetData(ti.fabaoDevelops);
        caoyao.SetData(ti.caoyaoDevelops);

        //quest
        quest.SetData(ti.finishQuestCount, ti.storyLine, ti.storySide);
    }
    #endregion
}
