/*
 * Static hub for global game state and resource access. Init sets runtime flags, routes
 * Cinemachine input through JoyHelper, initialises the team and joystick, and loads the SolidData,
 * BGMData, collection DataSet and five CfgMgr tables that the Query methods later forward to, so
 * Init must run before those queries. The sound manager, UI root and scene UI root are found by
 * name or instantiated on first access and kept across scene loads. Overlay panels are cached as
 * single instances under the UI root, while the popup properties and tip methods instantiate a
 * fresh prefab on every call. OnNewGame resets per-run progress without touching the loaded data.
 */
using RPGBase;
using System;
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;

public class ResMgr
{
    #region 系统变量

    /// <summary>
    /// Backing fields for the lazily resolved properties below; each getter tests them with Unity's
    /// bool conversion, so a destroyed object is found or created again on the next access.
    /// </summary>
    private static SoundMgr _soundmgr;
    private static Transform _uiroot;
    private static Camera _uicam;

    private static Transform _scnuiroot;
    private static UnityEngine.Camera _scnuicam;

    #endregion

    #region 静态接口

    //屏幕后效开关
    public static bool isAfterEffects { get; set; }
    public static bool joyCfgDIY { get; set; }
    public static bool joyVibration { get; set; }
    public static bool manulCtrl { get; set; }
    public static bool camCtrl { get; set; }
    public static bool camCtrlBak { get; set; }
    public static bool caijiBar { get; set; }
    public static bool reverseJoy { get; set; }
    //罗盘角度,用于隐藏罗盘
    public static float angleLuoPan { get; set; }
    public static SolidData solidData { get; set; }
    public static BGMData bgmData { get; set; }
    public static BGMData.ID bgmID { get; set; }
    public static BGMData.ID seID { get; set; }
    public static DataSet collectSet { get; set; }
    public static CfgMgr itemMgr { get; set; }
    public static CfgMgr buffMgr { get; set; }
    public static CfgMgr playerMgr { get; set; }
    public static CfgMgr skillMgr { get; set; }
    public static CfgMgr talkMgr { get; set; }
    public static bool npcAI { get; set; }
    public static bool monAI { get; set; }
    public static bool dbgLock { get; set; }
    public static bool launchHasShow { get; set; }
    public static string scnName { get; set; }
    public static bool mainIsOpen { get; set; }
    public static bool captureEnable { get; set; }
    public static bool isInit { get; set; }

    /// <summary>
    /// OnNewGame restores -1 here.
    /// </summary>
    public static int autoLoadIndex = -1;
    public static List<GameObject> jiaohu = new List<GameObject>();    //已解锁的交互过的物件
    public static HashSet<GameObject> triggerTransportObj = new HashSet<GameObject>();    //自动切换场景物件
    public static HashSet<int> gevent = new HashSet<int>();            //游戏事件
    public static HashSet<int> mevent = new HashSet<int>();            //剧情事件
    public static List<int> gcounter = new List<int>();                //计数器
    public static Stack<GameObject> escStack = new Stack<GameObject>();//ESC弹出栈
    /// <summary>
    /// InValid marks that no earlier difficulty is stored; OnNewGame resets it to that value.
    /// </summary>
    public static DC diffBak = DC.InValid; // 替代之前的难度
    public static DC difficulty = DC.Normal;                           //难度等级

    /// <summary>
    /// Starts at Const.ITEM_RANDID_BASE and is not reset by OnNewGame.
    /// </summary>
    public static int randID = Const.ITEM_RANDID_BASE;

    /// <summary>
    /// Each CfgMgr asset is loaded and then its own Init is called before the next one is loaded;
    /// isInit is set only after all five have been initialised.
    /// </summary>
    public static void Init()
    {
        npcAI = true;
        monAI = true;

        mainIsOpen = false;
        captureEnable = false;

        camCtrl = true;
        camCtrlBak = true;

        angleLuoPan = 0;

        dbgLock = true;

        // Reading UIRoot here finds or creates the persistent UI root before it is registered
        // under the global name g_UIRoot.
        BaseFun.SetGlobalGameObject("g_UIRoot", UIRoot.gameObject);

        // Cinemachine reads its input axes through this delegate, so camera input follows
        // JoyHelper's mapping instead of Unity's default Input.GetAxis.
        CinemachineCore.GetInputAxis = JoyHelper.GetAxis;

        Team.Get.Init();
        //需要JoyStickGui  
        JoyHelper.Init();

        solidData = ResLoader.Load<SolidData>(ResPath.Mgr_SolidDataPath);
        bgmData = ResLoader.Load<BGMData>(ResPath.Mgr_BGMDataPath);
        bgmID = BGMData.ID.无;
        seID = BGMData.ID.无;

        //合集
        collectSet = ResLoader.Load<DataSet>(ResPath.Mgr_CollectSetPath);

        //配置表
        itemMgr = ResLoader.Load<CfgMgr>(ResPath.Mgr_ItemPath);
        itemMgr.Init();

        buffMgr = ResLoader.Load<CfgMgr>(ResPath.Mgr_BufferPath);
        buffMgr.Init();

        playerMgr = ResLoader.Load<CfgMgr>(ResPath.Mgr_PlayerPath);
        playerMgr.Init();

        skillMgr = ResLoader.Load<CfgMgr>(ResPath.Mgr_SkillPath);
        skillMgr.Init();

        talkMgr = ResLoader.Load<CfgMgr>(ResPath.Mgr_TalkPath);
        talkMgr.Init();

        isInit = true;
    }
   

