/*
 * Holds the game's shared constants, lookup tables and small helper types: tuning numbers, setting
 * names, resource file paths, and event, variable, layer and tag names. Several label classes turn
 * an enum into display text by using the enum's integer value as an array index, so each enum's
 * order must match its array. AttrModifier prints a stat bonus and applies it to a Role as factor
 * times param, so applying it with 1 and later with -1 cancels most of its effect. DamageParam
 * carries one hit's context and scales raw damage. BPNode spawns an effect prefab on an actor's
 * bind point, and ExtMethed adds extension helpers for strings, vectors, lists, colors and
 * buttons.
 */
using System.Collections.Generic;
using UnityEngine;

public class Const  {
    //障碍推动方块的速度
    public const float PUSHBOX_MOVE_SPEED = 2f;
    public const float QUEST_TOTAL_COUNT = 100f;
    
    /// <summary>
    /// 256 x 144 keeps the 16:9 shape of the 1280 x 720 design resolution below, at one fifth of
    /// its size.
    /// </summary>
    public const int CAPTURE_WIDTH = 256;
    public const int CAPTURE_HEIGHT = 144;

    /// <summary>
    /// Static readonly, so the path is built once, from persistentDataPath plus "/Capture", when
    /// Const's static fields are first initialized.
    /// </summary>
    public static readonly string CapturePath = Application.persistentDataPath+"/Capture";
    //设计跑动摩擦力产生的加速度,简化跑动模型
    public const float FRICTION_ACC = 9.8f;
    
    /// <summary>
    /// White with alpha 0, while BlackHya is Color.clear, which is (0,0,0,0); the two differ only
    /// in their RGB values.
    /// </summary>
    public static readonly Color WhiteHya = new Color(1f,1f,1f,0f);
    public static readonly Color BlackHya = Color.clear;
    
    //五行相生相克加成系数
    public static readonly float[,] YYWX_FACTOR = new float[7,7]{
        { 1,   0.5f , 0.5f , 0.5f , 0.5f, 0.5f, 0.5f},
        { 2,1,2,1,0.5f, 1, 2},
        { 2,0.5f,1,1,1, 2, 2},
        { 2,1,1,1,2, 0.5f, 2},
        { 2,2,1,0.5f,1 ,1 ,2},
        { 2,1,0.5f,2,1, 1, 2},
        { 2,2,2,2,2,2,1},
    };
    //降妖伏魔的系统参数
    public static readonly float[] DC_Rate = new float[4] { 0.5f,1,2,5};
    /// <summary>
    /// DC_Rate, DC_MonHpFactor and DC_BossHpFactor each hold four entries, so an index into any of
    /// them must stay in 0..3. Each array grows with the index, e.g. index 3 gives 5 for the rate,
    /// 3 for monster HP and 2 for boss HP.
    /// </summary>
    public static readonly float[] DC_MonHpFactor = new float[4] { 1,1.5f,2,3 };
    public static readonly float[] DC_BossHpFactor = new float[4] { 1,1.2f,1.5f,2 };

    public const float PURSUSE_SPEED = 10f;
    //远距离攻击，进入远距离状态
    public const float FAR_ATTACK_DIS = 12f;
    //为了应对导航搜路径的lag,防止npc卡顿
    public const float JIAOHU_ENEMY_DETECT = 3;

    //打开调试功能快捷键
    public static readonly string dbgKey = "GGJDBG";
    
    /// <summary>
    /// These setting names are used exactly as spelled, including "Volue", so code that reads or
    /// writes a setting should use these constants rather than retyped text.
    /// </summary>
    public const string QualityLevel = "DisplayPlan";
    public const string DisplayRes = "DisplayResolution";
    public const string DisplayFullScr = "DisplayFullScr";
    public const string DisplayVSync = "DisplayVSync";
    public const string DisplayAA = "DisplayAA";
    public const string DisplayShadow= "DisplayShadow";
    public const string DisplayLOD = "DisplayLOD";
    public const string DisplayAE = "DisplayAE";
    public const string MasterVolue = "MasterVolue";
    public const string BMGVolue = "BMGVolue";
    public const string SEVolue = "SEVolue";
    public const string TalkVolue = "TalkVolue";
    
    /// <summary>
    /// A volume default of 0.8 on a 0..1 scale.
    /// </summary>
    public const float SOUND_DEFAULT_VALUE = 0.8f;

    //镜头跟随玩家的边界
    public const float APC_FOLLOW_BOUNDARY = 3f;
    public const float APC_DRAG_BOUNDARY = 16f;

    /// <summary>
    /// The int constants that follow each key (JOYVIBRATION_ENABLE, CAM_MODE_3D, JOYPLAN_DEFUALT,
    /// JOYPLAN_DIY) name the values compared against the setting stored under that key.
    /// </summary>
    public const string JoyVibration = "JoyVibration";
    public const int JOYVIBRATION_ENABLE = 1;
    
