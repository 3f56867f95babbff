/*
 * Asks the target's Actor to restore its layer through Actor.RestoreLayer, then finishes at once.
 */
using System;
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Restore the ACTOR layer of the specified GameObject.
	/// </summary>
	[ActionCategory("0RPG_New")]
	[Tooltip("Sets a Game Object's Layer.")]
	public class RPG_RestoreLayer : FsmStateAction
	{	
		
		[RequiredField]
		[CheckForComponent(typeof(Actor))]
		public FsmOwnerDefault gameObject;
				  
		
		public override void OnEnter()
		{			
			GameObject go = Fsm.GetOwnerDefaultTarget (gameObject);
			
			// A missing object, or one without an Actor, finishes without any change.
			if (go == null) 
			{ 
				Finish ();
				return; 
			}

			Actor actor = go.GetComponent<Actor>();
			if(actor)
			{
				actor.RestoreLayer();
			}
			Finish ();			
		}
	}
}
