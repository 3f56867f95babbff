/*
 * Holds an actor's shared settings as a ScriptableObject: id, name, ability flags, spawn FSM,
 * effects, which hit reactions apply and what it resists. Init clears the FSM's v_target variable,
 * and InitWalkSpeed restores the actor's speed. OverData lets one placed actor override parts of
 * that data. Each accessor returns either the shared value or the override, chosen by a switch
 * flag, a positive or non-negative check, or a multiplier.
 */
using UnityEngine;
using System;

public class ActorData : ScriptableObject
{
		public enum MonType
		{
				普通,
				/// <summary>
				/// 小怪 shares 普通's value 0, so the two compare equal and either name may appear when
				/// the value is printed.
				/// </summary>
				小怪 = 普通,
				精英,
				Boss
		}

		[Flags]
		public enum BitFlags
		{
				无 = 0,
				拥有背击能力 = 1
		}

		[Header("Actor属性")]
		[Tooltip("ID")]
		public int ID;
		[Tooltip("名字")]
		public string Name;
		[Tooltip("能力标记")]
		public BitFlags m_Bits;

		[Space(8)]
		[Tooltip("出生时创建的FSM")]
		public PlayMakerFSM bornFSM;
		[Tooltip("出生特效")]
		public BPNode m_BornSE = new BPNode();
		[Tooltip("死亡特效")]
		public BPNode m_DeathSE = new BPNode();
		[Tooltip("受击特效")]
		public BPNode m_HurtSE = new BPNode();

		[Space(8)]
		[Tooltip("可被击")]
		public bool canHit = true;
		[Tooltip("可被击退")]
		public bool canHitBack = true;
		[Tooltip("可被击倒")]
		public bool canHitDown = true;
		[Tooltip("可被击飞")]
		public bool canHitFly = true;

		[Space(8)]
		[Tooltip("免疫buff")]
		public KBuffer[] m_ResistBuff;
		[Tooltip("伤害抗性")]
		public KDamage[] m_ResistDamage;
		[Tooltip("免疫异常状态")]
		public KState[] m_ResistState;

		[Tooltip("FSM变量不存在时不报错")]
		public bool m_FsmVarIgnoreError;

		// 把数据写入角色的FSM变量
		public virtual void Init(PlayMakerFSM fsm, object overData)
		{
				if (fsm) {
						// A null fsm is skipped; otherwise the target variable is cleared, with
						// m_FsmVarIgnoreError passed along.
						BaseFun.SetLocalGameObject(fsm, "v_target", null, m_FsmVarIgnoreError);
				}
		}

		// 恢复角色的移动速度
		public virtual void InitWalkSpeed(PlayMakerFSM fsm)
		{
				Actor a = fsm.GetComponent<Actor>();
				if (a) {
						a.OnSpeedRestore(false);
				}
		}

		/// <summary>
		/// 场景中单个角色对数据的覆写
		/// </summary>
		[Serializable]
		public class OverData
		{
				[Tooltip("覆写AI开关")]
				public bool m_OverAI;
				[Tooltip("AI开启")]
				public bool m_AIActive = true;
				[Tooltip("覆写怪物类型")]
				public bool m_OverMonType;
				[Tooltip("怪物类型")]
				public MonType m_MonType;
				[Tooltip("覆写被攻击后修改目标")]
				public bool m_OverModifyTarget;
				[Tooltip("被攻击后修改目标")]
				public bool m_ModifyTargetByHit = true;
				[Tooltip("播放出生动作")]
				public bool m_BornAction = true;

				[Tooltip("巡逻半径(<=0不覆写)")]
				public float m_PatrolRadius;
				[Tooltip("警戒边境(<=0不覆写)")]
				public float m_AlertRadius;
				[Tooltip("丢失目标距离(<=0不覆写)")]
				public float m_LostDis;
				[Tooltip("普攻怒意(<0不覆写)")]
				public float m_PuGongAngry = -1;
				[Tooltip("被击怒意(<0不覆写)")]
				public float m_HurtAngry = -1;
				[Tooltip("保底怒意(<0不覆写)")]
				public float m_BaseAngry = -1;

				[Tooltip("血量系数")]
				public float m_HpFactor = 1;
				[Tooltip("经验系数")]
				public float m_ExpFactor = 1;
				[Tooltip("炁系数")]
				public float m_QiFactor = 1;
				[Tooltip("掉落项数量(<0全部)")]
				public int m_FlopCount = -1;

				/// <summary>
				/// m_AIActive counts only when m_OverAI is set; otherwise the caller's value passes
				/// through.
				/// </summary>
				public bool AiActive(bool v)
				{
						return m_OverAI ? m_AIActive : v;
				}

				public MonType MonsterType(MonType v)
				{
						return m_OverMonType ? m_MonType : v;
				}

				public bool ModifyTargetByHit(bool v)
				{
						return m_OverModifyTarget ? m_ModifyTargetByHit : v;
				}

				public bool BornAction()
				{
						return m_BornAction;
				}

				public float PatrolRadius(float v)
				{
						// Zero or negative keeps the shared radius: 0 passes v through, while 5
						// replaces it.
						return m_PatrolRadius > 0 ? m_PatrolRadius : v;
				}

				public float AlertRadius(float v)
				{
						return m_AlertRadius > 0 ? m_AlertRadius : v;
				}

				public float LostDis(float v)
				{
						return m_LostDis > 0 ? m_LostDis : v;
				}

				public float PuGongAngry(float v)
				{
						// Unlike the radii, 0 is a valid override here; only the default -1 or
						// below keeps v.
						return m_PuGongAngry >= 0 ? m_PuGongAngry : v;
				}

				public float HurtAngry(float v)
				{
						return m_HurtAngry >= 0 ? m_HurtAngry : v;
				}

				public float BaseAngry(float v)
				{
						return m_BaseAngry >= 0 ? m_BaseAngry : v;
				}

				public float HpFactor(float dcFactor)
				{
						// Scales the given difficulty factor: 1.5 with m_HpFactor 2 gives 3.
						return dcFactor * m_HpFactor;
				}

				public float GetExp(int exp)
				{
						return exp * m_ExpFactor;
				}

				public int GetQi(int qi)
				{
						// Rounds to the nearest int: 10 with factor 0.25 gives 2.5, which
						// Mathf.RoundToInt takes to the even 2.
						return Mathf.RoundToInt(qi * m_QiFactor);
				}

				public int GetFlopCount(int count)
				{
						// A negative limit keeps all; otherwise it caps: a limit of 2 on 5 gives
						// 2, and a limit of 8 on 5 gives 5.
						return m_FlopCount < 0 ? count : Mathf.Min(m_FlopCount, count);
				}
		}
}
