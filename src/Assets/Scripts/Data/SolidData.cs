/*
 * ScriptableObject asset of shared settings that the code itself never computes: the prefabs
 * spawned as floating damage and status text, sound clips, effect prefabs, two specific skill
 * nodes, a fallback hurt object, materials, gamepad button sprites and element icons. ResMgr.Init
 * loads one instance into ResMgr.solidData, and other code reads these references through that
 * property. The class has no logic, so every value is whatever the asset assigns in the editor.
 */
using UnityEngine;

public class SolidData : ScriptableObject
{
    public string 注释;

    [Tooltip("真身buff")]
    public Buffs.IBuffData zhenshen;

    [Header("飘字配置")]
    [Tooltip("玩家对目标造成的伤害")]
    public GameObject byPlayer;
    [Tooltip("队友对目标造成的伤害")]
    public GameObject byFriend;
    [Tooltip("队友技能伤害(千针爆、枯荣意爆)")]
    public GameObject byFriendSkill;
    [Tooltip("怪物造成的伤害")]
    public GameObject byEnemy;
    [Tooltip("毒造成的伤害")]
    public GameObject byPoison;
    [Tooltip("落空")]
    public GameObject byLost;
    [Tooltip("免疫")]
    public GameObject mianyi;
    [Tooltip("暴击-背刺")]
    public GameObject baoji;
    [Tooltip("会心")]
    public GameObject huixin;
    [Tooltip("必杀")]
    public GameObject bisha;
    [Tooltip("加血")]
    public GameObject jiaxue;

    [Header("音效配置")]
    public AudioClip guideItem;
    public AudioClip centerTipGet;
    public AudioClip mapItemGet;
    
    [Header("特效配置")]
    [Tooltip("速度线")]
    public GameObject speedline;
    [Tooltip("生命过低特效")]
    public GameObject hp_low;
    [Tooltip("物品飞入快捷栏")]
    public GameObject drug_fly;
    [Tooltip("炁特效")]
    public GameObject ote_qi;
    [Tooltip("复活特效")]
    public GameObject ote_relive;
    [Tooltip("升级特效")]
    public GameObject ote_levelup;
    [Tooltip("摄像机穿透时的半透明Shader")]
    public Shader alphaShader;

    [Header("特定-复活技能[转回生]")]
    public SkillNode fuhuo;
    [Header("特定-守护技能[艮山不动]")]
    public SkillNode shouhu;
    [Header("默认受击-不能被击倒、击飞时替代")]
    public GameObject hurtFSM;
    
    [Header("材质配置")]
    [Tooltip("受击闪白")]
    public Material matBlink;
    [Tooltip("交谈头标")]
    public Material matJiaoTan;
    [Tooltip("查看头标")]
    public Material matDiaoCha;
    [Tooltip("采集头标")]
    public Material matCaiJi;
    [Tooltip("手柄按钮图标")]
    public S2SNode[] joyBtns;

    [Header("图标配置")]
    [Tooltip("五行属性图标")]
    public Sprite[] wxIcon = new Sprite[7];

    /// <summary>
    /// Marked Serializable so the array of pairs is stored in the asset and editable in the
    /// inspector.
    /// </summary>
    [System.Serializable]
    public class S2SNode
    {
        public string key;
        public Sprite sprite;
    }
}
