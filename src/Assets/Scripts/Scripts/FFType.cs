using UnityEngine;

public enum FFType
{
    /// <summary>
    /// 频繁击打时智能匹配，否则忽略类型匹配
    /// </summary>
    SmartMatch,
    Physical = SmartMatch,
    默认 = SmartMatch,

    /// <summary>
    /// 使用敌人头顶的图片
    /// </summary>
    ByEnemy,

    /// <summary>
    /// 中毒
    /// </summary>
    ByPoison,

    /// <summary>
    /// 玩家头顶的图片
    /// </summary>
    ByPlayer,

    /// <summary>
    /// 醒目的友军
    /// </summary>
    ByFriend,

    /// <summary>
    /// 敌人背后
    /// </summary>
    ByBack,


    /// <summary>
    /// 必须要攻击的敌人，不受频繁度控制
    /// </summary>
    ByMustKill,

    /// <summary>
    /// 暴击
    /// </summary>
    ByCritical,

    /// <summary>
    /// 友军释放的技能
    /// </summary>
    ByFriendSkill,

    /// <summary>
    /// 玩家单挑地方
    /// </summary>
    ByLost,
}