    /// <summary>
    /// Reuses a scene object named SoundMgr if one exists, otherwise instantiates the prefab at the
    /// scene root; the object is marked DontDestroyOnLoad and its SoundMgr component cached, so
    /// later reads skip the search until it is destroyed.
    /// </summary>
    public static SoundMgr soundMgr
    {
        get
        {
            if (!_soundmgr)
            {
                GameObject go = GameObject.Find("SoundMgr");
                if (!go) go = CreateObject(null, ResPath.Mgr_SoundMgrPath);

                GameObject.DontDestroyOnLoad(go);
                _soundmgr = go.GetComponent<SoundMgr>();
            }

            return _soundmgr;
        }
    }

    /// <summary>
    /// Clears unlocked interactions, events, counters and the ESC stack, resets the difficulty
    /// backup, sets the new difficulty, stops the BGM and resets the team. Flags set only in Init,
    /// such as npcAI, monAI and dbgLock, keep their current values. Reading soundMgr here creates
    /// the sound manager if none exists yet.
    /// </summary>
    public static void OnNewGame(DC dc = DC.Easy)
    {
        autoLoadIndex = -1;
        jiaohu.Clear();
        diffBak = DC.InValid;
        difficulty = dc;
        camCtrl = true;
        camCtrlBak = true;
        gevent.Clear();
        mevent.Clear();
        gcounter.Clear();
        escStack.Clear();

        soundMgr.bgm.Stop();
        Team.Get.OnNewGame();
    }
    #endregion

    /// <summary>
    /// Same find-or-create pattern as soundMgr: an existing object named UIRoot is adopted,
    /// otherwise the prefab is instantiated, and the root persists across scene loads.
    /// </summary>
    public static Transform UIRoot
    {
        get
        {
            if (!_uiroot)
            {
                GameObject go = GameObject.Find("UIRoot");
                if (!go) go = CreateObject(null, ResPath.UI_Root);

                GameObject.DontDestroyOnLoad(go);
                _uiroot = go.transform;
            }

            return _uiroot;
        }
    }

    /// <summary>
    /// Caches the first active Camera on UIRoot or its children; if none is found it stays null and
    /// the search runs again on the next read.
    /// </summary>
    public static Camera UICam
    {
        get
        {
            if (!_uicam)
            {
                _uicam = UIRoot.GetComponentInChildren<Camera>();
            }
            return _uicam;
        }
    }

    public static Transform SceneUIRoot
    {
        get
        {
            if (!_scnuiroot)
            {
                GameObject go = GameObject.Find("SceneUIRoot");
                if (!go) go = CreateObject(null, ResPath.Scene_UIRoot);

                GameObject.DontDestroyOnLoad(go);
                //隐藏加载时的乱序
                _scnuiroot = go.transform;
                // Runs whether the root was found or created, placing it at (-10, 0, 0) in world
                // space.
                _scnuiroot.position = Vector3.left * 10f;
            }

            return _scnuiroot;
        }
    }

    /// <summary>
    /// Same lazy lookup as UICam, searching under SceneUIRoot instead.
    /// </summary>
    public static Camera SceneUICam
    {
        get
        {
            if (!_scnuicam)
            {
                _scnuicam = SceneUIRoot.GetComponentInChildren<Camera>();
            }
            return _scnuicam;
        }
    }

    #region UI覆盖层

