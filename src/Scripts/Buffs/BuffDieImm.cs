/*
 * While active, raises the holder's damage amplification by fDeepHurt and gives each incoming hurt
 * an fRate percent chance of becoming lethal, with a death effect.
 */
using UnityEngine;
using System;

namespace Buffs 
{
	/// <summary>
	/// 立即死亡  20160622
	/// </summary> 
	public class BuffDieImm : IBuffData {
		[Header("即死-被攻击时x%立即死亡")]
		[Range(0,100)]
		public float fRate = 10;
		[Header("伤害加深x%")]
		[Range(0,1000)]
		public float fDeepHurt = 10;
		[Tooltip("特效节点")]
		public BPNode[] m_DieEff;
		
		public override void OnEntry(Actor a, BufferBase.BuffRTData rtd)
		{
			base.OnEntry (a, rtd);
			a.funOnHurt += DieImm;
			a.m_TempAttr.deepHurt += fDeepHurt;
		}
		
		public override void OnLeave(Actor a, BufferBase.BuffRTData rtd)
		{
			base.OnLeave(a, rtd);
			a.funOnHurt -= DieImm;
			a.m_TempAttr.deepHurt -= fDeepHurt;
		}
		
		private float DieImm(Actor a, Actor killer, float d){
			// The int Range returns 0 to 99, so fRate 0 never triggers and 100 always does.
			if (UnityEngine.Random.Range(0, 100) < fRate) {
				// curHP+1 makes the damage exceed the remaining HP.
				d=a.curHP+1;
				BindEffect(a,m_DieEff,false,false);
			}
			return d;
		}
	}
}
