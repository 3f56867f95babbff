/*
 * Saves and restores game progress through static methods that share three cached fields. Save
 * writes a per-slot summary into one table file and the full team, role, scene and flag state into
 * a separate file for that slot. Load reads that slot file, rebuilds the team and loads the saved
 * scene, then OnLoaded applies team, positions, audio and camera once the scene is ready. A
 * separate carry-over record of owned key items and role attributes is written by SaveManyWeekData
 * and read by LoadManyWeekData. ApplyManyWeekBag, IsAttrExist and ApplyManyWeekAttr read the
 * cached record without a null check, so one of those two methods must run first.
 */
using Cinemachine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using static Role;

/// <summary>
/// 这个类中存的都是无示象的数据，示象数据要从配置管理器中获得
/// </summary>
public class Record
{
    /// <summary>
    /// Carry-over record. A default instance has bValide false, so IsDataValid, IsAttrExist and
    /// ApplyManyWeekBag treat it as holding nothing.
    /// </summary>
    [System.Serializable]
    public class MWData
    {
        public bool bValide = false;
        public bool bCangFeng = false;  //沧
        public bool bLanCui = false;    //岚
        public bool bNingShuang = false;    //宁
        public bool bFeiYan = false;    //非
        public bool bMingYu = false;    //鸣
        public bool bJiuLong = false;   //九龙佩

        /// <summary>
        /// Pairs a role id with its attribute snapshot. IsAttrExist and ApplyManyWeekAttr read
        /// these entries.
        /// </summary>
        [System.Serializable]
        public class Role
        {
            public int id;
            public CurAttr attr;
        }

        public List<Role> roles = new List<Role>(); 
    }

    /// <summary>
    /// 视图节点，用于显示存档内容，不要删除预留的空槽位，否则示象对不齐
    /// </summary>
    [System.Serializable]
    public class VNode
    {
        /// <summary>
        /// Set from IOHelper.ToTimestamp when the slot is saved; the valid property tests its
        /// length.
        /// </summary>
        public string m_SaveTime = null;             //存档保存时间
        public string m_SceneName = null;            //场景名字
        public DC m_dc = DC.Normal;                //难度
        public int m_Money = 0;                     //金钱
        /// <summary>
        /// The four actor pairs come from the first four roles of the ordered battle list, and stay
        /// 0 when the list is shorter.
        /// </summary>
        public int m_Actor1ShowID = 0;               //角色1状态显示
        public int m_Actor1Level = 0;                //角色1状态显示
        public int m_Actor2ShowID = 0;               //角色2状态显示
        public int m_Actor2Level = 0;                //角色2状态显示
        public int m_Actor3ShowID = 0;               //角色3状态显示
        public int m_Actor3Level = 0;                //角色3状态显示
        public int m_Actor4ShowID = 0;               //角色4状态显示
        public int m_Actor4Level = 0;                //角色4状态显示
        /// <summary>
        /// Screenshot bytes from the main camera, captured at Const.CAPTURE_WIDTH by
        /// Const.CAPTURE_HEIGHT when the slot is saved.
        /// </summary>
        public byte[] imageData = null;                 //截图

        /// <summary>
        /// 是否有效
        /// </summary>
        public bool valid
        {
            // A slot counts as filled only when the timestamp string is non-empty.
            get { return m_SaveTime.Length > 0; }
        }
    }

    [System.Serializable]
    public class View
    {
        /// <summary>
        /// Save writes m_Nodes[idx] directly, so a slot index must lie between 0 and 99.
        /// </summary>
        public const int MAX = 100;

        /// <summary>
        /// Entries stay null until their slot is saved, so readers of a loaded table can meet null
        /// nodes.
        /// </summary>
        public VNode[] m_Nodes = new VNode[MAX];
    }

    /// <summary>
    /// 记录节点，只保留了其中至少需要保存的属性，比如延时时间和特效实例并不保存
    /// </summary>
    [System.Serializable]
    public class RNode
    {
        public ScnInfo m_si = null;                 //本场景
        public TeamInfo m_ti = null;                //团队信息
        public List<RoleInfo> m_ri = null;          //角色
        /// <summary>
        /// Saved as a list copied from ResMgr.gevent; InitEvents turns it back into a HashSet, so
        /// duplicates do not survive a load.
        /// </summary>
        public List<int> m_gevent = null;          //标识
        /// <summary>
        /// On load InitEvents copies this into a new list before handing it to ResMgr.
        /// </summary>
        public List<int> m_gcounter = null;          //计数器
    }

