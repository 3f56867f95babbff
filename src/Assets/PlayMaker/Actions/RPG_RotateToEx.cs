/*
 * Turns the object's yaw toward a target over a fixed duration, using a coroutine on the
 * CoroutineMgr singleton. The end rotation comes from a flattened look direction, so pitch is
 * never introduced. fixedRealtime makes each frame retarget from the current rotation toward the
 * target's latest position. finishImm chooses immediate or deferred Finish, and stopOnExit lets
 * OnExit cancel the stored coroutine. A missing object or target logs an error and returns without
 * Finish.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections;
using System;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("0RPG_New")]
	[Tooltip("Rotates a Game Object so its forward vector points at a Target. The Target can be specified as a GameObject or a world Position. If you specify both, then Position specifies a local offset from the target object's Position.")]
	public class RPG_RotateToEx : FsmStateAction
	{
		[RequiredField]
		[Tooltip("The GameObject to rotate.")]
		public FsmOwnerDefault gameObject;

		[Tooltip("The GameObject to Look At.")]
		public FsmGameObject targetObject;
		
		[Tooltip("Repeat every frame.")]
		public float duration = 0.6f;
		
		[Tooltip("实时修正目标")]
		public FsmBool fixedRealtime = false;
		
		/// <summary>
		/// onlyRotateY is not read by this action; GetTarget always flattens the direction.
		/// </summary>
		[Tooltip("只旋转Y轴.")]
		public bool onlyRotateY = true;
		
		[Tooltip("Repeat every frame.")]
		public bool finishImm = true;
		
		[Tooltip("Repeat every frame.")]
		public FsmBool stopOnExit = false;
		
		/// <summary>
		/// Handle to the running turn, read by OnExit when stopOnExit is set.
		/// </summary>
		Coroutine _c = null;
		public override void OnEnter()
		{
			var go = Fsm.GetOwnerDefaultTarget(gameObject);
			var gotarget = targetObject.Value;
			if(!go || !gotarget)
			{
				Debug.LogError("err: look="+go+"target="+gotarget);
				return;
			}
				
			if(finishImm)
			{
				_c = Singleton<CoroutineMgr>.Get.StartCoroutine (Rotate(go.transform,gotarget.transform,null));
				Finish();
			}
			else
			{
				_c = Singleton<CoroutineMgr>.Get.StartCoroutine (Rotate(go.transform,gotarget.transform,()=>Finish()));
			}
		}

		public override void OnExit()
		{
			if(stopOnExit.Value && _c!=null)
			{
				Singleton<CoroutineMgr>.Get.StopCoroutine (_c);
			}
		}

		IEnumerator Rotate(Transform tr,Transform target,System.Action finishFun)
		{
			float t = 0;
			Quaternion o = tr.localRotation;
			Quaternion q = GetTarget(tr,target);
			
			while(t<duration)
			{
				tr.localRotation =  Quaternion.Lerp(o,q,t/duration);
				yield return null;
				
				// When retargeting, the lerp restarts from the current rotation but keeps the
				// growing t/duration factor. For example, at t = 0.3 of 0.6 the object covers half
				// of the remaining gap in one step, so it still arrives by the end of duration.
				if(fixedRealtime.Value)
				{
					o = tr.localRotation;
					q = GetTarget(tr,target);
				}
			
				t += Time.deltaTime;
			}
			// The snap to q covers the last fraction the lerp never reaches.
			tr.localRotation = q;
			if(null!=finishFun)
			{
				finishFun();
			}
		}
		
		/// <summary>
		/// Zeroing dir.y before LookRotation with Vector3.up gives a rotation about Y only.
		/// </summary>
		Quaternion GetTarget(Transform tr,Transform target)
		{
			var dir = target.position - tr.position;
			dir.y = 0;
			var q = Quaternion.LookRotation(dir,Vector3.up);
			return q;
			
		}

	}
}
