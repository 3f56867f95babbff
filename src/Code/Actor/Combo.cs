using UnityEngine;

///<summary>
/// 连击统计
/// 登录角色状态之一
/// 属性
/// 连击次数
/// 行为
/// 1 + combo
/// 1 combo
///</summary>
public class Combo
{
    int _num;
    public Combo()
    {

    }
    public int hit { get { return _num; } }

    ///<summary>
    /// 重置
    ///</summary>
    public void Reset()
    {
        _num = 0;
        Team.Get.player.funOnComboModified(Team.Get.player);
    }

    ///<summary>
    /// 挨招，一次攻击
    ///</summary>
    public void Attack()
    {
        ++_num;
        Team.Get.player.funOnComboModified(Team.Get.player);
        // The popup appears only from the second hit on. A single hit updates the count and
        // notifies the player but shows nothing.
        if (_num > 1)
        {
            ResMgr.UI_Combo.Combo(_num);
        }
    }

}
