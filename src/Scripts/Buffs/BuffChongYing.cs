/*
 * While active, grants m_ResumeSP on the first hit of each normal-slot attack, as long as the
 * holder carries every buff in m_MyBuff and neither m_bWanRen nor m_bJiRen is set on its talent.
 */
using System;
using UnityEngine;

namespace Buffs 
{
	/// <summary>
	/// 充盈
	/// </summary> 
	public class BuffChongYing : IBuffData {
		[Header("充盈：自身存在下列Buff时，每次普攻回复x点剑意")]
		public IBuffData[] m_MyBuff;//触发所需buff
		public int m_ResumeSP;//每次回复的剑意
		public override void OnEntry(Actor a,BufferBase.BuffRTData rtd )
		{
			base.OnEntry (a, rtd);
			(a as Player).funOnFirstHit += OnFirstHit;
		}
		public override void OnLeave(Actor a,BufferBase.BuffRTData rtd )
		{
			base.OnLeave (a, rtd);
			(a as Player).funOnFirstHit -= OnFirstHit;
		}
		
		private void OnFirstHit(IActor a, IActor other, SkillNode sk){
			Player me = a as Player;
			if(sk.m_SlotType == SkillNode.SlotType.Normal && CheckConditions(a as Actor) && !(me.m_JYTalent.m_bWanRen || me.m_JYTalent.m_bJiRen)){
				me.m_JYTalent.AddSP (m_ResumeSP);
			}
		}
		
		/// <summary>
		/// An empty m_MyBuff array passes this check, so SP is then granted on every qualifying
		/// hit.
		/// </summary>
		private bool CheckConditions(Actor me){
			foreach(IBuffData bf in m_MyBuff){
				if(!me.m_Buffer.ContainBuffer(bf)){
					return false;
				}
			}
			return true;
		}
	}
}
