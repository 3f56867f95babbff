/*
 * Shows an expression plane over an actor for the set duration and stores its GameObject in
 * storeObject. If the owner has an Actor component, its existing face is reused. Otherwise a new
 * face plane is created at the owner's BP_Top point. matchMat is also copied into
 * storeLimitJiaoHu.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("0RPG_New")]
    [Tooltip("交互表情")]
    public class RPG_InteractFace : FsmStateAction
    {
        public FsmOwnerDefault actorObject;
        [Tooltip("可交互时的表情材质")]
        public FsmMaterial matchMat;
        [Tooltip("不可交互时的表情材质")]
        public FsmMaterial unMatchMat;
        [UIHint(UIHint.Variable)]
        public FsmGameObject storeObject;
        [ActionSection("限定交互对象")]
        [UIHint(UIHint.Variable)]
        public FsmMaterial storeLimitJiaoHu;
        public FsmFloat duration = 2;


        public override void OnEnter()
        {
            // This copy happens on every entry, whatever branch follows, even when matchMat is
            // null.
            storeLimitJiaoHu.Value = matchMat.Value;
            GameObject owner = Fsm.GetOwnerDefaultTarget(actorObject);
            // Unity's bool conversion on owner guards against a missing or destroyed target before
            // reading components.
            Actor actorScript = owner ? owner.GetComponent<Actor>() : null;
            Transform myTr = owner ? owner.transform : null;
            if (actorScript)
            {
                actorScript.face.Init(matchMat.Value, duration.Value);
                storeObject.Value = actorScript.face.gameObject;
            }
            else
            {
                Transform posTr = BaseFun.GetBP(myTr, "BP_Top", true);
                ActorFace face = ResMgr.CreateObject<ActorFace>(posTr, ResPath.UI_FacePlane);
                // Only the spawned face falls back to unMatchMat; the Actor branch always uses
                // matchMat.
                if (matchMat.Value != null)
                {
                    face.Init(matchMat.Value, duration.Value);
                }
                else
                {
                    face.Init(unMatchMat.Value, duration.Value);
                }
                storeObject.Value = face.gameObject;
            }
            Finish();
        }
    }
}