    public const string CamMode = "CamMode";
    public const int CAM_MODE_3D = 0;
    
    public const string JoyPlan = "JoyPlan";
    public const int JOYPLAN_DEFUALT = 0;
    public const int JOYPLAN_DIY = 1;

    //对话的文本显示速度
    public const float TALKWORD_PER_SECOND = 10f;
    //物品随机ＩＤ增加的基数
    public const int ITEM_RANDID_BASE = 20000000;
    /// <summary>
    /// ID value 0 is reserved as the invalid ID.
    /// </summary>
    public const int ID_INVALID = 0;
   
    /// <summary>
    /// The Nav flags are distinct powers of two, so they combine with bitwise OR: Walkable | Jump =
    /// 1 | 4 = 5, and (mask &amp; Nav_Bridge) != 0 tests one flag. Jump, Bridge and StoryBarrier
    /// equal 1 &lt;&lt; LayerDef.Nav_Jump (2), Nav_Bridge (3) and Nav_StoryBarrier (4).
    /// </summary>
    public const int Nav_Walkable = 1;
    public const int Nav_NoWalkalbe = 2;
    public const int Nav_Jump = 4;
    public const int Nav_Bridge = 8;
    public const int Nav_StoryBarrier = 16;
    
    //设计的屏幕分辨率
    public const float DESIGN_SCR_WID = 1280f;
    public const float DESIGN_SCR_HGT = 720f;
    
    public const float WG = 1f;
    public const float BK = 0.5f;
    public const float KZ = 2f;
    public const float XS = 1f;
    public const float BS = 1f;
    
    public const int ACTORID_LISHUO = 1;
    public const int ACTORID_XIAOHUI = 2;
    public const int ACTORID_LINGWUSI = 3;
    public const int ACTORID_LINGER = 4;

    public const int MONSTERID_START = 100000;
}

//交易类型
public class TradeTip
{
    public TradeTip() { }
    public static string tip(TradeType atype)
    {
        // TradeType is cast to int and used as the index, so TradeType's members must stay in the
        // same order as the six strings; a value outside 0..5 throws IndexOutOfRangeException.
        return Tip[(int)atype];
    }
    private static readonly string[] Tip = new string[] { "卖出", "武器", "防具", "杂货","药品","食物"};
}

[System.Serializable]
public class AttrModifier
{
    /// <summary>
    /// aType picks the attribute that param changes; for types whose tailTip entry is "%", param is
    /// shown and applied as a percentage.
    /// </summary>
    public Type aType;
    public int param;

    /// <summary>
    /// Tip and tailTip each hold 18 entries, one per Type member before Count and in the same
    /// order. A new Type member needs an entry in both arrays, and Type.Count itself (18) indexes
    /// past the end.
    /// </summary>
    private static readonly string[] Tip = new string[]
    {
        "生命", "体力",  "攻击五行",  "武术", "防御",  "吉运", "灵力", "会心",  "会效", "剑意上限", 
        "厥阴攻击","体力回复","灵力回复" ,"剑意流失","生命回复速度","背袭" , "连击感悟","金钱掉落"
    };
    private static readonly string[] tailTip = new string[]
    {
        "", "",  "",  "", "",  "", "", "%",  "%", "",
        "","%",  "%" ,"%","%","%" , ""      ,"%"
    };

    public enum Type
    {
        生命,体力,攻击五行,武术,防御,吉运,灵力,会心,会效,剑意上限,
        厥阴攻击, 体力回复,灵力回复, 剑意流失,生命回复速度,背袭,连击感悟,金钱掉落,
        Count
    };
    /// <summary>
    /// Scales param by factor, floors it and prints it with a sign: param 15 and factor 1.5 give
    /// 22.5, floored to 22, shown as "+22"; param -3 shows "-3"; a product that floors to 0 shows
    /// "0". The result ends with a space so several tips can be joined.
    /// </summary>
    public string tip(float factor = 1 )
    {
        // 连击感悟 is shown as a level name instead of a number, and is shown even when param is 0.
        if (aType == Type.连击感悟)
            return LianJi(factor);
        // Any other type with param 0 produces an empty string, so it adds nothing when tips are
        // joined.
        if( param != 0 )
            return string.Format("{0}{1}{2} ",Tip[(int)aType], Mathf.FloorToInt(param* factor).ToString("+#;-#;0") ,tailTip[(int)aType]);

        return string.Empty;
    }

