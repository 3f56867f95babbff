/*
 * Groups the actions for carrying data into a later playthrough: save, load, check, and apply.
 * Most delegate straight to static Record methods. The bag and attribute apply actions pass Finish
 * as a callback, so the state completes only when Record calls back. The 法宝 check and the 法宝 apply
 * only log an error.
 */
using System;
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("0RPG_New")]
	[Tooltip("保存多周目数据.")]
	public class RPG_SaveManyWeekData : FsmStateAction
	{
		public override void OnEnter()
		{
			// The 武器 slot is taken off through Team.Get.TakeOff before the save call runs.
			Team.Get.TakeOff(ItemEquipData.iSubType.武器);
			Record.SaveManyWeekData();
			Finish();
		}
	}

	[ActionCategory("0RPG_New")]
	[Tooltip("加载多周目数据.")]
	public class RPG_LoadManyWeekData : FsmStateAction
	{
		public override void OnEnter()
		{
			Record.LoadManyWeekData();
			Finish();
		}
	}
	
	[ActionCategory("0RPG_New")]
	[Tooltip("检测多周目数据.")]
	public class RPG_CheckManyWeekData : FsmStateAction
	
	{
		/// <summary>
		/// Selects which Record query drives the true/false events.
		/// </summary>
		public enum Type
		{
			法宝,
			养成数据,
			数据有效,
		}
		
		public Type ckType;
		public FsmEvent trueEvent;
		public FsmEvent falseEvent;
		
		public override void OnEnter()
		{
			switch(ckType)
			{
				// This case fires neither event; the state just finishes after logging.
				case Type.法宝:
					Debug.LogError("TODO:多周目法宝数据应用");
					break;
				case Type.养成数据:
				// Exactly one of trueEvent or falseEvent is sent for this case and for 数据有效, based
				// on the Record query.
				if(Record.IsAttrExist())
				{
					Fsm.Event(trueEvent);
				}
				else
				{
					Fsm.Event(falseEvent);
				}
				break;
				case Type.数据有效:
				if(Record.IsDataValid())
				{
					Fsm.Event(trueEvent);
				}
				else
				{
					Fsm.Event(falseEvent);
				}
				break;
			}
			Finish();
		}
	}
	
	
	///<summary>多周目物品</summary>
	[ActionCategory("0RPG_New")]
	[Tooltip("应用多周目物品.")]
	public class RPG_ApplyManyWeekBag : FsmStateAction
	{
		public override void OnEnter()
		{
		
			// Finish is not called here; the state stays active until Record invokes the callback.
			Record.ApplyManyWeekBag(()=>Finish());
		}
	}
	
	///<summary>多周目法宝</summary>
	[ActionCategory("0RPG_New")]
	[Tooltip("应用多周目法宝.")]
	public class RPG_ApplyManyWeekFabao : FsmStateAction
	{
		public override void OnEnter()
		{
			Debug.LogError("TODO:多周目法宝数据应用");
			Finish();
		}
	}
	
	///<summary>多周目养成属性</summary>
	[ActionCategory("0RPG_New")]
	[Tooltip("应用多周目养成属性.")]
	public class RPG_ApplyManyWeekAttr : FsmStateAction
	{
		public override void OnEnter()
		{
			Record.ApplyManyWeekAttr(()=>Finish());
		}
	}
}
