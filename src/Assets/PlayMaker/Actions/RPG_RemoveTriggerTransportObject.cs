/*
 * Takes the resolved target object out of ResMgr.triggerTransportObj and finishes; a null target
 * skips the removal.
 */
using UnityEngine;
using System.Collections.Generic;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("1RPG_Action")]
	[Tooltip("移除交互对象.")]
	public class RPG_RemoveTriggerTransportObject : FsmStateAction
	{	
		[RequiredField]
		[Tooltip("移除的对象")]
		public FsmOwnerDefault gameObject;
		
		
		public override void OnEnter()
		{			
			GameObject go = Fsm.GetOwnerDefaultTarget (gameObject);
			
			// Finish runs on both paths, so the state never waits on this action.
			if (go == null) 
			{ 
				Finish ();
				return;
			}
			
			ResMgr.triggerTransportObj.Remove(go);		
			Finish(); 
			
		}
	}
}
