/*
 * Raises the actor's temporary deepHurt by fDeepHurt on entry and lowers it by the same field on
 * leave, so fDeepHurt must stay unchanged while active.
 */
using UnityEngine;

namespace Buffs 
{
	/// <summary>
	/// 伤害加深20150703
	/// </summary> 
	public class BuffDeepHurt : IBuffData {
		[Header("(自身所受)伤害加深-x%")]
		[Range(0,1000)]
		public float fDeepHurt = 10;
		public override void OnEntry(Actor a,BufferBase.BuffRTData rtd )
		{
			base.OnEntry (a, rtd);
			a.m_TempAttr.deepHurt += fDeepHurt;
		}
		public override void OnLeave(Actor a,BufferBase.BuffRTData rtd )
		{
			base.OnLeave (a, rtd);
			a.m_TempAttr.deepHurt -= fDeepHurt;
		}
	}
}
