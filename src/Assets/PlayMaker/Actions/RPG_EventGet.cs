/*
 * Copies the event ID configured on the target's SP_Event component into eventVar, then finishes.
 */
using ActionSP;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("0RPG_New")]
	[Tooltip("获取SP_Event中配置的事件ID.")]
	public class RPG_EventGet : FsmStateAction
	{
		[Tooltip("配置所在的GameObject")]
		[RequiredField]
		public FsmOwnerDefault gameObject;

		[Tooltip("事件ID存放变量")]
		[UIHint(UIHint.Variable)]
		public FsmInt  eventVar;

		public override void OnEnter()
		{

			GameObject go = this.Fsm.GetOwnerDefaultTarget(this.gameObject);
			if (go == null)
			{
				Finish();
				return;
			}

			SP_Event sp_event = go.GetComponent<SP_Event>();

			// Without the component, eventVar keeps its previous value; the action still finishes.
			if (sp_event)
			{
				eventVar.Value = sp_event.m_Event;
			}
           

			Finish();
		}
        
	}
}
