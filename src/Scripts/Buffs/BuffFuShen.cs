/*
 * Marks the player as possessing the GameObject in param1: entry hides that target and turns off
 * its AI, and leave places it one unit behind the player, facing the same way, then shows it and
 * turns its AI back on.
 */
using UnityEngine;

namespace Buffs 
{
	/// <summary>
	/// 附身
	/// </summary> 
	public class BuffFuShen : IBuffData {
		[Header("附身-僵尸动作，不可攻击")]
		public bool m_占位;
		public override void OnEntry(Actor a,BufferBase.BuffRTData rtd )
		{
			base.OnEntry(a,rtd);
			(a as Player).IsFuShen = true;
			GameObject fushenTarget=rtd.param1 as GameObject;
			Actor ac = fushenTarget.GetComponent<Actor>();
			ac.OnHide(true);
			ac.SetAI(false, true);
		}
		
		public override void OnLeave(Actor a,BufferBase.BuffRTData rtd )
		{
			base.OnLeave(a,rtd);
			(a as Player).IsFuShen = false;
			
			GameObject fushenTarget=rtd.param1 as GameObject;
			fushenTarget.transform.position=a.myTr.position + a.myTr.rotation * Vector3.back;
			fushenTarget.transform.rotation=a.myTr.rotation;
			Actor ac = fushenTarget.GetComponent<Actor>();
			ac.OnHide(false);
			ac.SetAI(true, true);
		}
	}
}
