/*
 * Shows a face on an actor, using one of three sources. It may instantiate an effect under the
 * actor's BP_Top point, use the actor's own ActorFace, or find or create an ActorFace under
 * BP_Top. The chosen object then takes optional position and scale overrides and is written to
 * storeObject, and an optional sound plays at the actor. The action finishes at once or after
 * delayFinish through CoroutineMgr.Invoke.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("0RPG_New")]
	[Tooltip("对话表情")]
	public class RPG_Face : FsmStateAction
	{
		[Tooltip("表情触发者")]
		public FsmOwnerDefault actorObject;

		[Tooltip("表情材质")]
		public FsmMaterial faceMat = new FsmMaterial {UseVariable = true};

		[Tooltip("表情特效")]
		public FsmGameObject fxFace = new FsmGameObject {UseVariable = true};
        
		[Tooltip("音效")]
		[ObjectType(typeof(AudioClip))]
		public FsmObject auClip = new FsmObject {UseVariable = true};

		[Tooltip("持续时间")]
		public FsmFloat duration = 1.2f;

		[Tooltip("完成延时")]
		public FsmFloat delayFinish = 1.5f;

		[Tooltip("绑定高度")]
		public FsmVector3 bindPos = new FsmVector3() {UseVariable = true};

		[Tooltip("缩放系数")]
		public FsmFloat scale = new FsmFloat {UseVariable = true};
                
		[Tooltip("立即完成")]
		public FsmBool isFinishImm = new FsmBool {UseVariable = true};

		[Tooltip("存储")]
		[UIHint(UIHint.Variable)]
		public FsmGameObject storeObject;
    
		public override void Reset()
		{
			// Only the sound is cleared on reset.
			auClip = null;
		}

		public override void OnEnter()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget(actorObject);
			if (!go)
			{
				Finish();
				return;
			}
			Transform t = go.transform;
            
			GameObject tmpFace = null;
			if (fxFace.Value)
			{
				Transform bpParent = BaseFun.GetBP(t, "BP_Top", true);
				tmpFace = Object.Instantiate(fxFace.Value, bpParent);
				tmpFace.transform.localPosition = Vector3.zero;
				// With duration set to None, the spawned effect is never destroyed here.
				if (duration.IsNone == false)
				{
					Object.Destroy(tmpFace, duration.Value);
				}
			}
			else
			{
				Actor myActor = go ? go.GetComponent<Actor>() : null;
				if (myActor && myActor.face)
				{
					tmpFace = myActor.face.gameObject;
					myActor.face.Init(faceMat == null ? null : faceMat.Value, duration.Value);
				}
				else
				{
					Transform bpParent = BaseFun.GetBP(t, "BP_Top", true);
					ActorFace face = bpParent.GetComponentInChildren<ActorFace>();
					// Reuses an existing ActorFace under BP_Top before creating one from
					// ResPath.UI_FacePlane.
					if (null == face)
					{
						face = ResMgr.CreateObject<ActorFace>(bpParent, ResPath.UI_FacePlane);
					}
					face.Init(faceMat == null ? null : faceMat.Value, duration.Value);
					tmpFace = face.gameObject;
				}
			}
			// These overrides apply to whichever object was chosen above, replacing the zero local
			// position given to a spawned effect.
			if (!bindPos.IsNone)
			{
				tmpFace.transform.localPosition = bindPos.Value;
			}
			if (!scale.IsNone)
			{
				tmpFace.transform.localScale = new Vector3(scale.Value, scale.Value, scale.Value);
			}
			storeObject.Value = tmpFace;
			if (!auClip.IsNone && auClip.Value)
			{
				BaseFun.PlayClipAtPoint((AudioClip) auClip.Value, t.position, ResMgr.soundMgr.seMixer, 1f, 0f);
			}
			// A delayFinish of zero or less finishes immediately, the same as isFinishImm.
			if (isFinishImm.Value || delayFinish.Value <= 0)
				Finish();
			else
				Singleton<CoroutineMgr>.Get.Invoke((() => Finish()), delayFinish.Value);
		}
	}
}