    /// <summary>
    /// 场景信息
    /// </summary>
    [System.Serializable]
    public class ScnInfo
    {
        [System.Serializable]
        public class Role
        {
            public int id;
            /// <summary>
            /// On load, ApplyRecord moves the team role with the same id to this position and
            /// rotation; ids with no matching role are ignored.
            /// </summary>
            public Vector3 pos;
            public Quaternion rot;
            public Role(int id, Vector3 pos, Quaternion rot) { this.id = id; this.pos = pos; this.rot = rot; }
        }

        /// <summary>
        /// Build index of the active scene at save time; Load passes it to SceneManager.LoadScene.
        /// </summary>
        public int scnID;			    //场景ID
        public BGMData.ID bgmID;        //背景音乐
        public bool bgmLoop;            //背景音是否循环
        public BGMData.ID seID;         //环境音ID
        public bool seLoop;             //环境音是否循环
        public float angleLuoPan;        //罗盘角度
        public bool camCtrl;            //摄像机可控
        /// <summary>
        /// Signed horizontal angle computed by VCamXAxis; DelayApply writes it back to the virtual
        /// camera's X axis.
        /// </summary>
        public float camXAxis;           //摄像机
        public float camYAxis;
        public Color camBackGround;       //摄像机背景
        public float camFar;

        /// <summary>
        /// Filled by Team.GetScnRoleData, which receives the roleReplacement object passed to Save.
        /// </summary>
        public List<Role> scnRole;
    }

    /// <summary>
    /// 团队数据
    /// </summary>
    [System.Serializable]
    public class TeamInfo
    {
        /// <summary>
        /// Produced by Team.GetTeamInfo on save and handed back to Team.SetTeamInfo first in
        /// ApplyRecord.
        /// </summary>
        public bool insafeArea;               //是否安全区域

        public int battleFriendShowID = 0;
        public int killCount = 0;                 //击杀数
        public int maxCombo = 0;                 //连击数

        public int attrNG = 0;            //属性
        public int attrDY = 0;
        public int attrCJ = 0;
        public int attrYL = 0;
        public int attrSH = 0;
        public int attrZX = 0;
        public int attrQi = 0;
        public int attrRC = 0;
        public int attrZH = 0;
        public int attrYQ = 0;
        public float attrMoneyGet;         //金钱倍率

        public int finishQuestCount = 0;                  //完成的任务数量

        public List<int> drugIDs = null;
        public List<Bag.Item> bagItems = null;          //背包内容
        public List<Bag.Item> bagNewItems = null;          //新物品列表
        public List<int> bagOnceItems = null;       //一次性物品列表

        public List<DevelopAttr> fabaoDevelops = null;      //法宝
        public List<DevelopAttr> caoyaoDevelops = null;         //草药

        public List<Quest.Node> storyLine = null;       //是否完成个主线任务
        public List<Quest.Node> storySide = null;       //是否完成个支线任务
    }

    /// <summary>
    /// 角色数据
    /// </summary>
    [System.Serializable]
    public class RoleInfo
    {
        /// <summary>
        /// InitIns looks up the prefab by this id; an entry whose prefab is not found is skipped.
        /// </summary>
        public int id;		        //唯一ID
        public string storyVar;       //storyline 要使用的变量
        /// <summary>
        /// InitIns passes bBattle and bLeave only when the created role is a Friend.
        /// </summary>
        public bool bBattle = true;      //是否在战斗队列中
        public bool bLeave = false;

        public Role.CurAttr curAttr = null;
        public Role.ComboAttr comboAttr = null;

        public List<int> equipIDs = null;          //装备列表
        public List<DevelopAttr> equipDevelops;          //装备等级列表
        public List<DevelopAttr> skills;          //技能
        public List<int> bornList;          //技能生命表
        public List<DevelopAttr> cultivate = null;          //培养技能等级

