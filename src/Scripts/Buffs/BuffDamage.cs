/*
 * Deals one delayed hit and then removes itself: once the buff's count passes hitPoint, it applies
 * either a fixed trap damage of fDamage or a skill hit built from the caster and skill stored in
 * param1 and param2. Hit effects are bound on entry.
 */
using System;
using UnityEngine;

namespace Buffs 
{
	/// <summary>
	/// 伤害 20150623 20160828
	/// </summary> 
	public class BuffDamage : IBuffData {
		public enum eType
		{
			机关伤害,
			技能伤害
		}
		
		[Header("伤害属性")]
		[Tooltip("伤害特效")]
		public BPNode[] hitEffs;
		[Tooltip("打击帧——延迟多久出伤害")]
		public float hitPoint;
		[Tooltip("伤害类型")]
		public eType damageType;
		public DDType subDamageType;//机关伤害子类型
		[Tooltip("可重复伤害-不判定指定技能是否打过对应的怪")]
		public bool rehurt;
		
		[Tooltip("直接伤害：掉血")]
		public float fDamage = 40;
		[Tooltip("技能伤害的修正系数")]
		[Range(0,10)]
		public float fFixedFactor=1;
		
		[Tooltip("指定技能必须在施法中")]
		public bool inCasting = true;
		
		public override void OnEntry(Actor a, BufferBase.BuffRTData rtd)
		{
			base.OnEntry (a, rtd);
			BindEffect(a, hitEffs, false, false);
		}
		
		public override void OnPerFrame(Actor a,BufferBase.BuffRTData rtd )
		{
			base.OnPerFrame(a,rtd);
			// ratio stays 1 here, so the trap damage is fDamage and the skill factor is
			// fFixedFactor unchanged.
			if(rtd.count > hitPoint){
				float ratio = 1;
				switch(damageType){
				case eType.机关伤害:
					//直接伤害
					a.OnTrapDamage(new TrapDamageParam(subDamageType, AState.Empty, Vector3.zero, (int)(fDamage*ratio),FFType.ByMustKill));
					break;
				case eType.技能伤害:
					//技能伤害
					SkillNode sk = rtd.param2 as SkillNode;
					// Without a skill, or when casting is required and has ended, or when the
					// skill already hurt this target and rehurt is off, no damage is dealt but the
					// buff is still removed.
					if(sk){
						if(!inCasting || sk.IsCasting()){
							if(rehurt || !sk.HasHurt(a.gameObject)){
								bool isLock = a.buffLockPos;
								a.buffLockPos = true;//屏蔽位移
								a.OnHurt(new DamageParam(rtd.param1 as GameObject,sk, false, false, null, fFixedFactor*ratio));
								a.buffLockPos = isLock;
							}
						}
					}
					break;
				}
				a.m_Buffer.RemoveBuffer(ID);
			}
		}
	}
}
