/*
 * Keeps one locked enemy per role and picks attack targets from it. Hitting an enemy locks it, and
 * a player's hit also passes it to the team; being hurt locks the source only when no live enemy
 * is locked. Every read goes through Enemy, which maps an object to its host and accepts it only
 * if alive and a Monster, or a Ghost while zhentong is set. A dead or stale lock therefore reads
 * as none.
 */
using UnityEngine;

//角色的目标锁定
public class SmartLock
{
    Role _owner;

    //锁定的攻击目标(我击中的或打我的敌人)
    public GameObject manualAttakingTarget { get; set; }

    public SmartLock(Role owner)
    {
        _owner = owner;
    }

    //击中敌人时锁定它,主角击中的同时交给协战伙伴
    public void AttackTarget(Role r, GameObject other)
    {
        GameObject enemy = Enemy(other);
        if (enemy) {
            manualAttakingTarget = enemy;
            if (r is Player) {
                Singleton<Team>.Get.CommitAttackTarget(enemy);
            }
        }
    }

    //被敌人伤害时,没有锁定目标就锁定它
    public void DamageSource(Role r, GameObject killer)
    {
        GameObject enemy = Enemy(killer);
        if (enemy && !Enemy(manualAttakingTarget)) {
            manualAttakingTarget = enemy;
        }
    }

    //范围内最好的敌人:锁定的目标在范围内就用它,否则取最近可达的
    public GameObject SmartTarget(float radius, bool ignoreSleep)
    {
        Vector3 pos = _owner.myTr.position;
        GameObject locked = Enemy(manualAttakingTarget);
        // The test is strictly less than on squared distance: radius 5 keeps a lock at 4 (16 < 25)
        // but not at exactly 5. A sleeping lock is passed over only when ignoreSleep is set.
        if (locked && (locked.transform.position - pos).sqrMagnitude < radius * radius
            && !(ignoreSleep && locked.GetComponent<Actor>().m_Buffer.ContainSState(DBuffState.昏睡))) {
            return locked;
        }
        return BaseFun.RoleSmartTarget(pos, radius, ignoreSleep, TagDef.Monster);
    }

    //按技能的目标类型取目标并面向它
    public GameObject FaceToSmart(TarType tt, bool ignoreSleep)
    {
        GameObject target = null;
        if (tt == TarType.attacking) {
            target = Enemy(manualAttakingTarget);
        } else if (tt == TarType.smart) {
            target = SmartTarget(_owner.curSkill ? _owner.curSkill.m_GetAttackDis : 0f, ignoreSleep);
        }
        if (target) {
            _owner.FaceTo(target.transform.position);
        }
        return target;
    }

    //对象所属的活着的敌人(怪物,真瞳时还有鬼),否则为空
    GameObject Enemy(GameObject go)
    {
        IActor ia = go ? go.GetComponent<IActor>() : null;
        if (ia == null || ia.IsDead() || !ia.host) {
            return null;
        }
        GameObject h = ia.host.gameObject;
        if (h.CompareTag(TagDef.Monster) || (h.CompareTag(TagDef.Ghost) && Singleton<Team>.Get.zhentong)) {
            return h;
        }
        return null;
    }
}
