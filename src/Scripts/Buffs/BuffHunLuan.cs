/*
 * Sets the global ResMgr.reverseJoy while a player carries this buff and clears it on leave; other
 * actors are left unaffected.
 */
using UnityEngine;

namespace Buffs 
{
	public class BuffHunLuan : IBuffData {
		[Header("混乱-操作反向")]
		public string m_;
		
		public override void OnEntry(Actor a,BufferBase.BuffRTData rtd )
		{
			base.OnEntry (a, rtd);
			if(a is Player){
				ResMgr.reverseJoy = true;
			}
		}
		
		public override void OnLeave(Actor a,BufferBase.BuffRTData rtd )
		{
			base.OnLeave (a, rtd);
			if(a is Player){
				ResMgr.reverseJoy = false;
			}
		}
	}
}
