/*
 * The owner, or the chosen object, tries to steal from the target's Monster through
 * monster.data.OnSteal, which decides success. It sends succEvent or failEvent to match. If the
 * thief, its Actor or the Monster is missing, neither event is sent and the action simply
 * finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("0RPG_New")]
	[Tooltip("执行偷窃.")]
	public class RPG_Steal : FsmStateAction
	{
		[Tooltip("执行者")]
		[RequiredField]
		public FsmOwnerDefault gameObject;

		[Tooltip("目标对象")]
		[RequiredField]
		public FsmGameObject targetObject;

		public FsmEvent succEvent;
		public FsmEvent failEvent; 

		public RPG_Steal()
		{
			targetObject = new FsmGameObject {UseVariable = true};
		}
		public override void OnEnter()
		{
			var thief = Fsm.GetOwnerDefaultTarget(gameObject);
			if (thief)
			{
				var actor = thief.GetComponent<Actor>();
				var monster = targetObject.Value ? targetObject.Value.GetComponent<Monster>() : null;
				
				if (actor && monster)
				{
					if (monster.data.OnSteal(actor, monster))
					{
						Fsm.Event(succEvent);
					}
					else
					{
						Fsm.Event(failEvent);
					}
				}
			}

			Finish();
		}
	}

}
