/*
 * While active, turns the holder's next normal-slot skill cast into m_Skill, aimed at the manually
 * locked target, then removes this buff so the swap happens only once.
 */
using System;
using UnityEngine;

namespace Buffs 
{
	public class BuffCanXin : IBuffData {
		[Header("残心-普攻转换为如下技能")]
		public SkillNode m_Skill;
		public override void OnEntry(Actor a, BufferBase.BuffRTData rtd)	{
			base.OnEntry (a, rtd);
			a.funOnCastSkill += OnCastSkill;
		}
		
		public override void OnLeave(Actor a, BufferBase.BuffRTData rtd)	{
			base.OnLeave (a, rtd);
			a.funOnCastSkill -= OnCastSkill;
		}
		
		private void OnCastSkill(Actor a, SkillNode sk){
			Player me = a as Player;
			if(sk.m_SlotType == SkillNode.SlotType.Normal){
				// The normal attack that is starting is broken before curSkill is replaced.
				me.OnSkillBreak ();
				me.curSkill = m_Skill;
				me.curSkill.Cast (a.gameObject, me.smartLock.manualAttakingTarget);
				me.m_Buffer.RemoveBuffer (ID);
			}
		}
	}
}
