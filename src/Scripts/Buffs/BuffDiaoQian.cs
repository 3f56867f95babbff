/*
 * When a Monster holding this buff is hit, its AI FSM's v_target is set to the attacker, the hit
 * effects play, and three piles of copper coins are scattered, sized by the monster's level.
 */
using System;
using UnityEngine;

namespace Buffs 
{
	/// <summary>
	/// 受击掉钱-20150626
	/// </summary> 
	public class BuffDiaoQian : IBuffData {
		[Header("掉钱-受击掉钱")]
		[Tooltip("掉钱特效")]
		public BPNode[] hitEffs;
		
		public override void OnEntry(Actor a,BufferBase.BuffRTData rtd )
		{
			base.OnEntry (a, rtd);
			a.funOnHitMe += OnHitMe;
		}
		public override void OnLeave(Actor a,BufferBase.BuffRTData rtd )
		{
			base.OnLeave (a, rtd);
			a.funOnHitMe -= OnHitMe;
		}
		
		private void OnHitMe(Actor me, Actor other, SkillNode sk){
			Monster my = me as Monster;
			if (my)
			{
				BaseFun.SetLocalGameObject (my.aiFsm, "v_target", other.gameObject, false);
				
				BindEffect(my, hitEffs, false, false);
				
				Vector3 aPos=my.myTr.position+Vector3.up;
				
				ItemData item=ResMgr.itemMgr.QueryItem(ItemMoneyData.铜钱ID);
				
				int aLv=my.m_FightAttr.m_Level/5;
				// Example: level 50 gives aLv 10 and dLt max(5, 20/3=6) = 6, so each pile is 10
				// plus Random.Range(-6,6) (upper bound excluded), i.e. 4 to 15, floored at 1.
				int dLt=Mathf.Max(5,aLv*2/3);
				
				for(int i=0;i<3;++i){
					BaseFun.Explode(aPos,item,Mathf.Max(1,aLv+UnityEngine.Random.Range(-dLt,dLt)));
				}
			}
			
		}
	}
}
