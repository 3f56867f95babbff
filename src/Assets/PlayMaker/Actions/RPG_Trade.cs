/*
 * Opens the shared trade panel with a greeting, a discount and a list of item IDs. The action
 * finishes only when the panel invokes the callback passed to it.
 */
using System.Collections.Generic;
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("0RPG_New")]
	[Tooltip("交易面板")]
	public class RPG_Trade : FsmStateAction
	{
		[ActionSection("交谈")]
		[Tooltip("打招呼对话")]
		public FsmInt id;

		[UIHint(UIHint.TextArea)]
		public FsmString content;

		public FsmFloat showDelay;

		[ActionSection("交易")]
		[Tooltip("交易类型")]
		public TradeType tradeType;

		[Tooltip("折扣")]
		[HasFloatSlider(0f, 1f)]
		public FsmFloat discount = 1f;

		[Tooltip("物品列表")]
		public ItemData[] Items;

		public RPG_Trade()
		{
			id = new FsmInt{UseVariable = true};
			content = new FsmString{UseVariable = true};
			showDelay = new FsmFloat {UseVariable = true};
		}
		public override void OnEnter()
		{
			// The greeting is content when id is none. Otherwise it is the talk table row's
			// content, or empty when the id is not in the table.
			var greeting = id.IsNone ? content.Value : (CsvMgr.talks.ContainsKey(id.Value) ? CsvMgr.talks[id.Value].content : string.Empty); 
			ResMgr.UI_Trade.Show(tradeType, GetItems(), discount.Value, delegate() { Finish();}, greeting, showDelay.Value);
		}
		
		/// <summary>
		/// For 出售, it clears empty bag entries and then gathers the IDs from bag.items and
		/// bag.newGet whose item data exists and whose CanSail flag is set. The HashSet merges IDs
		/// that appear in both. For other trade types, it returns the configured Items IDs in
		/// order.
		/// </summary>
		private List<int> GetItems()
		{
			if (tradeType == TradeType.出售)
			{
				var set = new HashSet<int>();
				Team.Get.bag.ClearEmpty();
				foreach (var i in Team.Get.bag.items.Keys)
				{
					var item = ResMgr.itemMgr.QueryItem(i);
					if (item && item.BitMask.CanSail)
						set.Add(i);
				}
				foreach (var i in Team.Get.bag.newGet.Keys)
				{
					var item = ResMgr.itemMgr.QueryItem(i);
					if (item && item.BitMask.CanSail)
						set.Add(i);
				}
				return new List<int>(set);
			}
			var list = new List<int>();
			foreach (var item in Items)
			{
				list.Add(item.ID);
			}
			return list;
		}
	}
}
