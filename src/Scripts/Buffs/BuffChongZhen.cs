/*
 * Keeps a player's m_JYTalent.m_IgnoreDef at no less than m_IgnoreDef while m_bWanRen is set, and
 * at zero otherwise, rechecking on fixed-data refresh and every frame; on leave it clears the
 * value and asks the actor's buffer to recompute fixed data.
 */
using UnityEngine;

namespace Buffs 
{
	/// <summary>
	/// 重阵-无视对方y%防御
	/// </summary> 
	public class BuffChongZhen : IBuffData {
		[Header("重阵-无视敌方防御x%")]
		[Range(0,100)]
		public float m_IgnoreDef = 10;
		
		public override void OnFixedData(Actor a)
		{
			base.OnFixedData (a);
			FixedData (a);
		}
		public override void OnPerFrame(Actor a,BufferBase.BuffRTData rtd )
		{
			base.OnPerFrame (a, rtd);
			FixedData (a);
		}
		public override void OnLeave(Actor a, BufferBase.BuffRTData rtd)
		{
			base.OnLeave (a, rtd);
			(a as Player).m_JYTalent.m_IgnoreDef = 0;
			a.m_Buffer.FixedData ();
		}
		
		private void FixedData(Actor a){
			Player me = a as Player;
			if(me.m_JYTalent.m_bWanRen){
				if(me.m_JYTalent.m_IgnoreDef < m_IgnoreDef)
					me.m_JYTalent.m_IgnoreDef = m_IgnoreDef;
			}else{
				me.m_JYTalent.m_IgnoreDef = 0;
			}
		}
	}
}
