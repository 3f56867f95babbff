/*
 * Registers the owner target as a monster spawn point with MonsterSpawnMgr.inst. A null target is
 * skipped, and the action still finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("1RPG_Action")]
    [Tooltip("注册怪物出生点.")]
    public class RegMonsterSpawn : FsmStateAction
    {
        [RequiredField]
        [Tooltip("注册的对象")]
        public FsmOwnerDefault gameObject;

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            if(go)
                MonsterSpawnMgr.inst.AddMonsterSpawn(go);
            Finish();
        }
    }
}
