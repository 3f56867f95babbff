/*
 * Looks up the Actor on the target object and passes the chosen DBuffState to its
 * m_Buffer.RemoveBufferByState, then finishes at once; a missing object or Actor just finishes.
 */
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("0RPG_New")]
	[Tooltip("清空BUFF.")]
	public class RPG_ClearBuff : FsmStateAction
	{	
		
		[RequiredField]
		[Tooltip("检测的对象")]
		public FsmOwnerDefault gameObject;
		
		[Tooltip("清空的状态")]
		public DBuffState m_State;

		public override void OnEnter()
		{			
			var  go = Fsm.GetOwnerDefaultTarget(gameObject);
			if(go)
			{
				Actor actor = go.GetComponent<Actor>();
				if (actor)
				{ 
					actor.m_Buffer.RemoveBufferByState(m_State);
				}
			}
			Finish();
		}
	}
}
