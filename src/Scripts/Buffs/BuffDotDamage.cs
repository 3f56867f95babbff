/*
 * Applies damage in ticks: each frame it checks whether more than dot times the interval scale in
 * paramRT has passed since the last tick, then damages by DType from iDamage, the stored skill and
 * caster, the stored dart data, or a share of max HP. Entry tints the actor and leave restores the
 * tint.
 */
using UnityEngine;

namespace Buffs 
{
	/// <summary>
	/// 持续伤害 20150703
	/// </summary> 
	public class BuffDotDamage : IBuffData {
		public enum DType{ 
			流血伤害,
			技能伤害,
			暗器伤害,
			燃烧伤害
		};
		public enum eState{
			Empty = -1,
			Hit = 50,
			HitDown = 85,
			HitFly = 90
		};
		[Header("伤害属性")]
		[Tooltip("叠加颜色")]
		public Color effColor = Color.green;
		[Tooltip("掉血")]
		public AudioClip dotSound;
		public float dot=0.6f;
		public bool atOnce;
		[Tooltip("固定伤害")]
		public int iDamage;
		[Header("伤害配置")]
		[Tooltip("受击状态")]
		public eState hitState = eState.Empty;
		[Tooltip("伤害类型")]
		public DType dType = DType.技能伤害;	
		[Tooltip("技能伤害的修正系数")]
		[Range(0,10)]
		[Space(5)]
		public float fFixedFactor=1;//技能伤害的修正系数
		
		public override void OnEntry (Actor a, BufferBase.BuffRTData rtd){
			base.OnEntry(a, rtd);
			//立即触发
			if(atOnce){
				// Presetting the count to dot brings the first tick forward by one interval.
				rtd.SetCount(dot);
			}
			// paramRT scales the tick interval; only the burning type changes it.
			rtd.paramRT = 1f;
			if (effColor != Color.clear && !BaseFun.HasDuState(a))
			{
				a.m_Buffer.ChangeColor(effColor);
			}
			if (dType == DType.燃烧伤害){
				a.m_Buffer.RemoveBufferByState(DBuffState.冰冻);//燃烧时去除冰冻buff
			}
			
		}
		
		public override void OnLeave(Actor a, BufferBase.BuffRTData rtd){
			base.OnLeave(a,rtd);
			if (effColor != Color.clear && !BaseFun.HasDuState(a))
			{
				a.m_Buffer.RestoreColor();
			}
		}
		
		public override void OnPerFrame(Actor a,BufferBase.BuffRTData rtd ){
			base.OnPerFrame (a, rtd);
			if(rtd.count - rtd.refcount > dot*(float)rtd.paramRT)
			{
				if ( Team.Get.player == a )
				{
					a.ads.PlayOneShot(dotSound);
				}
				rtd.refcount=rtd.count;
				switch (dType) {
				case DType.流血伤害:
					if(!a.m_Buffer.ContainSState(DBuffState.冰冻))
						a.OnTrapDamage(new TrapDamageParam(DDType.肉体伤害,AState.Empty, Vector3.zero, iDamage,FFType.ByEnemy));
					break;
				case DType.技能伤害:
					SkillNode sk = rtd.param2 as SkillNode;
					Actor caster = (rtd.param1 as GameObject).GetComponent<Actor> ();
					// Skill damage is raised to at least 1 so a tick never deals zero.
					int intDamage = sk.GetDamage (caster, a, fFixedFactor, null);
					if (intDamage < 1)
					{
						intDamage = 1;
					}
					a.OnTrapDamage(new TrapDamageParam(DDType.肉体伤害, (AState)hitState, Vector3.zero, intDamage,FFType.ByEnemy));
					break;
				case DType.暗器伤害:
					ItemDartData hmd = rtd.param2 as ItemDartData;
					hmd.DamageApply (a, ItemDartData.HitState.None);
					break;
				case DType.燃烧伤害:
					// Faster movement shortens the burn interval: at rest the scale is 1, at speed
					// 4.5 it is 0.625, and from 9 up it stays 0.25 because Mathf.Lerp clamps.
					rtd.paramRT = Mathf.Lerp(1f,0.25f,(a.velocity.magnitude)/9f);
					if(!a.m_Buffer.ContainSState(DBuffState.冰冻))
						a.OnTrapDamage(new TrapDamageParam(DDType.肉体伤害, AState.Empty, Vector3.zero, (int)(a.maxHP * fFixedFactor),FFType.ByEnemy));//按比例掉血
					break;
				}
				
				
			}
		}
		
	}
}