    private string LianJi(float factor)
    {
        // The thresholds are checked in rising order: param 30 with factor 1 gives 30, which is
        // not below 20 but is below 40, so "二重"; 80 or more gives "大成".
        float value =  factor * param;
        if (value < 20)
            return Tip[(int)aType] + " 一重";
        if (value < 40)
            return Tip[(int)aType] + " 二重";
        if (value < 80)
            return Tip[(int)aType] + " 三重";
        return Tip[(int)aType] + " 大成";
    }

    /// <summary>
    /// Adds factor * param, computed as an int, to one attribute. Calling with factor 1 and later
    /// with -1 cancels every additive case, but 背袭 is assigned rather than added. 攻击五行 changes
    /// nothing, and the three 剑意 cases only act when r is a Player.
    /// </summary>
    public void ModifyAttr( Role r ,int factor )
    {
        switch (aType)
        {
            case Type.生命:
                // Current and maximum HP move by the same amount, so the gap between them stays
                // unchanged.
                r.m_CurAttr.curHp += factor * param;
                r.m_CurAttr.maxHp += factor * param;
                break;
            case Type.体力:
                r.m_CurAttr.curVitality += factor * param;
                r.m_CurAttr.maxVitality += factor * param;
                break;
            case Type.攻击五行:
                break;
            case Type.武术:
                r.m_CurAttr.curStr += factor * param;
                break;
            case Type.防御:
                r.m_CurAttr.curDef += factor * param;
                break;
            case Type.吉运:
                r.m_CurAttr.curLucky += factor * param;
                break;
            case Type.灵力:
                // Only the maximum changes here; current spirituality is left as it is.
                r.m_CurAttr.maxSpirituality += factor * param;
                break;
            case Type.会心:
                r.m_CurAttr.rateCritical += factor * param;
                break;
            case Type.会效:
                r.m_CurAttr.factorCritical += factor * param;
                break;
            case Type.剑意上限:
                if( r is Player )
                    (r as Player).m_JYTalent.SPMax += factor * param;
                break;
            case Type.厥阴攻击:
                if (r is Player)
                    (r as Player).m_JYTalent.m_Str += factor * param;
                break;
            case Type.体力回复:
                r.m_CurAttr.resumVitality +=  factor * param;
                break;
            case Type.灵力回复:
                r.m_CurAttr.resumSpirituality += factor * param;
                break;
            case Type.剑意流失:
                if (r is Player)
                    (r as Player).m_JYTalent.m_SPBrainFactor += factor * param /100f;
                break;
            case Type.生命回复速度:
                r.m_CurAttr.resumHp += factor * param ;
                break;
            case Type.背袭:
                // Assigned, not accumulated: factor 1 with a positive param sets true, and factor
                // -1 sets false even if another source still grants it.
                r.m_CurAttr.canBackHit = factor * param> 0;
                break;
            case Type.连击感悟:
                r.m_CurAttr.combolLevel += factor * param;
                break;
            case Type.金钱掉落:
                // Changes a team-wide money multiplier through Team.Get rather than anything on r;
                // param 10 with factor 1 adds 0.1.
                Team.Get.m_MoneyGetFactor += factor * param / 100f;
                break;
            default:
                break;
        }
    }
}

//任务类型
public class QuestTypeTip
{
    public QuestTypeTip(){}
    public static string tip(QuestType atype)
    {
        // Unlisted quest types return "未定义" instead of throwing, unlike the array-based tip
        // classes.
        switch (atype)
        {
            case QuestType.主线:
                return "【主线】";
            case QuestType.支线:
                return "【支线】";
            default:
                return "未定义";
        }
    }
}


public class SpeStateTip
{
    public SpeStateTip(){}
    public static string tip(SpeState state)
    {
        // The state's int value indexes a three-entry array, so SpeState must keep this order, and
        // values above 2 throw.
        return Tip[(int)state];
    }

    private static readonly string[] Tip = new string[] { "碎冰", "漂浮", "背击" };

}
//特殊状态名称显示
public class DBuffStateTip
{
    public DBuffStateTip(){}
    public static string tip(DBuffState state)
    {
        // Indexes 21 names in DBuffState order; the enum and this array must stay aligned.
        return Tip[(int)state];
    }
    private static readonly string[] Tip = new string[] { "冰冻", "定身", "封印", "疯魔", "眩晕", "混乱", "奇毒", "震慑","破甲","即死","胆寒",
    "昏睡","流血","麻痹","燃烧","赤毒","瘴毒","尸毒","腐毒","减速","附身"};

}

public class ResPath
{
    public ResPath()
    {
       
    }

