/*
 * Resolves the owner-default target and writes it into storeObject, which is null if none
 * resolves. It then finishes, with no panel or control change made here.
 */
using UnityEngine;
using HutongGames.PlayMaker;


namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("1RPG_Action")]
	[Tooltip("显示或者隐藏摇杆、技能、角色状态面板，以获取或释放对角色的人为控制。")]
	public class RPG_SetCurPlayer : FsmStateAction
	{	
		
		public FsmOwnerDefault gameObject;
		
		public FsmGameObject storeObject;
		
		public override void OnEnter()
		{			
			GameObject go = this.Fsm.GetOwnerDefaultTarget (gameObject);
			storeObject.Value = go;
			Finish();
		}
		
	}
}
