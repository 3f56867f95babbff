/*
 * Adds fDamageUp to the actor's temporary upDamage on entry and subtracts the same amount on
 * leave, so several active copies add up and each leave undoes only its own share.
 */
using UnityEngine;

namespace Buffs 
{
	/// <summary>
	/// 增加伤害20150704
	/// </summary> 
	public class BuffDamageUp : IBuffData {
		[Header("伤害增益-增加伤害x%")]
		[Range(0,1000)]
		public float fDamageUp = 10;
		public override void OnEntry(Actor a,BufferBase.BuffRTData rtd )
		{
			base.OnEntry (a, rtd);
			a.m_TempAttr.upDamage += fDamageUp;
		}
		public override void OnLeave(Actor a,BufferBase.BuffRTData rtd )
		{
			base.OnLeave (a, rtd);
			a.m_TempAttr.upDamage -= fDamageUp;
		}
	}
}