    //这个东西要放在Resource目录下，这样才能在运行前查阅到
    public static readonly string UI_Root = Application.dataPath + "/Resources/Panels/UIRoot.prefab"  ;
    /// <summary>
    /// Each path is an absolute file path built from Application.dataPath and includes the .prefab
    /// or .asset extension, so it is not a Resources.Load key. All are static readonly and built
    /// once when ResPath's static fields are first initialized.
    /// </summary>
    public static readonly string UI_FacePlane = Application.dataPath + "/Resources/Panels/FacePlane.prefab";
    public static readonly string Scene_UIRoot = Application.dataPath + "/Resources/Panels/SceneUIRoot.prefab";
    public static readonly string Mgr_SoundMgrPath = Application.dataPath + "/Resources/Other/SoundMgr.prefab";

    public static readonly string Mgr_SolidDataPath = Application.dataPath + "/Resources/Other/SolidData.asset";
    public static readonly string Mgr_BGMDataPath = Application.dataPath + "/Resources/Other/BGMData.asset";
    public static readonly string Mgr_CollectSetPath = Application.dataPath + "/Resources/Other/CollectSet.asset";

    public static readonly string Mgr_ItemPath = Application.dataPath + "/Resources/Other/ItemMgr.asset";
    public static readonly string Mgr_PlayerPath = Application.dataPath + "/Resources/Other/PlayerMgr.asset";
    public static readonly string Mgr_SkillPath = Application.dataPath + "/Resources/Other/SkillMgr.asset";
    public static readonly string Mgr_BufferPath = Application.dataPath + "/Resources/Other/BufferMgr.asset";
    public static readonly string Mgr_TalkPath = Application.dataPath + "/Resources/Other/TalkMgr_Chinese.asset";

    public static readonly string UI_PanelPath_Login = Application.dataPath + "/Resources/Panels/LoginPanel.prefab";
    public static readonly string UI_PanelPath_DCLevel = Application.dataPath + "/Resources/Panels/DCLevelPanel.prefab";
    public static readonly string UI_PanelPath_RollTip = Application.dataPath + "/Resources/Panels/RollTip.prefab";


    public static readonly string UI_PanelPath_AttrRollTip = Application.dataPath + "/Resources/Panels/AttrRollTip.prefab";

    public static readonly string UI_PanelPath_TalkLeftTop = Application.dataPath + "/Resources/Panels/TalkLeftTop.prefab";
    public static readonly string UI_PanelPath_TalkLeftBottom = Application.dataPath + "/Resources/Panels/TalkLeftBottom.prefab";
    public static readonly string UI_PanelPath_TalkRightTop = Application.dataPath + "/Resources/Panels/TalkRightTop.prefab";
    public static readonly string UI_PanelPath_TalkRightBottom = Application.dataPath + "/Resources/Panels/TalkRightBottom.prefab";
    public static readonly string UI_PanelPath_TalkMenuLeft = Application.dataPath + "/Resources/Panels/TalkMenuLeft.prefab";
    public static readonly string UI_PanelPath_TalkMenuRight = Application.dataPath + "/Resources/Panels/TalkMenuRight.prefab";

    public static readonly string UI_PanelPath_Main = Application.dataPath + "/Resources/Panels/MainPanel.prefab";
    public static readonly string UI_PanelPath_MainTeam = Application.dataPath + "/Resources/Panels/MainTeamPanel.prefab";
    public static readonly string UI_PanelPath_MainEquip = Application.dataPath + "/Resources/Panels/MainEquipPanel.prefab";
    public static readonly string UI_PanelPath_MainSkill = Application.dataPath + "/Resources/Panels/MainSkillPanel.prefab";
    public static readonly string UI_PanelPath_MainBag = Application.dataPath + "/Resources/Panels/MainBagPanel.prefab";
    public static readonly string UI_PanelPath_MainQuest = Application.dataPath + "/Resources/Panels/MainQuestPanel.prefab";
    public static readonly string UI_PanelPath_MainSys = Application.dataPath + "/Resources/Panels/MainSystemPanel.prefab";

    public static readonly string UI_PanelPath_CaiJi = Application.dataPath + "/Resources/Panels/CaiJiPanel.prefab";
    public static readonly string UI_PanelPath_Trade = Application.dataPath + "/Resources/Panels/TradePanel.prefab";
    public static readonly string UI_PanelPath_Bubble = Application.dataPath + "/Resources/Panels/BubblePanel.prefab";

    public static readonly string UI_PanelPath_BossHpBar = Application.dataPath + "/Resources/Panels/BossHpBar.prefab";
    public static readonly string UI_PanelPath_CenterTip = Application.dataPath + "/Resources/Panels/CenterTipPanel.prefab";
    public static readonly string UI_PanelPath_Record = Application.dataPath + "/Resources/Panels/RecordPanel.prefab";

    public static readonly string UI_PanelPath_Die = Application.dataPath + "/Resources/Panels/DiePanel.prefab";

    public static readonly string UI_PanelPath_Role = Application.dataPath + "/Resources/Panels/RolePanel.prefab";
    public static readonly string UI_PanelPath_SceneName = Application.dataPath + "/Resources/Panels/SceneName.prefab";
    public static readonly string UI_PanelPath_Curtain = Application.dataPath + "/Resources/Panels/CurtainPanel.prefab";

