/*
 * Smoothly turns the object to face a target over a fixed duration, using a coroutine on the
 * CoroutineMgr singleton. OnEnter works out the end rotation by calling LookAt once, then restores
 * the starting rotation. The coroutine then lerps between the two rotations. finishImm chooses
 * whether the state finishes at once or when the lerp ends. A missing object or target logs an
 * error and returns without Finish.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections;
using System;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("0RPG_New")]
	[Tooltip("Rotates a Game Object so its forward vector points at a Target. The Target can be specified as a GameObject or a world Position. If you specify both, then Position specifies a local offset from the target object's Position.")]
	public class RPG_RotateTo : FsmStateAction
	{
		[RequiredField]
		[Tooltip("The GameObject to rotate.")]
		public FsmOwnerDefault gameObject;

		[Tooltip("The GameObject to Look At.")]
		public FsmGameObject targetObject;
		
		[Tooltip("Repeat every frame.")]
		public float duration = 0.6f;
	
		[Tooltip("只旋转Y轴.")]
		public bool onlyRotateY = true;
		
		[Tooltip("Repeat every frame.")]
		public FsmBool finishImm = new FsmBool{ UseVariable = true};

		public override void OnEnter()
		{
			var go = Fsm.GetOwnerDefaultTarget(gameObject);
			var gotarget = targetObject.Value;
			if(!go || !gotarget)
			{
				Debug.LogError("err: look="+go+"target="+gotarget);
				return;
			}
			var pos = gotarget.transform.position;
			if(onlyRotateY)
			{
				// Putting the look point at the object's own height keeps LookAt level, so only
				// yaw changes.
				pos.y = go.transform.position.y;
			}
			
			// The start rotation is saved before LookAt because LookAt applies the end rotation
			// right away; Rotate puts the start rotation back on its first step.
			var l = go.transform.localRotation;
			go.transform.LookAt(pos);
			var q = go.transform.localRotation;
				
			if(finishImm.Value)
			{
				Singleton<CoroutineMgr>.Get.StartCoroutine (Rotate(go.transform,l,q,null));
				Finish();
			}
			else
			{
				Singleton<CoroutineMgr>.Get.StartCoroutine (Rotate(go.transform,l,q,()=>Finish()));
			}
		}


		IEnumerator Rotate(Transform tr,Quaternion o, Quaternion q,System.Action finishFun)
		{
			tr.localRotation = o;
			float t = 0;
			// Progress runs as t over duration: with 0.6 seconds, at t = 0.3 the rotation is
			// halfway (lerp factor 0.5).
			while(t<duration)
			{
				if(tr)
				{
					tr.localRotation =  Quaternion.Lerp(o,q,t/duration);
					yield return null;
					t +=Time.deltaTime;
				}
				else 
				{
					// If the transform is destroyed mid-turn, the loop stops early.
					break;
				}
			}
			// The final assignment snaps exactly to q, because the last lerp step stops short of
			// 1. The callback still fires when the transform is gone, so a waiting state is not
			// left hanging.
			if(tr)
			{
				tr.localRotation = q;
				if(null!=finishFun)
				{
					finishFun();
				}
					
			}
			else if(null!=finishFun)
			{
				finishFun();
			}
			
		}

	}
}
