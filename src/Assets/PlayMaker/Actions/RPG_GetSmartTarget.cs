/*
 * Picks a target for the owning Actor by its runtime type (Role, Apc or Monster), writes it to
 * storeObject and sends getEvent whenever storeObject then holds an object. OnEnter chooses the
 * matching handler once, stores it in fun and runs it at once; OnUpdate runs it again each frame.
 * When everyFrame is false the action finishes after that first run.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("1RPG_Action")]
	[Tooltip("获取目标.")]
	public class RPG_GetSmartTarget : FsmStateAction
	{
		[RequiredField, Tooltip("源对象.")]
		public FsmOwnerDefault gameObject;

		[Tooltip("检测半径.")]
		public FsmFloat radius = 6;

		[Tooltip("目标类型.")]
		public TarType targetType;

		[Tooltip("忽略昏睡对象.")]
		public FsmBool ignoreSleep = true;

		[Tooltip("存储获取的目标对象.")]
		[UIHint(UIHint.Variable)]
		public FsmGameObject storeObject;

		[Tooltip("获取成功事件.")]
		public FsmEvent getEvent;

		[Tooltip("每帧检测.")]
		public FsmBool everyFrame = true;

		[Tooltip("新对象为空时保留老对象.")]
		public FsmBool keepIfNull = true;

		private Actor myActor;

		/// <summary>
		/// Stays null when the owner is none of the three actor types, so neither call does
		/// anything.
		/// </summary>
		private System.Action fun;

		public override void OnEnter()
		{
			myActor = Fsm.GetOwnerDefaultTarget(gameObject).GetComponent<Actor>();
			if (myActor is Role)
			{
				fun = GetPlayerTarget;
				GetPlayerTarget();
			}
			else if (myActor is Apc)
			{
				fun = GetApcTarget;
				GetApcTarget();
			}
			else if (myActor is Monster)
			{
				fun = GetMonsterTarget;
				GetMonsterTarget();
			}

			if (!everyFrame.Value)
			{
				Finish();
			}
		}

		public override void OnUpdate()
		{
			fun?.Invoke();
		}

		private void GetPlayerTarget()
		{
			var role = myActor as Role;
			if (role && role.smartLock != null)
			{
				GameObject obj = null;
				if (targetType == TarType.attacking)
				{
					obj = role.smartLock.manualAttakingTarget;
					// The manual target is cleared once read, so each one is handed over only
					// once.
					role.smartLock.manualAttakingTarget = null;
				}
				else if (targetType == TarType.smart)
				{
					obj = role.smartLock.SmartTarget(radius.Value, ignoreSleep.Value);
				}

				if (obj)
				{
					storeObject.Value = obj;
				}
				else if(!keepIfNull.Value)
				{
					storeObject.Value = null;
				}
				else
				{
					// With keepIfNull, the old target survives only if it has an Actor, is alive
					// and not in 昏睡, and, when tagged Ghost, only while Team.Get.zhentong is true.
					var actor = storeObject.Value ? storeObject.Value.GetComponent<Actor>() : null;
					if (!actor || actor.IsDead() || actor.m_Buffer.ContainSState(DBuffState.昏睡))
					{
						storeObject.Value = null;
					}
					else if (actor.tag == TagDef.Ghost && !Team.Get.zhentong)
					{
						storeObject.Value = null;
					}
				}

				// This also fires for a target kept from an earlier run.
				if (storeObject.Value)
				{
					Fsm.Event(getEvent);
				}
			}
		}

		private void GetMonsterTarget()
		{
			var monster = myActor as Monster;
			if (monster)
			{
				if (targetType == TarType.resume)
				{
					GameObject obj = BaseFun.GetWeakest(myActor, TagDef.Monster, radius.Value);
					// Falls back to the monster itself, so the resume type always stores an
					// object.
					storeObject.Value = obj != null ? obj : myActor.gameObject;
				}

				if (storeObject.Value)
				{
					Fsm.Event(getEvent);
				}
			}
		}

		private void GetApcTarget()
		{
			var apc = myActor as Apc;
			if (apc)
			{
				if (targetType == TarType.smart)
				{
					// A null result clears the stored target here; keepIfNull is not checked.
					storeObject.Value = BaseFun.GetWeakest(myActor, TagDef.Monster, radius.Value);
				}

				if (storeObject.Value)
				{
					Fsm.Event(getEvent);
				}
			}
		}
	}
}