    public static readonly string UI_PanelPath_MoneyRoll = Application.dataPath + "/Resources/Panels/MoneyRoll.prefab";
    public static readonly string UI_PanelPath_QiRoll = Application.dataPath + "/Resources/Panels/QiRoll.prefab";
    public static readonly string UI_PanelPath_Combo = Application.dataPath + "/Resources/Panels/ComboPanel.prefab";

    public static readonly string UI_PanelPath_ScrollText = Application.dataPath + "/Resources/Panels/ScrollTextPanel.prefab";
    public static readonly string UI_PanelPath_GUIDE = Application.dataPath + "/Resources/Panels/GuidePanel.prefab";
    public static readonly string UI_PanelPath_Map = Application.dataPath + "/Resources/Panels/MapPanel.prefab";
    public static readonly string UI_PanelPath_JoyGuidePanel = Application.dataPath + "/Resources/Panels/JoyGuidePanel.prefab";

    public static readonly string UI_PanelPath_QTE = Application.dataPath + "/Resources/Panels/QTEPanel.prefab";
    public static readonly string UI_PanelPath_Joystick = Application.dataPath + "/Resources/Panels/JoyPanel.prefab";

    public static readonly string UI_PanelPath_ScenePoem = Application.dataPath + "/Resources/Panels/ScenePoem.prefab";
    public static readonly string UI_PanelPath_IndoorMaskName = Application.dataPath + "/Resources/Panels/InDoorMask.prefab";
    public static readonly string UI_PanelPath_PersonPoem = Application.dataPath + "/Resources/Panels/PersonPoem.prefab";

    public static readonly string UI_PanelPath_XXPopo = Application.dataPath + "/Resources/Panels/XXPopoPanel.prefab";

    public static readonly string UI_PanelPath_MenuBox = Application.dataPath + "/Resources/Panels/MenuBox.prefab";
    public static readonly string UI_PanelPath_MsgBox = Application.dataPath + "/Resources/Panels/MsgBox.prefab";
    
    public static readonly string UI_PanelPath_YaoCai = Application.dataPath + "/Resources/Panels/YaoCaiPanel.prefab";
    public static readonly string UI_PanelPath_YaoGuan = Application.dataPath + "/Resources/Panels/YaoGuanPanel.prefab";
    
    public static readonly string UI_PanelPath_InputPanel = Application.dataPath + "/Resources/Panels/InputPanel.prefab";

}

public class RPG
{
    public const string Action = "1RPG_Action";
    public const string AI = "2RPG_AI";
    public const string New = "0RPG_New";
    public const string Debug = "3RPG_Debug";
    public const string Achievement = "4RPG_Achievement";

    public const string Items = "5物品";
    public const string Skills = "6技能";


}

public class PlayerEvent
{
    //与物品交互
    public const string JiaoHu   = "PLAYER_JIAOHU";
    public const string OnHit    = "PLAYER_ONHIT";
    public const string PartDestoy = "PLAYER_PARTDESTROY";

    public const string OnDead = "PLAYER_ONDEAD";
    public const string SetTarget = "PLAYER_SETTARGET";
    public const string UseItem = "PLAYER_USEITEM";
    public const string PutOn = "PLAYER_PUTON";
    public const string TakeOff = "PLAYER_TAKEOFF";

    public const string SkillOnBreak = "PLAYER_SKILL_ONBREAK";
    public const string SkipStory = "PLAYER_SKIP";
    public const string XieZhan = "PLAYER_XIEZHAN";
    public const string DeathSync = "PLAYER_DEATHSYNC";
}
public class ItemEvent
{
    public const string DartHitSomeOne = "Item_DartHitSomeOne";
    public const string DartTimeOut = "Item_DartTimeOut";
}
public class FsmLocVar
{
    /// <summary>
    /// AI_Target and SK_Target have the same value "v_target", so both name the same variable.
    /// </summary>
    public const string AI_Target = "v_target";
    public const string AI_TalkDis = "v_TalkDis";
    public const string AI_WalkSpeed = "v_WalkSpeed";
    public const string AI_RunSpeed = "v_RunSpeed";
    public const string AI_SprintSpeed = "v_SprintSpeed";
    public const string AI_PatrolRadius = "v_PatrolRadius";
    public const string AI_AlertRadius = "v_AlertRadius";
    public const string AI_ElusionRadius = "v_ElusionRadius";
    public const string AI_AttakDis = "v_AttakDis";
    