        public int drugID = 0;
        public int dartsID = 0;
        public int jieyaoID = 0;
    }


    /// <summary>
    /// Slot file name pattern: slot 3 becomes RecordDir + "/3.sav".
    /// </summary>
    private const string RecordFormatPath = "/{0}.sav";

    /// <summary>
    /// SaveManyWeekData checks the bag for these six item ids, and AMWBag inserts them again.
    /// </summary>
    private const int ITEMID_CANGFENG = 10251051;    //沧锋剑
    private const int ITEMID_LANCUI = 10251052;    //岚璀剑
    private const int ITEMID_NINGSHUANG = 10251053;    // 宁霜剑
    private const int ITEMID_FEIYAN = 10251054;    //披焰锋
    private const int ITEMID_MINGYU = 10251055;    //命御剑
    private const int ITEMID_JIULONG = 10251019;    //九龙韬光佩

    /// <summary>
    /// Every save file lives under this folder; Save creates it before writing.
    /// </summary>
    public readonly static string RecordDir = Application.persistentDataPath + "/Save";
    private static readonly string ViewFileNamePath = RecordDir + "/view.bin";
    private static readonly string ManyWeeksPath = RecordDir + "/ManyWeeks.dat";

    /// <summary>
    /// Holds the slot record between Load and OnLoaded. OnLoaded resets it to null, and DbgLoad
    /// only runs while it is null.
    /// </summary>
    private static RNode _loadedRN = null;
    /// <summary>
    /// Load only replaces this when it is given a node, so an earlier summary stays in place
    /// otherwise.
    /// </summary>
    private static VNode _loadVN = null;

    private static MWData _loadMWData = null;

    /// <summary>
    /// Rebuilds the cached record from the current team and bag and writes it out. Each flag is
    /// true when the bag holds at least one of that item.
    /// </summary>
    public static void SaveManyWeekData()
    {
        _loadMWData = new MWData();
        _loadMWData.bValide = true;
        _loadMWData.roles = Singleton<Team>.Get.GetManyWeekRoleInfo();
        Bag bag = Singleton<Team>.Get.bag;
        _loadMWData.bCangFeng = bag.ItemCount(ITEMID_CANGFENG) > 0;
        _loadMWData.bLanCui = bag.ItemCount(ITEMID_LANCUI) > 0;
        _loadMWData.bNingShuang = bag.ItemCount(ITEMID_NINGSHUANG) > 0;
        _loadMWData.bFeiYan = bag.ItemCount(ITEMID_FEIYAN) > 0;
        _loadMWData.bMingYu = bag.ItemCount(ITEMID_MINGYU) > 0;
        _loadMWData.bJiuLong = bag.ItemCount(ITEMID_JIULONG) > 0;

        IOHelper.SaveData(ManyWeeksPath, _loadMWData, true);
    }

    /// <summary>
    /// The "as" cast yields null when LoadData returns nothing or a different type, and then an
    /// empty record with bValide false is used.
    /// </summary>
    public static void LoadManyWeekData()
    {
        _loadMWData = IOHelper.LoadData(ManyWeeksPath, typeof(MWData), true) as MWData;
        if (_loadMWData == null)
        {
            _loadMWData = new MWData();
        }
    }

    /// <summary>
    /// False when no record has been loaded or saved yet.
    /// </summary>
    public static bool IsDataValid()
    {
        return _loadMWData != null ? _loadMWData.bValide : false;
    }

    /// <summary>
    /// With an invalid record the callback runs at once; otherwise it runs at the end of the AMWBag
    /// coroutine.
    /// </summary>
    public static void ApplyManyWeekBag(System.Action pFun)
    {
        if (!_loadMWData.bValide)
        {
            if (pFun != null)
                pFun();

            return;
        }

        Singleton<CoroutineMgr>.Get.StartCoroutine(AMWBag(pFun));
    }