    private static UIF_Map _ui_Map;
    private static UIF_Guide _ui_Guide;
    private static UIF_Combo _ui_Combo;
    private static UIF_MoneyRoll _ui_MoneyRoll;
    private static UIF_QiRoll _ui_QiRoll;
    private static UIF_Curtain _ui_cartain;
    private static UIF_Talk _ui_talklefttop;
    private static UIF_Talk _ui_talkleftbottom;
    private static UIF_Talk _ui_talkrighttop;
    private static UIF_Talk _ui_talkrightbottom;
    private static UIF_QTE _ui_QTE;
    private static UIF_Role _ui_role;
    private static UIF_JoyStick _ui_joy;
    private static UIF_SceneName _ui_scenename;
    private static UIF_InDoorMask _ui_indoormask;
    private static UIF_BossHpBar _ui_bosshpbar;
    private static UIF_InfoPanel _ui_joyinfo;

    /// <summary>
    /// Each overlay getter instantiates its prefab under UIRoot on first use and returns the cached
    /// component afterwards; the four talk panels share the UIF_Talk type but each has its own
    /// field and prefab.
    /// </summary>
    public static UIF_Map UI_Map { get { return InitPanel<UIF_Map>(ResPath.UI_PanelPath_Map, ref _ui_Map); } }
    public static UIF_Guide UI_GUIDE { get { return InitPanel<UIF_Guide>(ResPath.UI_PanelPath_GUIDE, ref _ui_Guide); } }
    public static UIF_Combo UI_Combo { get { return InitPanel<UIF_Combo>(ResPath.UI_PanelPath_Combo, ref _ui_Combo); } }
    public static UIF_MoneyRoll UI_MoneyRoll { get { return InitPanel<UIF_MoneyRoll>(ResPath.UI_PanelPath_MoneyRoll, ref _ui_MoneyRoll); } }
    public static UIF_QiRoll UI_QiRoll { get { return InitPanel<UIF_QiRoll>(ResPath.UI_PanelPath_QiRoll, ref _ui_QiRoll); } }
    public static UIF_Curtain UI_Cartain { get { return InitPanel<UIF_Curtain>(ResPath.UI_PanelPath_Curtain, ref _ui_cartain); } }
    public static UIF_Talk UI_TalkLeftTop { get { return InitPanel<UIF_Talk>(ResPath.UI_PanelPath_TalkLeftTop, ref _ui_talklefttop); } }
    public static UIF_Talk UI_TalkLeftBottom { get { return InitPanel<UIF_Talk>(ResPath.UI_PanelPath_TalkLeftBottom, ref _ui_talkleftbottom); } }
    public static UIF_Talk UI_TalkRightTop { get { return InitPanel<UIF_Talk>(ResPath.UI_PanelPath_TalkRightTop, ref _ui_talkrighttop); } }
    public static UIF_Talk UI_TalkRightBottom { get { return InitPanel<UIF_Talk>(ResPath.UI_PanelPath_TalkRightBottom, ref _ui_talkrightbottom); } }
    public static UIF_QTE UI_QTE { get { return InitPanel<UIF_QTE>(ResPath.UI_PanelPath_QTE, ref _ui_QTE); } }
    public static UIF_Role UI_Role { get { return InitPanel<UIF_Role>(ResPath.UI_PanelPath_Role, ref _ui_role); } }
    public static UIF_JoyStick UI_JoyStick { get { return InitPanel<UIF_JoyStick>(ResPath.UI_PanelPath_Joystick, ref _ui_joy); } }
    public static UIF_SceneName UI_SceneName { get { return InitPanel<UIF_SceneName>(ResPath.UI_PanelPath_SceneName, ref _ui_scenename); } }
    public static UIF_InDoorMask UI_IndoorMask { get { return InitPanel<UIF_InDoorMask>(ResPath.UI_PanelPath_IndoorMaskName, ref _ui_indoormask); } }
    public static UIF_BossHpBar UI_BossHpBar { get { return InitPanel<UIF_BossHpBar>(ResPath.UI_PanelPath_BossHpBar, ref _ui_bosshpbar); } }
    public static UIF_InfoPanel UI_JoyInfo { get { return InitPanel<UIF_InfoPanel>(ResPath.UI_PanelPath_JoyGuidePanel, ref _ui_joyinfo); } }

    #endregion

    #region UIButtonFun

    /// <summary>
    /// Unlike the overlay panels, every read of these properties instantiates a new copy of the
    /// prefab under UIRoot and returns its component, so reading one twice opens two panels.
    /// </summary>
    public static UIF_MainPanel UI_MAIN
    {
        get { return CreateObject(UIRoot, ResPath.UI_PanelPath_Main).GetComponent<UIF_MainPanel>(); }
    }
    public static UIF_Input UI_Input
    {
        get { return CreateObject(UIRoot, ResPath.UI_PanelPath_InputPanel).GetComponent<UIF_Input>(); }
    }