    public const string AI_Skill1Dis = "v_Skill1Dis";
    public const string AI_Skill2Dis = "v_Skill2Dis";
    public const string AI_Skill3Dis = "v_Skill3Dis";
    public const string AI_Skill4Dis = "v_Skill4Dis";
    public const string AI_Skill5Dis = "v_Skill5Dis";

    public const string AI_LostDis = "v_LostDis";

    public const string AI_AngryPG = "v_angryPG";
    public const string AI_AngryHurt = "v_angryHurt";
    public const string AI_AngryBase = "v_angryBase";

    public const string AI_TalkFace = "v_TalkFace";
    public const string AI_TalkWord = "v_TalkWord";
    public const string AI_TalkRotate = "v_TalkRotate";

    public const string AI_SharedHurt = "v_SharedHurt";
    
    public const string AI_Num = "v_num";

    public const string SK_Caster= "v_caster";
    public const string SK_CasterSkill = "v_casterskill";
    public const string SK_Target = "v_target";
    public const string SK_Distance = "v_distance";

    public const string HT_Wounded = "v_wounded";
    public const string HT_Killer = "v_killer";

    public const string ITEM_User = "v_User";
    public const string ITEM_Self = "v_Item";

}
public class FsmGlbVar
{
   // 主角
   public const string G_CurPlayer = "g_CurPlayer";
   // 主摄像机
   public const string G_MainCamera = "g_MainCam";

}
public class LayerDef
{
    public const string DEFAULT = "Default";
    public const string TRANS_FX = "TransparentFX";
    public const string ACTOR = "Actor";
    public const string NO_CROWED = "NoCrowed";
    public const string CAMFADE_KEEP = "CamFadeKeep";
    public const string TERRAIN = "Terrain";
    public const string SPIRIT = "Spirit";
    /// <summary>
    /// NameToLayer gives a layer index (0..31), or -1 if the name is not defined in the project;
    /// the i-prefixed fields suit gameObject.layer.
    /// </summary>
    public static readonly int iDEFAULT = LayerMask.NameToLayer(DEFAULT);
    public static readonly int iTransFX = LayerMask.NameToLayer(TRANS_FX);
    public static readonly int iACTOR = LayerMask.NameToLayer(ACTOR);
    public static readonly int iNO_CROWED = LayerMask.NameToLayer(NO_CROWED);
    public static readonly int iCAMFADEKEEP =LayerMask.NameToLayer( CAMFADE_KEEP );
    public static readonly int iSPIRIT =LayerMask.NameToLayer( SPIRIT );

    /// <summary>
    /// GetMask gives a bitmask with that layer's bit set, e.g. layer 8 becomes 256; the m-prefixed
    /// fields suit raycast and culling masks, not gameObject.layer.
    /// </summary>
    public static readonly int mTerrain = LayerMask.GetMask(TERRAIN);
    public static readonly int mTransFX = LayerMask.GetMask(TRANS_FX);
    public static readonly int mCamFadeKeep = LayerMask.GetMask(CAMFADE_KEEP);
    public static readonly int mSpirit = LayerMask.GetMask(SPIRIT);


    /// <summary>
    /// These are bit positions, not masks: 1 &lt;&lt; 2 = 4 = Const.Nav_Jump, 1 &lt;&lt; 3 = 8 =
    /// Const.Nav_Bridge, 1 &lt;&lt; 4 = 16 = Const.Nav_StoryBarrier.
    /// </summary>
    public static readonly int Nav_Jump = 2;
    public static readonly int Nav_Bridge = 3;
    public static readonly int Nav_StoryBarrier = 4;


    /// <summary>
    /// Static but neither const nor readonly, so any code can change it at runtime.
    /// </summary>
    public static int CamDepth_Fade_Keep = 10;
}
public class FSMName
{
    public const string PlayerAI = "PlayerAI";
    public const string FriendAI = "FriendAI";
    public const string NpcAI = "NpcAI";

    public const string NpcPatrol = "Patrol";
    public const string MonsterAI = "MonsterAI";
}

public class FunKey
{
    public const string CamHitAlpha = "CamHitAlpha";
}
public class TagDef
{
    public TagDef() {}
    //Select Tag
    public static string Monster = "Monster";
    /// <summary>
    /// Like Monster above, these tag names are mutable statics, so an assignment anywhere changes
    /// the tag every later reader compares against.
    /// </summary>
    public static string Player = "Player";
    public static string NPC = "NPC";
    public static string Nav = "Nav";
    public static string NavHide = "NavHide";
    public static string OffMeshLink = "OffMeshLink";
    
    public static string MapItem = "MapItem";
    public static string Ghost = "Ghost";
    public static string GuanZi = "GuanZi";
}

