/*
 * While active, whenever the holder takes trap damage of type damageType, spawns a copy of callFsm
 * and sets the FSM variable named by m_SetOwner to the holder's GameObject.
 */
using UnityEngine;
using System;

namespace Buffs 
{
	/// <summary>
	/// 受机关伤害回调给fsm
	/// </summary> 
	public class BuffFsmByTrap : IBuffData {
		
		public PlayMakerFSM callFsm;
		[Header("被指定类型伤害时回调给fsm")]
		public DDType damageType=DDType.无;
		public string m_SetOwner="v_caster";
		
		public override void OnEntry(Actor a,BufferBase.BuffRTData rtd )
		{
			base.OnEntry (a, rtd);
			a.funOnTrapDamage += OnTrapDamage;
		}
		
		public override void OnLeave(Actor a,BufferBase.BuffRTData rtd )
		{
			base.OnLeave (a, rtd);
			a.funOnTrapDamage -= OnTrapDamage;
		}
		
		private void OnTrapDamage(Actor a, TrapDamageParam tdp){
			// Any other damage type is ignored, and no FSM is created.
			if(tdp.dDType==damageType){
				PlayMakerFSM obj = UnityEngine.Object.Instantiate(callFsm);
				PlayMakerFSM objChild = obj.GetComponent<PlayMakerFSM> ();
				if (objChild)
				{
					BaseFun.SetLocalGameObject (objChild, m_SetOwner, a.gameObject,false);
				}
			}
		}
	}
}
