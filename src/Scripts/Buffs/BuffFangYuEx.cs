/*
 * On entry, adds m_Factor percent of the caster's defense to the holder's temporary defense. The
 * caster comes from rtd.param1, and the amount is stored in rtd.paramRT so OnLeave subtracts
 * exactly that amount.
 */
using System;
using UnityEngine;

namespace Buffs 
{
	public class BuffFangYuEx : IBuffData {
		[Header("防御Ex-用施法者防御x%修正")]
		[Range(-100,100)]
		public float m_Factor;
		public override void OnEntry(Actor a,BufferBase.BuffRTData rtd )
		{
			base.OnEntry (a, rtd);
			GameObject obj = rtd.param1 as GameObject;
			Actor caster = obj ? obj.GetComponent<Actor> () : null;
			if(caster){
				// The result truncates but is never zero: caster def 30 at -2% gives -0.6, which
				// truncates to 0 and is clamped to -1.
				rtd.paramRT = m_Factor < 0 ? Mathf.Min((int)(caster.def * m_Factor / 100), -1) : Mathf.Max((int)(caster.def * m_Factor / 100), 1);
				a.m_TempAttr.def += (int)rtd.paramRT;
			}
		}
		
		public override void OnLeave(Actor a,BufferBase.BuffRTData rtd )
		{
			base.OnLeave (a, rtd);
			if(rtd.paramRT != null){
				a.m_TempAttr.def -= (int)rtd.paramRT;
				rtd.paramRT = null;
			}
		}
	}
}