//场景名称抽取成枚举体
public class SceneName
{
    public const string Login = "Login";
    /// <summary>
    /// The new game starts in the scene named "demo".
    /// </summary>
    public const string NewGame = "demo";
}
//动作名称
public class AniState
{
    public const string IDLE = "idle";
    public const string HIT = "hit";
    public const string HITFLY = "hitfly";
    public const string DIE = "die";
    public const string RUN = "run";
    public const string Born = "born";
    public const string WEAK = "weak";

    public const string UI_ACTIVE = "Active";
    public const string UI_ACTIVING= "Activing";
    public const string UI_INACTIVE = "InActive";
    public const string UI_INACTIVING = "InActiving";
}

[System.Serializable]
public class FtAttr
{
    public int m_Level;
    public int m_HP;
    public int m_Str;
    public int m_Def;
    public int m_Qi;
    public int m_Exp;
    
    /// <summary>
    /// Builds a new FtAttr and sums five fields. m_Level is not set, so the result's m_Level is
    /// always 0; a null operand throws NullReferenceException.
    /// </summary>
    public static FtAttr operator + (FtAttr a, FtAttr b)
    {
        return new FtAttr()
        {
            m_HP = a.m_HP + b.m_HP,
            m_Str = a.m_Str + b.m_Str,
            m_Def = a.m_Def + b.m_Def,
            m_Qi = a.m_Qi + b.m_Qi,
            m_Exp = a.m_Exp + b.m_Exp,
        };
    }

    /// <summary>
    /// Subtracts field by field, a minus b: an m_HP of 120 minus 100 gives 20. As with +, the
    /// result's m_Level stays 0.
    /// </summary>
    public static FtAttr operator - (FtAttr a, FtAttr b)
    {
        return new FtAttr()
        {
            m_HP = a.m_HP - b.m_HP,
            m_Str = a.m_Str - b.m_Str,
            m_Def = a.m_Def - b.m_Def,
            m_Qi = a.m_Qi - b.m_Qi,
            m_Exp = a.m_Exp - b.m_Exp,
        };
    }
}

public class CfgNode
{
    public int id;
    public string name;
    public string modelPath;
}

public class DamageParam
{
    public GameObject killer;
    public SkillNode skill;
    public Actor killerActor;
    public GameObject hurtPart;    //受伤部件
    public float fFactor;

    public bool bCritical;
    public bool bBackHit;

   /// <summary>
   /// killer must not be null because GetComponent is called on it; killerActor ends up null when
   /// killer has no Actor component.
   /// </summary>
   public DamageParam ( GameObject killer, SkillNode skill, bool bCritical ,
       bool bBackHit, GameObject hurtPart, float fFactor )
   {
       this.killer = killer;
       this.skill = skill;
       this.bCritical = bCritical;
       this.bBackHit= bBackHit;

       this.hurtPart = hurtPart;
       this.fFactor = fFactor;
       this.killerActor = killer.GetComponent<Actor> ();
   }

   //高层伤害修正：暴击与背击
    public int FixedDamage( int hp)
    {
        // The back hit is doubled before the critical hit is applied, so 100 becomes 200 and the
        // critical scaling then starts from 200. The critical step is skipped when the killer has
        // no Actor; fFactor plays no part here.
        if (this.bBackHit)
            hp *= 2;
        if (this.bCritical && killerActor)
            hp = (int)killerActor.FixedDamageByCritical(hp);

        return hp;
    }
}

public class TrapDamageParam
{
    public DDType dDType;
    public FFType flyFontType;
    public AState hitState;
    public Vector3 hitBack;
    public int damage;
    public TrapDamageParam( DDType dDType, AState s, Vector3 v, int damage, FFType ft)
    {
        // Stores the arguments unchanged; no value is checked or derived.
        this.dDType = dDType;
        this.hitState = s;
        this.damage = damage;
        this.hitBack = v;
        this.flyFontType = ft;
    }
}


[System.Serializable]
public class BPNode
{
    /// <summary>
    /// The bind point looked up on the actor when Bind runs.
    /// </summary>
    public BindPoint bindPt;        //特效挂接点
    public GameObject effPrefab;

    public bool detachAtEnd;        //执行后立刻脱离特效挂接点
    public bool hideMonster;        //隐藏挂载体元素

