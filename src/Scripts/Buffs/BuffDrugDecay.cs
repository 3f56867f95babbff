/*
 * Lowers the actor's temporary drugFactor by factor tenths on entry and restores it on leave; the
 * default 3 subtracts 0.3, and dividing by 10.0f keeps the result from truncating to zero.
 */
using System;
using UnityEngine;

namespace Buffs 
{
	/// <summary>
	/// 药效衰减
	/// </summary> 
	public class BuffDrugDecay : IBuffData {
		[Header("药效衰减-连续吃药药效衰减x层(减法)")]
		[Range(1,10)]
		public int factor = 3;
		
		public override void OnEntry(Actor a,BufferBase.BuffRTData rtd )
		{
			base.OnEntry (a, rtd);
			a.m_TempAttr.drugFactor -= factor/10.0f;
		}
		
		public override void OnLeave(Actor a,BufferBase.BuffRTData rtd )
		{
			base.OnLeave (a, rtd);
			a.m_TempAttr.drugFactor += factor/10.0f;
		}
	}
}
