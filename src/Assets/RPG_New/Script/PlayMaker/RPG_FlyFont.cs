/*
 * Spawns a floating damage number over the target. An Actor supplies its own cached top anchor and
 * transform, while any other object has its BP_Top anchor looked up by name. In both cases the
 * popup is created under ResMgr.solidData.byEnemy and then given the damage value.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    /// <summary>
    /// 飘伤
    /// </summary>
    [ActionCategory("0RPG_New")]
    [Tooltip("飘伤害")]
    public class RPG_FlyFont : FsmStateAction
    {
        [Tooltip("指定对象")]
        public FsmOwnerDefault gameObject;
        [Tooltip("伤害类型")]
        public FFType flyType;
        [Tooltip("伤害量")]
        public FsmInt damage;

        public RPG_FlyFont()
        {
        }
        public override void OnEnter()
        {
            GameObject tGO = Fsm.GetOwnerDefaultTarget(gameObject);
            if (tGO)
            {
                Actor actor = tGO.GetComponent<Actor>();
                if (actor)
                {
                    // The Actor path reuses the cached bpTop anchor and myTr transform instead of
                    // searching the hierarchy.
                    DamagePopup pop = ResMgr.CreateObject<DamagePopup>(actor.bpTop, ResMgr.solidData.byEnemy);
                    pop.CreateDamagePopup(damage.Value, actor.myTr);
                }
                else
                {
                    // Without an Actor, the anchor is found by name through GetBP, called with its
                    // second argument set to true.
                    Transform bpT = tGO.transform.GetBP("BP_Top", true);
                    DamagePopup pop = ResMgr.CreateObject<DamagePopup>(bpT, ResMgr.solidData.byEnemy);
                    pop.CreateDamagePopup(damage.Value, tGO.transform);
                }
            }
            Finish();
        }
    }
}