    /// <summary>
    /// Returns null when no prefab is set. Otherwise it spawns the prefab at the bind point, may
    /// schedule its destruction, may add position following or detach it, and may hide the actor,
    /// then returns the spawned object.
    /// </summary>
    public GameObject Bind(IActor a, float dur = 1.2f)
    {
        if (effPrefab)
        {
            Transform hookPoint = BaseFun.GetBP(a.myTr, this.bindPt, true);
            // When no bind point is found, the effect spawns at the world origin with no rotation
            // and no parent.
            Vector3 pos = hookPoint ? hookPoint.position : Vector3.zero;
            Quaternion rot = hookPoint ? hookPoint.rotation : Quaternion.identity;

            GameObject eobj = GameObject.Instantiate(effPrefab, pos,
                rot, hookPoint);

            // A dur of 0 or less schedules no destruction, so the effect stays until something
            // else removes it; the default lasts 1.2 seconds.
            if(dur > 0)
                GameObject.Destroy(eobj, dur);

            //位置要跟随挂接点
            if(bindPt == BindPoint.BP_Pos)
                eobj.AddComponent< ActionSP.SP_BindPos>();

            // SetParent(null) keeps the world position by default, so the effect stays where it
            // spawned but no longer moves with the bind point. Destruction scheduled above still
            // happens.
            if(detachAtEnd)
                eobj.transform.SetParent(null);

            if (hideMonster)
            {
                Actor act = a as Actor;
                // bpHurt's children are detached before the actor is deactivated, so they are not
                // hidden along with it.
                if (act && act.bpHurt)
                    act.bpHurt.DetachChildren();

                a.myTr.gameObject.SetActive(false);
            }

            return eobj;
        }

        return null;
    }
}

//委托，参数是角色对象
public class BaseType 
{
    public BaseType() { }
    /// <summary>
    /// Callback type that takes one GameObject.
    /// </summary>
    public delegate void VoidDelegate(GameObject go);
}


public class SendParam
{
    public object param;
    /// <summary>
    /// Wraps a single value of any type; readers must cast param back to its real type.
    /// </summary>
    public SendParam( object p) { this.param = p; }
}

public static class ExtMethed
{
    //判断字符串是否为Int
    public static bool IsInt(this string str)
    {
        // Accepts an optional sign and then one or more digits only: "+12" and "-7" match, while
        // "1.0" and "" do not. The value is not range-checked, so a 30-digit string matches, and a
        // null string throws ArgumentNullException.
        return System.Text.RegularExpressions.Regex.IsMatch(str, @"^[+-]?\d+$");
    }

    //Vct3向Ground包围盒投影
    public static Vector2 ToGround(this Vector3 v)
    {
        // Drops the height: (3, 5, 7) becomes (3, 7).
        return new Vector2(v.x, v.z);
    }

    /// <summary>
    /// Entry i is the full-width form of digit i, so a digit 0..9 is a direct index.
    /// </summary>
    static  List<string> lsFullShapedNum = new List<string>()
    {
        "０", "１", "２", "３", "４", "５", "６", "７", "８","９"
    };

    //数字转成全角数字
    public static string ToFullShapedString(this int num)
    {
        // Digits are appended lowest first and the characters are then reversed: 305 gives "５",
        // "０", "３", which reverses to "３０５". A negative number skips the loop and indexes the list
        // with a negative value, which throws.
        string str = string.Empty;
        while (num>=10)
        {
            str += lsFullShapedNum[num % 10];
            num /= 10;
        }
        str += lsFullShapedNum[num];
        char[] cc = str.ToCharArray();
        System.Array.Reverse(cc);

        return new string(cc) ;
    }

    //乱序函数
    public static List<T> RandOrder<T>(this List<T> myList)
    {
        // Shuffles in place and returns the same list. Unity's int Random.Range excludes its
        // maximum, so n falls in 0..Count-1; an empty list is returned unchanged.
        int n = 0;
        for (int i = 0; i < myList.Count; i++)
        {
            n = Random.Range(0,myList.Count);
            if (n != i)
            {
                T t = myList[i];
                myList[i] = myList[n];
                myList[n] = t;
            }
        }
        return myList ;
    }

    public static T last<T>(this List<T> myList)
    {
        // Throws ArgumentOutOfRangeException on an empty list.
        return  myList [myList.Count-1];
    }

    public static Color SetAlpha( this Color c, float a)
    {
        // Color is a struct, so this returns a changed copy and leaves c as it was.
        return new Color(c.r, c.g, c.b, a);
    }

    public static void SetState(this LPressButton bt,bool bFeng, bool bEnough)
    {
        // Expects a child named "fengmask"; if there is none, Find returns null and this throws.
        // The button is usable only when it is not locked and bEnough is true.
        bt.transform.Find("fengmask").gameObject.SetActive(bFeng);
        bt.interactable = !bFeng && bEnough;
    }

    public static void SetCD(this LPressButton bt, float cd)
    {
        // The "CD" image's fill shows cd in 0..1. Because the result is ANDed with the current
        // state, this can only disable the button while cd is below 1, e.g. 0.4, and never
        // re-enables it, so SetState should set the base state first. Without a "CD" child nothing
        // changes.
        var cdBtn = bt.transform.Find("CD");
        if (cdBtn)
        {
            cdBtn.GetComponent<UnityEngine.UI.Image>().fillAmount = cd;
            bt.interactable = bt.interactable  && !(cd < 1 );
        }
    }
}
