/*
 * Turns the object about its Y axis toward a target at a fixed speed in degrees per second, one
 * frame at a time. The coroutine runs on the CoroutineMgr singleton, not on this action, so it can
 * outlive the state. finishImm decides whether the state finishes at once or when the turn ends.
 * stopOnExit lets OnExit cancel the turn through the stored handle. With both objects missing or
 * either one missing, the action logs an error and returns without calling Finish.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections;
using System;
/// <summary>
/// 使用指定角速度转向目标
/// </summary>
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory( "0RPG_New")]
	[Tooltip("使用指定角速度转向目标")]
	public class RPG_RotateByAngularSpeed : FsmStateAction
	{
		[RequiredField]
		[Tooltip("The GameObject to rotate.")]
		public FsmOwnerDefault gameObject;

		[Tooltip("The GameObject to Look At.")]
		public FsmGameObject targetObject;
		
		[Tooltip("转动角速度.")]
		public FsmFloat eularYSpeed = 36;
		
		[Tooltip("实时修正目标")]
		public FsmBool fixedRealtime = false;

		[Tooltip("Repeat every frame.")]
		public bool finishImm = true;
		
		[Tooltip("Repeat every frame.")]
		public FsmBool stopOnExit = false;
		
		/// <summary>
		/// Handle to the running turn, used only by OnExit.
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
				// Here the action finishes straight away and the rotation carries on in the
				// background.
				_c = Singleton<CoroutineMgr>.Get.StartCoroutine (Rotate(go.transform,gotarget.transform,null));
				Finish();
			}
			else
			{
				// Here Finish is passed as the callback, so the state stays active until the turn
				// completes.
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
			float oY = BaseFun.To360(tr.localRotation.eulerAngles.y);
			float qY = BaseFun.To360(GetTarget(tr,target).eulerAngles.y);
			
			// Step per frame: at 36 degrees per second and about 60 fps (deltaTime near 0.0167),
			// each frame turns about 0.6 degrees.
			float deltaY = eularYSpeed.Value * Time.deltaTime;
			

			// The loop ends once the remaining yaw gap is no larger than one step, so the final
			// snap is at most one step.
			while(Mathf.Abs(qY - BaseFun.To360(oY)) >deltaY)
			{
				Vector3 v = target.transform.position-tr.transform.position;
				v.y = 0.0f;
				v.Normalize();
				
				// The target direction is flattened and compared with the object's right vector. A
				// positive dot means the target lies to the right, so yaw grows; otherwise yaw
				// shrinks.
				float det = Vector3.Dot(tr.transform.right,v);
				if(det<=0)
				{
				oY -= deltaY;
				}
				else
				{
				oY += deltaY;
				}
				
				tr.localRotation =  Quaternion.Euler(0,oY,0);
				yield return null;
				// The step is recomputed after the yield so that each frame uses its own
				// deltaTime.
				deltaY = eularYSpeed.Value * Time.deltaTime;
				
				// With fixedRealtime set, the goal yaw follows a moving target; otherwise it stays
				// at the value taken at the start.
				if(fixedRealtime.Value)
				{
					qY = GetTarget(tr,target).eulerAngles.y;
				}
			}
			tr.localRotation = Quaternion.Euler(0,qY,0);
			if(null!=finishFun)
			{
				finishFun();
			}
		}
		
		Quaternion GetTarget(Transform tr,Transform target)
		{
			var dir = target.position - tr.position;
			dir.y = 0;
			var q = Quaternion.LookRotation(dir,Vector3.up);
			return q;
			
		}

	}
}
