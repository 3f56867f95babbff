/*
 * While active, each time the holder hits another actor, optionally filtered by one skill or by a
 * state on the target, it rolls m_Factor percent. On success it spawns a copy of the configured
 * PlayMaker FSM, writes the attacker, the victim and the skill into its local variables, and sends
 * eventName to it.
 */
using UnityEngine;
using System;

namespace Buffs 
{
	/// <summary>
	/// 装备状态Buff，命中敌方时-通知给fsm-20170127
	/// </summary> 
	public class BuffEquip_OnHitOther : IBuffData {
		
		[Header("装备Buff-攻击到敌人")]
		public LimitType m_限定状态=LimitType.无;
		[Tooltip("指定技能攻击到敌人")]//亦即，装备触发的攻击技能
		public SkillNode m_Skill;//指定技能状态
		[Tooltip("敌人身上有指定状态")]
		public DBuffState m_dbState=DBuffState.无;//指定人身状态
		[Tooltip("命中概率:命中后通知fsm")]
		[Range(0,100)]
		public float m_Factor;//命中概率
		[Tooltip("命中后续处理fsm")]
		public PlayMakerFSM fsm;
		
		public string eventName = "PLAYER_ONHIT";
		
		public enum LimitType{
			无,
			限定技能,
			限定状态
		}
		
		public override void OnEntry(Actor a, BufferBase.BuffRTData rtd)	{
			base.OnEntry (a, rtd);
			a.funOnHitOther += OnHitOther;
		}
		
		public override void OnLeave(Actor a, BufferBase.BuffRTData rtd)	{
			base.OnLeave (a, rtd);
			a.funOnHitOther -= OnHitOther;
		}
		
		private void OnHitOther(Actor killer, Actor other, SkillNode sk){
			
			// The int Range yields 0 to 99, so m_Factor 0 never fires and 100 always does.
			if(CheckLimit(killer, other, sk) && UnityEngine.Random.Range(0, 100)<m_Factor){
				// A fresh instance per trigger keeps each hit's variables apart from the prefab
				// and from other hits.
				GameObject obj = GameObject.Instantiate (fsm.gameObject);
				PlayMakerFSM child = obj.GetComponent<PlayMakerFSM> ();
				
				BaseFun.SetLocalGameObject (child, "v_killer", killer.gameObject,false);
				BaseFun.SetLocalGameObject (child, "v_wounded", other.gameObject,false);
				BaseFun.SetLocalObject(child, "v_casterskill", sk, false);
				
				child.SendEvent (eventName);
			}
		}
		private bool CheckLimit(Actor killer, Actor other, SkillNode sk){
			switch(m_限定状态){
				case LimitType.限定技能:
					return sk.ID==m_Skill.ID;
				case LimitType.限定状态:
					return other.m_Buffer.ContainSState(m_dbState);
				// LimitType.无 applies no filter.
				default:
					return true;
			}
		}
		
	}
}
