/*
 * Applies skill damage, or a plain hit when no skill is resolved, to one target. The target is
 * either the object already in hurtObject, hit at once when the state is entered, or any object
 * with the filter tag that causes the selected trigger event on the owner. OnPreprocess decides
 * which trigger callbacks the FSM forwards to this action. OnEnter must resolve the attacking
 * Actor and the skill before any trigger callback, because every hit reads _owner and _skill. Each
 * hit first gets a damage factor from GetFactor, then sends hitEvent.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("1RPG_Action")]
	[Tooltip("对触发的对象使用技能伤害。")]
	public class RPG_SkillDamage : FsmStateAction
	{
		[Tooltip("The type of trigger event to detect.")]
		public TriggerType trigger;

		[UIHint(UIHint.Tag)]
		[Tooltip("Filter by Tag.")]
		public FsmString collideTag;

		[UIHint(UIHint.Variable)]
		public FsmGameObject caster;

		[CheckForComponent(typeof(SkillNode))]
		[UIHint(UIHint.Variable)]
		public FsmObject skill;

		[Tooltip("激活的技能类型.")]
		public ActiveSkill activeSkill;

		[Tooltip("收到伤害的对象")]
		public FsmGameObject hurtObject;

		[UIHint(UIHint.Variable)]
		[Tooltip("Store the GameObject that collided with the Owner of this FSM.")]
		public FsmGameObject storeCollider;

		[ActionSection("特定区域伤害修正")]
		[Tooltip("参考对象.")]
		public FsmOwnerDefault refObj;

		[Tooltip("区域类型.")]
		public Type rangType;

		[Tooltip("半径.")]
		public FsmFloat rangRadius;

		[Tooltip("修正系数.")]
		[HasFloatSlider(0f, 10f)]
		public FsmFloat dFactor;

		[ActionSection("伤害事件")]
		public FsmEvent hitEvent;

		/// <summary>
		/// Attacking Actor, set in OnEnter. It is used by both the skill path and the plain-hit
		/// path.
		/// </summary>
		private Actor _owner;

		/// <summary>
		/// Skill used for hits. When it is null, hits go through _owner.OnHitSomeOne instead of
		/// BaseFun.HitSomeoneBySkill.
		/// </summary>
		private SkillNode _skill;
		/// <summary>
		/// With UseVariable set, these start as unset variable slots. An empty hurtObject makes the
		/// action wait for triggers instead of hitting at once.
		/// </summary>
		public RPG_SkillDamage()
		{
			hurtObject = new FsmGameObject { UseVariable = true };
			rangRadius = new FsmFloat { UseVariable = true };
			dFactor = new FsmFloat { UseVariable = true };
		}

		/// <summary>
		/// Restores the trigger type and tag filter to their defaults and clears the cached actor
		/// and skill. Other fields keep their values.
		/// </summary>
		public override void Reset()
		{
			trigger = TriggerType.OnTriggerEnter;
			collideTag = "Untagged";
			_owner = null;
			_skill = null;
		}

		public override void OnEnter()
		{
			// An explicit caster takes priority. Otherwise the nearest Actor found by
			// GetComponentInParent is used, starting from the FSM owner itself.
			if (caster.Value)
			{
				_owner = caster.Value.GetComponent<Actor>();
			}
			else
			{
				_owner = Owner.GetComponentInParent<Actor>();
			}
			_skill = skill.Value as SkillNode;
			// "next" replaces the skill with its m_Next. If m_Next is null, hits fall back to the
			// plain-hit path.
			if (activeSkill == ActiveSkill.next && _skill)
			{
				_skill = _skill.m_Next;
			}

			// Immediate path: the target is hit once, hitEvent is sent and the action finishes.
			// Without hurtObject, the action stays active and hits come from the trigger handlers
			// below.
			if (hurtObject.Value)
			{
				var factor = GetFactor(hurtObject.Value);

				if (_skill)
				{
					HitSomeoneBySkill(hurtObject.Value, factor);
				}
				else
				{
					_owner.OnHitSomeOne(hurtObject.Value, factor);
				}

				Fsm.Event(hitEvent);
				Finish();
			}
		}

		/// <summary>
		/// Only the handler that matches the selected trigger type is switched on in the FSM.
		/// </summary>
		public override void OnPreprocess()
		{
			if (trigger == TriggerType.OnTriggerEnter)
			{
				Fsm.HandleTriggerEnter = true;
			}

			if (trigger == TriggerType.OnTriggerStay)
			{
				Fsm.HandleTriggerStay = true;
			}

			if (trigger == TriggerType.OnTriggerExit)
			{
				Fsm.HandleTriggerExit = true;
			}
		}

		/// <summary>
		/// All three trigger handlers repeat the same hit sequence. Each one acts only when its own
		/// trigger type is selected and the collider's tag passes BaseFun.IsTag.
		/// </summary>
		public override void DoTriggerEnter(Collider other)
		{
			if (trigger == TriggerType.OnTriggerEnter &&
			    BaseFun.IsTag(other.gameObject.tag, collideTag.Value))
			{
				var factor = GetFactor(other.gameObject);
				if (_skill)
				{
					HitSomeoneBySkill(other.gameObject, factor);
				}
				else
				{
					_owner.OnHitSomeOne(other.gameObject, factor);
				}
				Fsm.Event(hitEvent);
			}
		}

		/// <summary>
		/// Stay is reported on every physics step while the objects overlap, so the damage and
		/// hitEvent repeat for as long as the target stays inside.
		/// </summary>
		public override void DoTriggerStay(Collider other)
		{
			if (trigger == TriggerType.OnTriggerStay &&
			    BaseFun.IsTag(other.gameObject.tag, collideTag.Value))
			{
				var factor = GetFactor(other.gameObject);
				if (_skill)
				{
					HitSomeoneBySkill(other.gameObject, factor);
				}
				else
				{
					_owner.OnHitSomeOne(other.gameObject, factor);
				}
				Fsm.Event(hitEvent);
			}
		}

		public override void DoTriggerExit(Collider other)
		{
			if (trigger == TriggerType.OnTriggerExit &&
			    BaseFun.IsTag(other.gameObject.tag, collideTag.Value))
			{
				var factor = GetFactor(other.gameObject);
				if (_skill)
				{
					HitSomeoneBySkill(other.gameObject, factor);
				}
				else
				{
					_owner.OnHitSomeOne(other.gameObject, factor);
				}
				Fsm.Event(hitEvent);
			}
		}

		public override string ErrorCheck()
		{
			return ActionHelpers.CheckOwnerPhysicsSetup(Owner);
		}

		/// <summary>
		/// When BaseFun.HitSomeoneBySkill returns true, the owning FSM receives "PLAYER_ONDEAD".
		/// storeCollider is written only on this skill path, not on the plain-hit path.
		/// </summary>
		private void HitSomeoneBySkill(GameObject other, float dmgFactor)
		{
			// 对被攻击的进行处理
			if (BaseFun.HitSomeoneBySkill(_owner.gameObject, other, _skill, dmgFactor))
			{
				var fsm =Fsm.Owner as PlayMakerFSM;
				fsm.SendEvent("PLAYER_ONDEAD");
			}

			storeCollider.Value = other;
		}

		/// <summary>
		/// 全修正 returns dFactor at any distance. Inner and Outer compare the target's distance from
		/// refObj with rangRadius and return dFactor inside or outside the radius, otherwise 1.
		/// Example with radius 5, dFactor 2 and Inner: a distance of 3 gives 2, and a distance of
		/// exactly 5 gives 1 because the test is strict. If refObj does not resolve, the result is
		/// 1.
		/// </summary>
		private float GetFactor(GameObject other)
		{
			if (rangType == Type.全修正)
			{
				return dFactor.Value;
			}

			var center = Fsm.GetOwnerDefaultTarget(refObj);
			if (null == center)
				return 1f;
			var distance = Vector3.Distance(center.transform.position, other.transform.position);
			if (rangType == Type.Inner && distance < rangRadius.Value)
			{
				return dFactor.Value;
			}

			if (rangType == Type.Outer && distance > rangRadius.Value)
			{
				return dFactor.Value;
			}

			return 1f;
		}

		public enum Type
		{
			Inner,
			Outer,
			全修正
		}

		/// <summary>
		/// self uses the skill as configured, and next uses that skill's m_Next.
		/// </summary>
		public enum ActiveSkill
		{
			self,
			next
		}

	}
}
