/*
 * Item data for a thrown weapon: animation, hand, bullet and hit prefabs, damage, buffs and range.
 * GetTip picks a damage line by damage type. OnUse spends one from the bag and keeps the returned
 * FSM on a Player. DamageApply scales damageValue by the wounded actor's resistance and applies it
 * as trap damage with a hit state.
 */
using UnityEngine;

public class ItemDartData : ItemData
{
    [Header("暗器属性")]
    [Tooltip("播放的动作")]
    public string aniName;
    [Tooltip("投掷前挂在手上的预制")]
    public GameObject handPrefab;
    [Tooltip("投掷出去的子弹")]
    public GameObject bulletPrefab;
    [Tooltip("碰撞后的特效(受击、爆炸、毒雾等)")]
    public GameObject hitPrefab;

    [Tooltip("伤害类型")]
    public DDType damageType;
    public int damageValue;
    [Tooltip("造成的状态")]
    public Buffs.CfgNode[] buffs;

    /// <summary>
    /// DamageApply casts these values straight to AState, so they must match AState's numbering;
    /// None means no override.
    /// </summary>
    public enum HitState
    {
        None = -2,
        Empty = -1,
        Hit = 50,
        HitFly = 90,
    }
    [Tooltip("伤害值")]
    public HitState damageState = HitState.Hit;
    [Tooltip("攻击距离")]
    public float distance = 10;
    public override int subType { get { return 0; } }
    public override string GetTip(string connector = " ")
    {
        switch (damageType)
        {
            case DDType.光系伤害:
                return string.Format("伤害:\n光系伤害{0}", damageValue);
            case DDType.冰冻伤害:
                return string.Format("伤害:\n冰冻伤害{0}", damageValue);
            case DDType.火焰伤害:
                return string.Format("伤害:\n火焰伤害{0}", damageValue);
            case DDType.灵体伤害:
                return string.Format("伤害:\n灵体伤害{0}", damageValue);
            case DDType.肉体伤害:
                return string.Format("伤害:\n肉体伤害{0}", damageValue);
            case DDType.雷电伤害:
                return string.Format("伤害:\n雷电伤害{0}", damageValue);
            case DDType.风系伤害:
                return string.Format("伤害:\n风系伤害{0}", damageValue);
            case DDType.暗系伤害:
                return string.Format("伤害:\n暗系伤害{0}", damageValue);
            default:
                return "伤害:\n无";
        }
    }

    public override PlayMakerFSM OnUse(Role r)
    {
        // Use proceeds only when the role's state sorts below DaZuo. Otherwise nothing is spent
        // and null is returned.
        if (r.astate < AState.DaZuo)
        {
            Singleton<Team>.Get.bag.Dec(ID);
            PlayMakerFSM fsm = base.OnUse(r);
            if (r is Player)
            {
                (r as Player).dartFsm = fsm;
            }
            return fsm;
        }
        return null;
    }

    public void DamageApply(Actor wounded, HitState overHitState = HitState.None)
    {
        if (wounded)
        {
            if (damageType != DDType.无)
            {
                // ResistRate 0.25 with damageValue 40 gives r 0.75 and v 30. The result truncates
                // and is floored at 1.
                float r = 1 - wounded.m_KDamage.ResistRate(damageType);
                int v = (int)(damageValue * r);
                if (damageType != DDType.无)
                {
                    v = Mathf.Max(1, v);
                }
                // A non-None overHitState wins over damageState.
                AState state = (AState)(overHitState != HitState.None ? overHitState : damageState);
                wounded.OnTrapDamage(new TrapDamageParam(damageType, state, Vector3.zero, 
                    v, FFType.ByMustKill));
            }
        }
    }
}
