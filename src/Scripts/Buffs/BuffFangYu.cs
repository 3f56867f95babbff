/*
 * On entry adds m_Factor percent of the actor's current def to temporary def, e.g. def 200 and -25
 * gives -50, and stores that amount in paramRT so leave removes exactly it.
 */
using System;
using UnityEngine;

namespace Buffs 
{
	/// <summary>
	/// 防御
	/// </summary> 
	public class BuffFangYu : IBuffData {
		[Header("防御-用自身防御x%修正")]
		[Range(-100,100)]
		public float m_Factor;
		public override void OnEntry(Actor a,BufferBase.BuffRTData rtd )
		{
			base.OnEntry (a, rtd);
			rtd.paramRT = (int)(a.def * m_Factor / 100);
			a.m_TempAttr.def += (int)rtd.paramRT;
		}
		
		public override void OnLeave(Actor a,BufferBase.BuffRTData rtd )
		{
			base.OnLeave (a, rtd);
			a.m_TempAttr.def -= (int)rtd.paramRT;
		}
	}
}