    /// <summary>
    /// For each flagged item: show a roll tip, insert one copy, then wait 0.12 s. With three
    /// flagged items, pFun runs about 0.36 s after the start.
    /// </summary>
    static IEnumerator AMWBag(System.Action pFun)
    {
        if (_loadMWData.bCangFeng)
        {
            ItemData cur = ResMgr.QueryItem(ITEMID_CANGFENG);
            ResMgr.UI_RollTip.ShowText(cur.Icon, cur.Name, 1);
            Singleton<Team>.Get.bag.Insert(ITEMID_CANGFENG, 1, Bag.Resean.返包);
            yield return new WaitForSeconds(0.12f);
        }
        if (_loadMWData.bLanCui)
        {
            ItemData cur = ResMgr.QueryItem(ITEMID_LANCUI);
            ResMgr.UI_RollTip.ShowText(cur.Icon, cur.Name, 1);
            Singleton<Team>.Get.bag.Insert(ITEMID_LANCUI, 1, Bag.Resean.返包);
            yield return new WaitForSeconds(0.12f);
        }
        if (_loadMWData.bNingShuang)
        {
            ItemData cur = ResMgr.QueryItem(ITEMID_NINGSHUANG);
            ResMgr.UI_RollTip.ShowText(cur.Icon, cur.Name, 1);
            Singleton<Team>.Get.bag.Insert(ITEMID_NINGSHUANG, 1, Bag.Resean.返包);
            yield return new WaitForSeconds(0.12f);
        }
        if (_loadMWData.bFeiYan)
        {
            ItemData cur = ResMgr.QueryItem(ITEMID_FEIYAN);
            ResMgr.UI_RollTip.ShowText(cur.Icon, cur.Name, 1);
            Singleton<Team>.Get.bag.Insert(ITEMID_FEIYAN, 1, Bag.Resean.返包);
            yield return new WaitForSeconds(0.12f);
        }
        if (_loadMWData.bMingYu)
        {
            ItemData cur = ResMgr.QueryItem(ITEMID_MINGYU);
            ResMgr.UI_RollTip.ShowText(cur.Icon, cur.Name, 1);
            Singleton<Team>.Get.bag.Insert(ITEMID_MINGYU, 1, Bag.Resean.返包);
            yield return new WaitForSeconds(0.12f);
        }
        if (_loadMWData.bJiuLong)
        {
            ItemData cur = ResMgr.QueryItem(ITEMID_JIULONG);
            ResMgr.UI_RollTip.ShowText(cur.Icon, cur.Name, 1);
            Singleton<Team>.Get.bag.Insert(ITEMID_JIULONG, 1, Bag.Resean.返包);
            yield return new WaitForSeconds(0.12f);
        }

        if (pFun != null)
            pFun();
    }

    /// <summary>
    /// True only when the record is valid and some saved role is in the current team with a
    /// positive maxHp, curStr, curDef, curLucky or maxSpirituality.
    /// </summary>
    public static bool IsAttrExist()
    {
        if (_loadMWData.bValide)
        {
            foreach(Record.MWData.Role role in _loadMWData.roles)
            {
                Role cur = Singleton<Team>.Get.QueryRole(role.id);
                if (cur && (role.attr.maxHp > 0 || role.attr.curStr > 0 || role.attr.curDef > 0 || role.attr.curLucky > 0 || role.attr.maxSpirituality > 0)) return true;
            }

            return false;
        }

        return false;
    }

    /// <summary>
    /// For each saved role found in the team, sets m_CurAttr to the saved attributes, minus the
    /// QueryFtAttr table at the saved level, plus the table at the role's current level. Roles not
    /// in the team are skipped. The callback then runs at once.
    /// </summary>
    public static void ApplyManyWeekAttr(System.Action pFun)
    {
        foreach (Record.MWData.Role role in _loadMWData.roles)
        {
            Role cur = Singleton<Team>.Get.QueryRole(role.id);
            if (cur)
                cur.m_CurAttr = role.attr - CsvMgr.QueryFtAttr(role.id, role.attr.level) + CsvMgr.QueryFtAttr(role.id, cur.m_CurAttr.level);
        }

        if (pFun != null)
            pFun();
    }