    public static UIF_MainTeamPanel UI_MainTeam
    {
        get { return CreateObject(UIRoot, ResPath.UI_PanelPath_MainTeam).GetComponent<UIF_MainTeamPanel>(); }
    }
    public static UIF_MainBagPanel UI_MainBag
    {
        get { return CreateObject(UIRoot, ResPath.UI_PanelPath_MainBag).GetComponent<UIF_MainBagPanel>(); }
    }
    // 物品买卖时需要关闭物品栏
    public static void CloseBagPanel()
    {
        // Closes only the first active UIF_MainBagPanel found under UIRoot and does nothing when
        // none is open.
        UIF_MainBagPanel go = UIRoot.GetComponentInChildren<UIF_MainBagPanel>();
        if (go) go.Close();
    }
    public static UIF_MainSkillPanel UI_MainSkill
    {
        get { return CreateObject(UIRoot, ResPath.UI_PanelPath_MainSkill).GetComponent<UIF_MainSkillPanel>(); }
    }
    public static UIF_MainEquipPanel UI_MainEquip
    {
        get { return CreateObject(UIRoot, ResPath.UI_PanelPath_MainEquip).GetComponent<UIF_MainEquipPanel>(); }
    }
    public static UIF_MainQuestPanel UI_MainQuest
    {
        get { return CreateObject(UIRoot, ResPath.UI_PanelPath_MainQuest).GetComponent<UIF_MainQuestPanel>(); }
    }
    public static UIF_MainSysPanel UI_MainSys
    {
        get { return CreateObject(UIRoot, ResPath.UI_PanelPath_MainSys).GetComponent<UIF_MainSysPanel>(); }
    }
    public static UIF_DCLevel UI_DCLevel
    {
        get { return CreateObject(UIRoot, ResPath.UI_PanelPath_DCLevel).GetComponent<UIF_DCLevel>(); }
    }
    public static UIF_Trade UI_Trade
    {
        get { return CreateObject(UIRoot, ResPath.UI_PanelPath_Trade).GetComponent<UIF_Trade>(); }
    }
    public static UIF_RollTip UI_RollTip
    {
        get { return CreateObject(UIRoot, ResPath.UI_PanelPath_RollTip).GetComponent<UIF_RollTip>(); }
    }
    public static UIF_AttrRollTip UI_AttrRollTip
    {
        get { return CreateObject(UIRoot, ResPath.UI_PanelPath_AttrRollTip).GetComponent<UIF_AttrRollTip>(); }
    }
    public static UIF_Record UI_Record
    {
        get { return CreateObject(UIRoot, ResPath.UI_PanelPath_Record).GetComponent<UIF_Record>(); }
    }
    public static UIF_ScrollText UI_ScrollText
    {
        get { return CreateObject(UIRoot, ResPath.UI_PanelPath_ScrollText).GetComponent<UIF_ScrollText>(); }
    }
    /// <summary>
    /// Each call instantiates a new poem panel and passes the timing values straight to Show; the
    /// panel is not tracked here.
    /// </summary>
    public static void ScenePoem(string name, string content, float duration)
    {
        UIF_ScenePoem p = CreateObject(UIRoot, ResPath.UI_PanelPath_ScenePoem).GetComponent<UIF_ScenePoem>();
        p.Show(name, content, duration);
    }
    public static void PersonPoem(string name, string content, float delay, float rollOut, float duration)
    {
        UIF_PersonPoem p = CreateObject(UIRoot, ResPath.UI_PanelPath_PersonPoem).GetComponent<UIF_PersonPoem>();
        p.Show(name, content, delay, rollOut, duration);
    }

    /// <summary>
    /// Each call creates a separate tip instance, so overlapping calls show overlapping tips; the
    /// returned UIF_Tip lets the caller keep a reference to this one.
    /// </summary>
    public static UIF_Tip ShowCenterTip(string content, float duration = 2.4f, bool bframe = true, bool bBlackBG = false,
        TextAnchor alignType = TextAnchor.MiddleCenter, float fadeDur = 0.6f)
    {
        UIF_Tip t = CreateObject(UIRoot, ResPath.UI_PanelPath_CenterTip).GetComponent<UIF_Tip>();
        t.ShowText(alignType, content, duration, bframe, bBlackBG, fadeDur);
        return t;
    }
    public static UIF_Tip RollCenterTip(string content, float rollOut, float duration, bool bframe = true, bool bBlackBG = false,
        TextAnchor alignType = TextAnchor.MiddleCenter, bool bClsNullChar = true, float fadeDur = 0.6f)
    {
        UIF_Tip t = CreateObject(UIRoot, ResPath.UI_PanelPath_CenterTip).GetComponent<UIF_Tip>();
        t.RollText(alignType, content, rollOut, duration, bframe, bBlackBG, bClsNullChar, fadeDur);
        return t;
    }

