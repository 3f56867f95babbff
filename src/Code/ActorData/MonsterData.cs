/*
 * Holds a monster's designer-set tuning and applies it at startup by writing movement, range and
 * anger values into local variables of its PlayMakerFSM, passing several of them through the
 * instance's override data. It also rolls death drops from the leading entries of FlopList and
 * handles theft against FlopListBySteal. MonDataRT records how much of each item has already been
 * stolen from this monster, so repeated thefts stop at the configured cap.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class MonsterData : ActorData
{
		[Header("Monster属性")]
		public MonType monType;
		[Tooltip("战斗属性")]
		public FtAttr FightAttribute;
		[Tooltip("死亡掉落列表")]
		public Node[] FlopList;
		[Tooltip("偷窃掉落列表")]
		public Node[] FlopListBySteal;

		[Serializable]
		public class Node
		{
				[Tooltip("物品")]
				public ItemData item;
				[Tooltip("物品数量(>0数量随机<0固定数量)")]
				public int num;
				[Tooltip("掉落概率")]
				[Range(0, 1)]
				public float rate;
		}

		#region 技能
		[Tooltip("怪物的普攻技能")]
		public SkillNode pugong;
		[Tooltip("怪物的普攻技能")]
		public SkillNode pugong2;
		[Tooltip("怪物的普攻技能")]
		public SkillNode pugong3;
		[Tooltip("怪物的普攻技能")]
		public SkillNode pugong4;
		[Tooltip("怪物的普攻技能")]
		public SkillNode skill1;
		[Tooltip("怪物的普攻技能")]
		public SkillNode skill2;
		[Tooltip("怪物的普攻技能")]
		public SkillNode skill3;
		[Tooltip("怪物的普攻技能")]
		public SkillNode skill4;
		[Tooltip("怪物的普攻技能")]
		public SkillNode skill5;
		[Tooltip("怪物的普攻技能")]
		public SkillNode skillXP;
		#endregion
		

		[Tooltip("AI默认开启")]
		public bool AIActive = true;
		[Tooltip("巡逻速度")]
		public float PatrolSpeed = 5;
		[Tooltip("巡逻半径(以出生点为圆心)")]
		public float PatrolRadius = 3;
		[Tooltip("警戒边境(范围内发起追击)")]
		public float AlertRadius = 6;
		[Tooltip("追击速度")]
		public float PursueSpeed = 8;
		[Tooltip("冲刺速度")]
		public float SprintSpeed = 12;
		[Tooltip("逃离半径")]
		public float ElusionRadius = 4;
		[Tooltip("丢失目标距离")]
		public float LostDis = 10;
		[Tooltip("被攻击后修改目标")]
		public bool ModifyTargetByHit = true;
		[Tooltip("自己释放普攻增加的怒意(释放技能概率)")]
		public float PGAngry = 0.1f;
		[Tooltip("自己被击增加的怒意(释放技能概率)")]
		public float HurtAngry = 0.2f;
		[Tooltip("保底的怒意(释放技能概率)")]
		public float BaseAngry = 0.5f;
		[Tooltip("死亡时碰撞")]
		public bool ccOnDeath = false;
		[Tooltip("有真身(真瞳时显现)")]
		public bool hasZhenShen;

		public override void Init(PlayMakerFSM fsm, object dOver)
		{
				base.Init(fsm, dOver);
				// dOver is expected to be an OverData; each of its methods takes the asset default
				// and returns the value to use.
				OverData oDat = dOver as OverData;

				BaseFun.SetLocalFloat(fsm, "v_WalkSpeed", PatrolSpeed, m_FsmVarIgnoreError);
				BaseFun.SetLocalFloat(fsm, "v_PatrolRadius", oDat.PatrolRadius(PatrolRadius), m_FsmVarIgnoreError);
				BaseFun.SetLocalFloat(fsm, "v_AlertRadius", oDat.AlertRadius(AlertRadius), m_FsmVarIgnoreError);
				BaseFun.SetLocalFloat(fsm, "v_ElusionRadius", ElusionRadius, m_FsmVarIgnoreError);
				BaseFun.SetLocalFloat(fsm, "v_RunSpeed", PursueSpeed, m_FsmVarIgnoreError);
				BaseFun.SetLocalFloat(fsm, "v_SprintSpeed", SprintSpeed, m_FsmVarIgnoreError);
				BaseFun.SetLocalFloat(fsm, "v_LostDis", oDat.LostDis(LostDis), m_FsmVarIgnoreError);

				BaseFun.SetLocalFloat(fsm, "v_angryPG", oDat.PuGongAngry(PGAngry), m_FsmVarIgnoreError);
				BaseFun.SetLocalFloat(fsm, "v_angryHurt", oDat.HurtAngry(HurtAngry), m_FsmVarIgnoreError);
				BaseFun.SetLocalFloat(fsm, "v_angryBase", oDat.BaseAngry(BaseAngry), m_FsmVarIgnoreError);

				// Attack ranges are scaled by 0.707, so a normal attack reaching 4 gives 2.828.
				// With no normal attack the range defaults to 2. Skill range variables are only
				// written for skills that are set.
				BaseFun.SetLocalFloat(fsm, "v_AttakDis", pugong ? pugong.m_GetAttackDis * 0.707f : 2f, m_FsmVarIgnoreError);
				if (skill1)
						BaseFun.SetLocalFloat(fsm, "v_Skill1Dis", skill1.m_GetAttackDis * 0.707f, m_FsmVarIgnoreError);
				if (skill2)
						BaseFun.SetLocalFloat(fsm, "v_Skill2Dis", skill2.m_GetAttackDis * 0.707f, m_FsmVarIgnoreError);
				if (skill3)
						BaseFun.SetLocalFloat(fsm, "v_Skill3Dis", skill3.m_GetAttackDis * 0.707f, m_FsmVarIgnoreError);
				if (skill4)
						BaseFun.SetLocalFloat(fsm, "v_Skill4Dis", skill4.m_GetAttackDis * 0.707f, m_FsmVarIgnoreError);
				if (skill5)
						BaseFun.SetLocalFloat(fsm, "v_Skill5Dis", skill5.m_GetAttackDis * 0.707f, m_FsmVarIgnoreError);
		}

		public void Explode(Monster mon)
		{
				Vector3 pos = mon.myTr.position + Vector3.up;
				// Added to currency drops; level 12 gives sqrt(36) = 6.
				int exlvl = (int)Mathf.Sqrt(3 * mon.level);
				// Only the first count entries of FlopList are rolled.
				int count = mon.m_OverData.GetFlopCount(FlopList.Length);
				for (int i = 0; i < count; i++) {
						var n = FlopList [i];
						// Range(0, 10000) yields 0 to 9999, so a rate of 0.25 passes for 2500 of
						// those values, a 25% chance.
						if (UnityEngine.Random.Range(0, 10000) < n.rate * 10000.0f) {
								// A positive num draws from num/2+1 to num inclusive, so 10 gives
								// 6 to 10.
								int num = (n.num < 0) ? -n.num : UnityEngine.Random.Range(n.num / 2 + 1, n.num + 1);
								if (num > 0) {
										if (n.item.MainType == ItemData.iType.货币类)
												num += exlvl;
										BaseFun.Explode(pos, n.item, BaseFun.GetGainNum(num, n.item));
								}
						}
				}
		}

		public bool OnSteal(Actor thief, Monster mon)
		{
				foreach (var n in FlopListBySteal) {
						// Entries are tried in order, and at most one item is stolen per call.
						if (BaseFun.GetLuckyRate(thief) > (1.0f - n.rate)) {
								var maxCount = (n.num < 0) ? -n.num : n.num;
								// Remaining stock is the cap, the absolute value of num, minus
								// what MonDataRT says was already taken for this item.
								var diffCount = maxCount - mon.dataRT.Query(n.item.ID);
								if (diffCount <= 0)
										continue;
								// A positive num steals between num/5 and num/2 - 1, but at least
								// 1, so 10 gives 2 to 4. The amount is then clamped to the
								// remaining stock.
								var steal = (n.num < 0) ? -n.num : Mathf.Max(1, UnityEngine.Random.Range(n.num / 5, n.num / 2));
								steal = Mathf.Min(steal, diffCount);
								Singleton<Team>.Get.bag.Insert(n.item.ID, BaseFun.GetGainNum(steal, n.item));
								// The bag receives the gain-adjusted amount, while the tally
								// records the raw amount stolen.
								mon.dataRT.Add(n.item.ID, steal);
								return true;
						}
				}
				return false;
		}
}

[Serializable]
public class MonDataRT
{
		/// <summary>
		/// Stolen count per item ID. Query returns 0 for IDs never stolen.
		/// </summary>
		public Dictionary<int, int> m_CountBySteal = new Dictionary<int, int>();

		public int Query(int id)
		{
				return m_CountBySteal.ContainsKey(id) ? m_CountBySteal [id] : 0;
		}

		public void Add(int id, int num)
		{
				if (m_CountBySteal.ContainsKey(id)) {
						m_CountBySteal [id] += num;
				} else {
						m_CountBySteal.Add(id, num);
				}
		}
}
