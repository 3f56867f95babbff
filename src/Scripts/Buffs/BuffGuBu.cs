/*
 * While active, ties a slow and a damage reduction to the Player's m_bWanRen talent flag, checked
 * every frame and on data refresh. When the flag turns on, movement speed is scaled down and
 * ignoreHurt is raised. When the flag turns off or the buff leaves, speed, ignoreHurt and fstate
 * are reset. _bInSpeeding records whether the effect is applied, so each transition runs once.
 */
using UnityEngine;

namespace Buffs 
{
	/// <summary>
	/// 固步-降低移动速度y%，减免伤害x%-20160623:立即死亡，与固步冲突
	/// </summary> 
	public class BuffGuBu : IBuffData {
		[Header("固步-降低移动速度y%减免伤害x%")]
		[Tooltip("降低移动速度x%")]
		[Range(0,100)]
		public float m_SlowSpeed=50;
		[Tooltip("减免伤害x%")]
		[Range(0,100)]
		public float m_IgnoreDamage;
		public bool m_bModifyAni;
		
		private bool _bInSpeeding=false;
		
		public override void OnEntry(Actor a,BufferBase.BuffRTData rtd )
		{
			base.OnEntry (a, rtd);
			_bInSpeeding =false;
		}
		public override void OnFixedData(Actor a)
		{
			base.OnFixedData(a);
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
			a.m_TempAttr.ignoreHurt = 0;
			a.fstate = FState.None;
			
			a.m_TempAttr.gbSpeed = 1f;
			a.OnSpeedRestore(m_bModifyAni);
			a.m_Buffer.FixedData ();
			_bInSpeeding = false;
		}
		
		private void FixedData(Actor a){
			if((a as Player).m_JYTalent.m_bWanRen && !_bInSpeeding){
				_bInSpeeding = true;
				
				// m_SlowSpeed 50 gives a multiplier of 0.5, and 0 leaves speed unchanged.
				a.m_TempAttr.gbSpeed = (100f - m_SlowSpeed) / 100f;
				a.OnSpeed(a.m_TempAttr.gbSpeed, m_bModifyAni);//移动速度降低
				// ignoreHurt is only ever raised here, so a larger reduction that is already set
				// is kept.
				if(a.m_TempAttr.ignoreHurt < m_IgnoreDamage){
					a.m_TempAttr.ignoreHurt = m_IgnoreDamage;
					// A full 100 reduction also makes the actor invulnerable.
					if(m_IgnoreDamage == 100){
						a.fstate = FState.无敌;
					}
				}
			}else if(_bInSpeeding && !(a as Player).m_JYTalent.m_bWanRen){
				_bInSpeeding = false;
				a.m_TempAttr.ignoreHurt = 0;
				a.fstate = FState.None;
				
				a.m_TempAttr.gbSpeed = 1f;
				a.OnSpeedRestore(m_bModifyAni);
			}
		}
	}
}