    /// <summary>
    /// onCancel may be omitted and is then passed to Show as null.
    /// </summary>
    public static UIF_MsgBox MsgBox(string content, Action onOK, Action onCancel = null)
    {
        UIF_MsgBox t = CreateObject(UIRoot, ResPath.UI_PanelPath_MsgBox).GetComponent<UIF_MsgBox>();
        t.Show(content, onOK, onCancel);
        return t;
    }

    /// <summary>
    /// Instantiates only when the cache field is null and writes the component back through ref, so
    /// later calls with the same field return the same instance.
    /// </summary>
    public static T InitPanel<T>(string resName, ref T lv)
    {
        if (lv == null)
            lv = CreateObject(UIRoot, resName).GetComponent<T>();

        return lv;
    }

    /// <summary>
    /// Uncached variant: each call creates a new instance under UIRoot.
    /// </summary>
    public static T InitPanel<T>(string resName)
    {
        return CreateObject(UIRoot, resName).GetComponent<T>();
    }

    /// <summary>
    /// Uncached like the overload above, but parents the new instance to SceneUIRoot.
    /// </summary>
    public static T InitScenePanel<T>(string resName)
    {
        return CreateObject(SceneUIRoot, resName).GetComponent<T>();
    }

    /// <summary>
    /// SetParent with worldPositionStays false keeps the prefab's local position, rotation and
    /// scale relative to the new parent, and a null parent leaves it at the scene root.
    /// GetComponentInChildren also checks the root object itself.
    /// </summary>
    public static T CreateObject<T>(Transform parent, GameObject obj)
    {
        GameObject go = GameObject.Instantiate(obj);
        go.transform.SetParent(parent, false);
        return go.GetComponentInChildren<T>();
    }

    public static GameObject CreateObject(Transform parent, GameObject obj)
    {
        GameObject go = GameObject.Instantiate(obj);
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// Loads the prefab through ResLoader and instantiates it, so every call produces a new object.
    /// </summary>
    public static GameObject CreateObject(Transform parent, string resName)
    {
        GameObject temp = GameObject.Instantiate(ResLoader.Load<GameObject>(resName));
        temp.transform.SetParent(parent, false);
        return temp;
    }

    /// <summary>
    /// Returns the first matching component in the new object or its children, not necessarily one
    /// on the root.
    /// </summary>
    public static T CreateObject<T>(Transform parent, string resName)
    {
        return CreateObject(parent, resName).GetComponentInChildren<T>();
    }

    /// <summary>
    /// menu and funs are passed to UIF_MenuBox.Show as parallel arrays.
    /// </summary>
    public static void MenuBox(string[] menu, Action[] funs, bool keySel = false)
    {
        UIF_MenuBox p = CreateObject(UIRoot, ResPath.UI_PanelPath_MenuBox).GetComponent<UIF_MenuBox>();
        p.Show(menu, funs, keySel);
    }
    #endregion

    #region 配置表

    /// <summary>
    /// These lookups forward to the CfgMgr assets loaded in Init; before Init the manager
    /// properties are null and the call throws NullReferenceException.
    /// </summary>
    public static SkillNodeBase QuerySkill(int id)
    {
        return skillMgr.QuerySkill(id);
    }

    public static GameObject QueryPlayerShow(int id)
    {
        return playerMgr.QueryPlayerShow(id);
    }

    public static Buffs.IBuffData QueryBuffer(int id)
    {
        return buffMgr.QueryBuffer(id);
    }

    public static ItemData QueryItem(int id)
    {
        return itemMgr.QueryItem(id);
    }
    #endregion

    // 难度增加
    public static void IncDCLevel()
    {
        // Steps to the next enum value by integer cast, then clamps at Inferno, so a call already
        // at Inferno leaves it unchanged but still shows the tip, with rollOut 0.618 and duration
        // 3.
        difficulty = (DC)((int)difficulty + 1);
        if (difficulty > DC.Inferno)
            difficulty = DC.Inferno;
        RollCenterTip("增加难度: " + difficulty, 0.618f, 3);

    }
    /// <summary>
    /// Mirror of IncDCLevel, clamped at Easy; the tip shows the enum name through string
    /// concatenation.
    /// </summary>
    public static void DecDCLevel()
    {
        difficulty = (DC)((int)difficulty - 1);
        if (difficulty < DC.Easy)
            difficulty = DC.Easy;
        RollCenterTip("降低难度: " + difficulty, 0.618f, 3);
    }
}
