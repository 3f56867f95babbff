/*
 * Plays an animation on the owner, or on each direct child of it when isGroup is set. Each play is
 * followed by a watcher coroutine registered with Singleton<CoroutineMgr> under the state's name.
 * Loop replays a non-looping clip for as long as the animator stays in that state. Next
 * cross-fades to finishAction near the clip's end, then sends finishEvent and finishes, unless
 * isFinishImm already finished the action in OnEnter.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("0RPG_New")]
	[Tooltip("执行动作.")]
	public class RPG_DoAction : FsmStateAction
	{
		[RequiredField]
		[Tooltip("控制的对象")]
		public FsmOwnerDefault gameObject;
		[Tooltip("指定播放的动作")]
		public FsmString action;
		[Tooltip("是否循环")]
		public FsmBool isLoop = new FsmBool {UseVariable = true};
		[Tooltip("淡入时间")]
		public FsmFloat fadeIn = new FsmFloat {UseVariable = true};
		[Tooltip("淡出时间")]
		public FsmFloat fadeOut = new FsmFloat {UseVariable = true};
		[Tooltip("完成后切换到的动作")]
		public FsmString finishAction = "idle";
		[Tooltip("是否群组行为")]
		public FsmBool isGroup = new FsmBool {UseVariable = true};
		[Tooltip("是否立即完成")]
		public FsmBool isFinishImm = new FsmBool {UseVariable = true};
		[Tooltip("完成事件")]
		public FsmEvent finishEvent;

		private Animator _animator;
		private GameObject _go;
		private string _coroutineName;

		public override void OnEnter()
		{
			_go = Fsm.GetOwnerDefaultTarget(gameObject);
			if (_go)
			{
				// The state name is the key for the managed coroutines, so re-entering the same
				// state reuses the same key.
				_coroutineName = base.State.Name;
				if (!isGroup.Value)
				{
					DoPlay(_go);
				}
				else
				{
					Transform transform = _go.transform;
					for (int i = 0; i < transform.childCount; i++)
					{
						DoPlay(transform.GetChild(i).gameObject);
					}
				}
			}
			if (isFinishImm.Value)
				Finish();
		}

		private void DoPlay(GameObject go)
		{
			Singleton<CoroutineMgr>.Get.FunStop(_go, _coroutineName);
			_animator = go.GetComponent<Animator>();
			// A positive fadeIn blends in from the current state; otherwise the clip restarts at
			// normalized time 0 on its default layer.
			if (fadeIn.Value > 0)
			{
				_animator.CrossFade(action.Value, fadeIn.Value);
			}
			else
			{
				_animator.Play(action.Value, -1, 0);
			}
			if (isLoop.Value)
			{
				Singleton<CoroutineMgr>.Get.FunStart(go, _coroutineName, Loop(_animator));
			}
			else
			{
				Singleton<CoroutineMgr>.Get.FunStart(go, _coroutineName, Next(_animator));
			}
		}

		private System.Collections.IEnumerator Loop(Animator _animator)
		{
			yield return new WaitForSeconds(0.05f);
			while (_animator)
			{
				AnimatorStateInfo stateInfo = _animator.GetCurrentAnimatorStateInfo(0);
				if (stateInfo.IsName(action.Value) == false)
					break;
				if (stateInfo.normalizedTime >= 1 && stateInfo.loop == false)
				{
					_animator.Play(action.Value, -1, 0);
				}
				yield return null;
			}
		}

		private System.Collections.IEnumerator Next(Animator _animator)
		{
			yield return new WaitForSeconds(0.05f);
			// Also ends when the animator is destroyed or deactivated, and that path still reaches
			// the finish code below.
			while (_animator && _animator.gameObject.activeInHierarchy)
			{
				AnimatorStateInfo stateInfo = _animator.GetCurrentAnimatorStateInfo(0);
				// Example: normalizedTime 2.3 on a 2 s clip gives nt 0.3 and leftTime 1.4 s, so a
				// fadeOut of 1.5 starts the blend.
				float nt = stateInfo.normalizedTime % 1;
				float leftTime = (1 - nt) * stateInfo.length;
				if (fadeOut.Value == 0 && nt > 0.9f)
				{
					if (finishAction.IsNone == false && finishAction.Value.Length > 0)
					{
						_animator.CrossFade(finishAction.Value, 0.1f);
					}
					yield return new WaitForSeconds(0.1f);
					break;
				}
				else if (leftTime < fadeOut.Value)
				{
					if (finishAction.IsNone == false && finishAction.Value.Length > 0)
					{
						_animator.CrossFade(finishAction.Value, fadeOut.Value);
					}
					yield return new WaitForSeconds(fadeOut.Value);
					break;
				}
				yield return null;
			}
			// In group mode every child's Next reaches this point; the Finished check lets only
			// the first one send finishEvent.
			if (isFinishImm.Value == false && !Finished)
			{
				Fsm.Event(finishEvent);
				Finish();
			}

		}
	}
}
