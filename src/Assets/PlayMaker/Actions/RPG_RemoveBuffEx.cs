/*
 * Removes one buff from the target, choosing the buff store by m_BuffType and the removal key by
 * useSharedID. 普通buff goes through the Actor's m_Buffer and 永久buff through the Role's
 * m_LastingBuffer. The buff to remove comes from the FsmObject variable, read as IBuffData. Any
 * other BuffType value removes nothing, and the action always finishes in the same frame.
 */
using HutongGames.PlayMaker;
using Buffs;


namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("0RPG_New")]
	[Tooltip("移除BUFF.")]
	public class RPG_RemoveBuffEx : FsmStateAction
	{	
		
		[RequiredField]
		[Tooltip("检测的对象")]
		public FsmOwnerDefault gameObject;
		
		[Tooltip("buff类型")]
		public BuffType m_BuffType;
		
		[Tooltip("移除的Buff")]
		public FsmObject m_RemoveBuff = new FsmObject{UseVariable = true};
		
		[Tooltip("使用共享ID")]
		public FsmBool useSharedID = new FsmBool{UseVariable = true};

		public override void OnEnter()
		{			
			var  go = Fsm.GetOwnerDefaultTarget(gameObject);
			if(go)
			{
				// The cast happens before the branch, so the same buff data drives both the Actor
				// and the Role paths.
				var b = m_RemoveBuff.Value as IBuffData;
				switch(m_BuffType)
				{
					//普通buff
					case BuffType.普通buff:
						Actor actor = go.GetComponent<Actor>();
						if (actor)
						{
							// With useSharedID set, m_SharedID is passed; otherwise the buff's own
							// ID is passed.
							if(useSharedID.Value)
							{
								actor.m_Buffer.RemoveBufferBySharedID(b.m_SharedID);
							}
							else
							{ 
								actor.m_Buffer.RemoveBuffer(b.ID);
							}
						}
						break;
					
					//永久buff
					case BuffType.永久buff:
						Role role = go.GetComponent<Role>();
						if(role)
						{
							if(useSharedID.Value)
							{
								role.m_LastingBuffer.RemoveBufferBySharedID(b.m_SharedID);
							}
							else
							{ 
								role.m_LastingBuffer.RemoveBuffer(b.ID);
							}
						}
						break;
				}
			}
			Finish();
		}
	}
}