    /// <summary>
    /// Records the slot index in ResMgr.autoLoadIndex. It then updates the summary table by reading
    /// the whole view file, replacing one node and writing it back, so other slots keep their
    /// summaries. The full record goes last into the slot's own file.
    /// </summary>
    public static void Save(int idx = 0, GameObject roleReplacement = null)
    {
        ResMgr.autoLoadIndex = idx;

        IOHelper.CreateDirectory(RecordDir);

        View dataV = LoadView();
        // A missing or unreadable table file starts a new table with every slot empty.
        if (null == dataV) dataV = new View();
        dataV.m_Nodes[idx] = GetVNode();
        IOHelper.SaveData(ViewFileNamePath, dataV,false);

        RNode dataR = GetRNode(roleReplacement);
        IOHelper.SaveData(GetRecFName(idx), dataR,false);
    }

    static string GetRecFName(int idx)
    {
        return RecordDir + string.Format(RecordFormatPath, idx);
    }

    static VNode GetVNode()
    {
        // The ordered battle list supplies the four actor entries. The screenshot is taken at this
        // moment, so it shows whatever the main camera renders during the save.
        List<Role> bus = Singleton<Team>.Get.QueryOrderedBattle();

        return new VNode()
        {
            m_SaveTime = IOHelper.ToTimestamp(System.DateTime.UtcNow),
            m_SceneName = ResMgr.scnName,
            m_dc = ResMgr.difficulty,
            m_Money = Singleton<Team>.Get.bag.money,

            m_Actor1ShowID = bus.Count > 0 ? bus[0].m_ShowID : 0,
            m_Actor1Level = bus.Count > 0 ? bus[0].level : 0,
            m_Actor2ShowID = bus.Count > 1 ? bus[1].m_ShowID : 0,
            m_Actor2Level = bus.Count > 1 ? bus[1].level : 0,
            m_Actor3ShowID = bus.Count > 2 ? bus[2].m_ShowID : 0,
            m_Actor3Level = bus.Count > 2 ? bus[2].level : 0,
            m_Actor4ShowID = bus.Count > 3 ? bus[3].m_ShowID : 0,
            m_Actor4Level = bus.Count > 3 ? bus[3].level : 0,
            imageData = BaseFun.CaptureCamera(new Camera[] { Camera.main }, new Rect(0, 0, Const.CAPTURE_WIDTH, Const.CAPTURE_HEIGHT))
        };
    }

    /// <summary>
    /// Takes a new copy of the event set. The counter list is assigned as it stands.
    /// </summary>
    static RNode GetRNode(GameObject roleReplacement)
    {
        return new RNode()
        {
            m_si = GetScnInfo(roleReplacement),
            m_ti = Singleton<Team>.Get.GetTeamInfo(),
            m_ri = Singleton<Team>.Get.GetRoleInfo(),
            m_gevent = new List<int>(ResMgr.gevent),
            m_gcounter = ResMgr.gcounter,
        };
    }

    static ScnInfo GetScnInfo(GameObject roleReplacement)
    {
        return new ScnInfo()
        {
            scnID = SceneManager.GetActiveScene().buildIndex,
            bgmID = ResMgr.bgmID,
            bgmLoop = ResMgr.soundMgr.bgm.loop,
            seID = ResMgr.seID,
            seLoop = ResMgr.soundMgr.sound.loop,
            angleLuoPan = ResMgr.angleLuoPan,
            camCtrl = ResMgr.camCtrl,
            camXAxis = VCamXAxis(),
            camYAxis = Singleton<CamBinder>.Get.vircam.m_YAxis.Value,
            camBackGround = Camera.main.backgroundColor,
            camFar = Camera.main.farClipPlane,
            scnRole = Singleton<Team>.Get.GetScnRoleData(roleReplacement)
        };
    }

    /// <summary>
    /// Drops the vertical part of the camera brain's forward and the follow target's forward. It
    /// then measures the unsigned angle between them and signs it by the up component of their
    /// cross product. For example, a target facing +Z and a brain facing +X give +90. A NaN result
    /// becomes 0.
    /// </summary>
    static float VCamXAxis()
    {
        Vector3 brainFwd = Singleton<CamBinder>.Get.camBrain.transform.forward;
        brainFwd.y = 0;
        brainFwd.Normalize();
        Vector3 vcamFwd = Singleton<CamBinder>.Get.vircam.Follow.transform.forward;
        vcamFwd.y = 0;
        vcamFwd.Normalize();
        float angle = Vector3.Angle(vcamFwd, brainFwd);
        Vector3 cross = Vector3.Cross(vcamFwd, brainFwd);
        angle *= Mathf.Sign(Vector3.Dot(cross, Vector3.up));
        return float.IsNaN(angle) ? 0 : angle;
    }

