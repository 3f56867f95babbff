/*
 * Loads CSV tables into static dictionaries and answers lookups by level: fight attributes for
 * four playable actors, monster attributes for normal, elite and boss tiers, and talk lines keyed
 * by ID. Init must run before any query; until then every dictionary is empty and the queries
 * return null. Player rows have HP, strength and defence halved on load, while monster rows are
 * kept as read and also carry a Qi column. Every loader clears its dictionary first, so calling
 * Init again replaces the data rather than appending.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using RPGBase;

public class CsvMgr
{
    public static bool isInit { get; set; }
    /// <summary>
    /// Talk text is loaded first, then the seven attribute tables; an exception in any loader stops
    /// Init before isInit is set, so isInit turns true only after every table has loaded.
    /// </summary>
    public static void Init()
    {
        LoadTalkWords();
        InitPlayerFtAttr(lsFtAttr, CSV_LS_FightAttr_Path);
        InitPlayerFtAttr(xhFtAttr, CSV_XH_FightAttr_Path);
        InitPlayerFtAttr(lwsFtAttr, CSV_LWS_FightAttr_Path);
        InitPlayerFtAttr(leFtAttr, CSV_LER_FightAttr_Path);
        InitMonsterFtAttr(monsterFtAttr, CSV_Monster_PT_FightAttr_Path);
        InitMonsterFtAttr(eliteFtAttr, CSV_Monster_Elite_FightAttr_Path);
        InitMonsterFtAttr(bossFtAttr, CSV_Monster_Boss_FightAttr_Path);

        isInit = true;
    }

    // 路径配置
    public static string CSV_LS_FightAttr_Path = Application.dataPath + "/Resources/Csv/lishuo.csv";
    /// <summary>
    /// Built from Application.dataPath, which in the editor is the project's Assets folder, so
    /// these resolve to the CSV files under Resources/Csv.
    /// </summary>
    public static string CSV_XH_FightAttr_Path = Application.dataPath + "/Resources/Csv/xiaohui.csv";
    public static string CSV_LWS_FightAttr_Path = Application.dataPath + "/Resources/Csv/lingwusi.csv";
    public static string CSV_LER_FightAttr_Path = Application.dataPath + "/Resources/Csv/linger.csv";
    static string CSV_Monster_PT_FightAttr_Path = Application.dataPath + "/Resources/Csv/mon_normal.csv";
    static string CSV_Monster_Elite_FightAttr_Path = Application.dataPath + "/Resources/Csv/mon_elite.csv";
    static string CSV_Monster_Boss_FightAttr_Path = Application.dataPath + "/Resources/Csv/mon_boss.csv";
    static string CSV_MainWord_Path = Application.dataPath + "/Resources/Csv/mainword.csv";
    static string CSV_TalkWord_Path = Application.dataPath + "/Resources/Csv/talkword.csv";

    // 战斗属性
    static Dictionary<int, FtAttr> lsFtAttr = new Dictionary<int, FtAttr>();
    static Dictionary<int, FtAttr> xhFtAttr = new Dictionary<int, FtAttr>();
    static Dictionary<int, FtAttr> lwsFtAttr = new Dictionary<int, FtAttr>();
    static Dictionary<int, FtAttr> leFtAttr = new Dictionary<int, FtAttr>();

    static Dictionary<int, FtAttr> monsterFtAttr = new Dictionary<int, FtAttr>();
    static Dictionary<int, FtAttr> eliteFtAttr = new Dictionary<int, FtAttr>();
    static Dictionary<int, FtAttr> bossFtAttr = new Dictionary<int, FtAttr>();

    /// <summary>
    /// Shared by both talk files, so IDs must be unique across mainword and talkword taken
    /// together.
    /// </summary>
    public static Dictionary<int, TalkWord> talks = new Dictionary<int, TalkWord>();
    public class TalkWord
    {
        public string name, content;
    }
    /// <summary>
    /// Clears and refills talks from mainword first, then talkword, so on a repeated ID the
    /// mainword entry wins and the later row is only logged. Returns the shared dictionary itself,
    /// not a copy.
    /// </summary>
    public static Dictionary<int, TalkWord> LoadTalkWords()
    {
        talks.Clear();
        _LoadTalk(talks, CSV_MainWord_Path);
        _LoadTalk(talks, CSV_TalkWord_Path);
        return talks;
    }
    static void _LoadTalk(Dictionary<int, TalkWord> di, string fname)
    {
        TableFile tf = new TableFile(fname);
        // Row 0 is skipped as the header line.
        for (int iRow = 1; iRow < tf.Height; iRow++)
        {
            int v = tf.GetInt(iRow, 0);
            // Rows whose ID reads as 0 are skipped and never stored.
            if (v == 0) continue;

            string nm = tf.GetString(iRow, 6);
            // Column 6 is the name; when it is empty, column 2 is used and, if it contains an
            // underscore, only the second piece is kept, e.g. "npc_Guard" gives "Guard" and
            // "a_b_c" gives "b".
            if (nm.Length == 0)
            {
                nm = tf.GetString(iRow, 2);
                if (nm.Contains("_"))
                    nm = nm.Split('_')[1];
            }
            string text = tf.GetString(iRow, 7);

            if (talks.ContainsKey(v))
                Debug.LogError("ID重复: " + v + "\n" + CSV_TalkWord_Path);
            else
                talks.Add(v, new TalkWord() { name = nm, content = text });
        }
    }
    /// <summary>
    /// Replaces di's contents with one FtAttr per data row, keyed by the level in column 0; a
    /// repeated level makes Dictionary.Add throw and aborts the rest of that table and of Init.
    /// </summary>
    static void InitPlayerFtAttr(Dictionary<int, FtAttr> di, string csvName)
    {
        TableFile tf = new TableFile(csvName);
        di.Clear();

        for (int iRow = 1; iRow < tf.Height; iRow++)
        {
            FtAttr fa = new FtAttr();

            fa.m_Level = tf.GetInt(iRow, 0, 1);

            // 读表时的数值处理
            fa.m_HP = (int)(tf.GetInt(iRow, 1, 100) * 0.5f);
            // Together with HP above, strength and defence are halved and truncated toward zero,
            // e.g. 301 becomes 150; experience from column 4 is kept as read and no Qi value is
            // set for players.
            fa.m_Str = (int)(tf.GetInt(iRow, 2, 101) * 0.5f);
            fa.m_Def = (int)(tf.GetInt(iRow, 3, 102) * 0.5f);
            fa.m_Exp = tf.GetInt(iRow, 4, 105);
            di.Add(fa.m_Level, fa);
        }
    }
    /// <summary>
    /// Level is clamped to 1..99 first, so 0 looks up level 1 and 150 looks up level 99. Returns
    /// null when the type matches none of the three tiers or the tier has no row at that level. The
    /// returned FtAttr is the stored instance, so changing it changes what later lookups return.
    /// </summary>
    public static FtAttr QueryMonsterAttr(ActorData.MonType monType, int level)
    {
        level = Mathf.Clamp(level, 1, 99);

        if (monType == ActorData.MonType.普通 && monsterFtAttr.ContainsKey(level))
            return monsterFtAttr[level];

        if (monType == ActorData.MonType.精英 && eliteFtAttr.ContainsKey(level))
            return eliteFtAttr[level];

        if (monType == ActorData.MonType.Boss && bossFtAttr.ContainsKey(level))
            return bossFtAttr[level];

        return null;
    }
    /// <summary>
    /// Same layout as the player loader but without scaling, with Qi read from column 4 and
    /// experience moved to column 5; a duplicate level also makes Add throw.
    /// </summary>
    static void InitMonsterFtAttr(Dictionary<int, FtAttr> di, string csvName)
    {
        TableFile tf = new TableFile(csvName);
        di.Clear();

        for (int iRow = 1; iRow < tf.Height; iRow++)
        {
            FtAttr fa = new FtAttr();
            fa.m_Level = tf.GetInt(iRow, 0, 1);
            fa.m_HP = tf.GetInt(iRow, 1, 100);
            fa.m_Str = tf.GetInt(iRow, 2, 101);
            fa.m_Def = tf.GetInt(iRow, 3, 102);
            fa.m_Qi = tf.GetInt(iRow, 4, 1);
            fa.m_Exp = tf.GetInt(iRow, 5, 103);
            di.Add(fa.m_Level, fa);
        }
    }
    /// <summary>
    /// Picks one of the four player tables by actor ID after clamping the level to 1..99.
    /// TryGetValue leaves ret null when the level has no row, and an unknown ID logs an error and
    /// also returns null.
    /// </summary>
    public static FtAttr QueryFtAttr(int actorID, int level)
    {
        level = Mathf.Clamp(level, 1, 99);

        FtAttr ret = null;
        switch (actorID)
        {
            case Const.ACTORID_LISHUO: lsFtAttr.TryGetValue(level, out ret); break;
            case Const.ACTORID_XIAOHUI: xhFtAttr.TryGetValue(level, out ret); break;
            case Const.ACTORID_LINGWUSI: lwsFtAttr.TryGetValue(level, out ret); break;
            case Const.ACTORID_LINGER: leFtAttr.TryGetValue(level, out ret); break;
            default: Debug.LogError("获取战斗属性失败: id=" + actorID + " level=" + level); break;
        }
        return ret;
    }
}