    /// <summary>
    /// Reads difficulty from vn, so vn must be non-null. It also switches monster and NPC AI on and
    /// replaces the flag set and counters with copies from the record.
    /// </summary>
    static void InitEvents(RNode rn, VNode vn)
    {
        ResMgr.difficulty = vn.m_dc;
        ResMgr.monAI = true;
        ResMgr.npcAI = true;
        ResMgr.gevent = new HashSet<int>(rn.m_gevent);
        ResMgr.gcounter = new List<int>(rn.m_gcounter);
    }

    /// <summary>
    /// Returns null when the table file is missing or does not hold a View.
    /// </summary>
    public static View LoadView()
    {
        return IOHelper.LoadData(ViewFileNamePath, typeof(View), false) as View;
    }

    /// <summary>
    /// Applies slot 0 inside the current scene without loading a scene. _loadedRN is not cleared
    /// afterwards, so later calls do nothing. launchHasShow is set even when slot 0 has no file.
    /// </summary>
    public static void DbgLoad()
    {
        if (null == _loadedRN)
        {
            _loadedRN = IOHelper.LoadData(GetRecFName(0), typeof(RNode), false) as RNode;
            if (null != _loadedRN)
            {
                View v = LoadView();
                _loadVN = null != v ? v.m_Nodes[0] : null;
                InitEvents(_loadedRN, _loadVN);
                InitIns(_loadedRN);
                ApplyRecord(_loadedRN, _loadVN);

                Debug.LogWarning("<color=green>调试：已应用快速存档</color>");
            }

            ResMgr.launchHasShow = true;
        }
    }

    /// <summary>
    /// When the slot file is missing, nothing changes except autoLoadIndex. Otherwise the current
    /// scene is cut out first, then global state is set and the team is rebuilt. Only after that
    /// are the scene load and the handler started.
    /// </summary>
    public static void Load(int idx = 0, Record.VNode vn = null)
    {
        ResMgr.autoLoadIndex = idx;

        if (null != vn)
        {
            _loadVN = vn;
        }

        _loadedRN = IOHelper.LoadData(GetRecFName(idx), typeof(RNode), false) as RNode;
        if (null != _loadedRN)
        {
            Singleton<Team>.Get.OnSceneCutOut();
            InitEvents(_loadedRN, _loadVN);
            InitIns(_loadedRN);
            SceneManager.LoadScene(_loadedRN.m_si.scnID);
            // The handler is subscribed after LoadScene is requested. The sceneLoaded event fires
            // once the new scene has finished loading.
            SceneManager.sceneLoaded += OnLoaded;
        }
    }

    public static void OnLoaded(Scene s, LoadSceneMode lsm)
    {
        // The handler unsubscribes itself first, so it applies only to this one load.
        SceneManager.sceneLoaded -= OnLoaded;
        ApplyRecord(_loadedRN, _loadVN);
        _loadedRN = null;
    }

    /// <summary>
    /// Restores, in order: team info, audio and compass state, role positions, the delayed camera
    /// rig, camera colour and far plane, then team variables. Control returns to the player after
    /// 0.6.
    /// </summary>
    static void ApplyRecord(RNode rn, VNode vn)
    {
        Singleton<Team>.Get.SetTeamInfo(rn.m_ti);

        ScnInfo si = rn.m_si;
        SetEnv(si, vn);
        si.scnRole.ForEach(n =>
        {
            Role role = Singleton<Team>.Get.QueryRole(n.id);
            if (role)
            {
                role.myTr.position = n.pos;
                role.myTr.rotation = n.rot;
            }
        });
        // The virtual camera may not exist yet right after a scene load, so its binding runs in a
        // coroutine.
        Singleton<CoroutineMgr>.Get.StartCoroutine(DelayApply(si));
        Camera.main.backgroundColor = si.camBackGround;
        Camera.main.farClipPlane = si.camFar;
        Singleton<Team>.Get.RefrashVar();
        Singleton<Team>.Get.OnGetCtrl(0.6f);
    }

    //恢复实体
    static void InitIns(RNode rn)
    {
        // Empties the team before recreating one role object per saved entry.
        Singleton<Team>.Get.Clear();

        foreach (RoleInfo ri in rn.m_ri)
        {
            GameObject prefab = ResMgr.QueryPlayerShow(ri.id);
            if (null != prefab)
            {
                Role role = ResMgr.CreateObject<Role>(null, prefab);
                Player pl = role as Player;
                Friend frd = role as Friend;
                if (pl)
                {
                    pl.m_ComboAttr = ri.comboAttr;
                    pl.Init(ri.storyVar, ri.curAttr);
                    pl.m_Skill.SetData(ri.skills, ri.bornList);
                    pl.m_Equip.SetData(ri.equipIDs, ri.equipDevelops);

                    Singleton<Team>.Get.Add(pl);
                }
                else if (frd)
                {
                    frd.Init(ri.storyVar, ri.curAttr);
                    frd.m_Skill.SetData(ri.skills, ri.bornList);
                    frd.m_Equip.SetData(ri.equipIDs, ri.equipDevelops);

                    //这个方法实际上就会添加到<bus>队列中
                    Singleton<Team>.Get.Add(frd, ri.bBattle, ri.bLeave);
                }
            }
        }
    }

    /// <summary>
    /// Waits frame by frame until the virtual camera exists, then binds its Follow and LookAt to
    /// the player. It waits one more frame before restoring the X and Y axis values.
    /// </summary>
    static IEnumerator DelayApply(ScnInfo si)
    {
        while (null == Singleton<CamBinder>.Get.vircam)
            yield return null;

        Singleton<CamBinder>.Get.vircam.Follow = Singleton<Team>.Get.player.myTr;
        Singleton<CamBinder>.Get.vircam.LookAt = Singleton<Team>.Get.player.bpFocal;

        yield return null;
        Singleton<CamBinder>.Get.vircam.m_XAxis.Value = si.camXAxis;
        Singleton<CamBinder>.Get.vircam.m_YAxis.Value = si.camYAxis;
    }

    /// <summary>
    /// BGMData.ID.无 stops the channel; any other id loads that clip, sets looping and plays it.
    /// Both branches store the id in ResMgr.
    /// </summary>
    static void SetEnv(ScnInfo si, VNode vn)
    {
        if (si.bgmID != BGMData.ID.无)
        {
            ResMgr.bgmID = si.bgmID;
            ResMgr.soundMgr.bgm.clip = ResMgr.bgmData.GetClip(si.bgmID);
            ResMgr.soundMgr.bgm.loop = si.bgmLoop;
            ResMgr.soundMgr.bgm.Play();
        }
        else
        {
            ResMgr.soundMgr.bgm.Stop();
            ResMgr.bgmID = si.bgmID;
        }
        if (si.seID != BGMData.ID.无)
        {
            ResMgr.seID = si.seID;
            ResMgr.soundMgr.sound.clip = ResMgr.bgmData.GetClip(si.seID);
            ResMgr.soundMgr.sound.loop = si.seLoop;
            ResMgr.soundMgr.sound.Play();
        }
        else
        {
            ResMgr.soundMgr.sound.Stop();
            ResMgr.seID = si.seID;
        }

        ResMgr.angleLuoPan = si.angleLuoPan;
        ResMgr.camCtrl = si.camCtrl;
        // The backup copy is kept equal to the restored camera-control flag.
        ResMgr.camCtrlBak = ResMgr.camCtrl;

        // The scene name banner appears for 3 seconds, but only when a summary node is available.
        if (null != vn)
            ResMgr.UI_SceneName.Show(vn.m_SceneName, 3f);
    }

    /// <summary>
    /// Overwrites the whole summary table file with the given table.
    /// </summary>
    public static void CoverView(View v)
    {
        IOHelper.SaveData(ViewFileNamePath, v,false);
    }

    public static void Del(int index)
    {
    }
}
