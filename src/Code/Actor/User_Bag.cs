/*
 * Keeps the team's item counts in two dictionaries, _items for the sorted bag and _newGet for
 * newly gained items, plus _OnceItems, the set of every ID ever added. Add routes by reason: money
 * and returned items go to _items, and other gains go to _newGet. Tidy later moves everything from
 * _newGet into _items. Existing counts are clamped to the item's m_MaxPlex. Removal takes from
 * _items before _newGet. SetData and the Get*Data methods convert the state to and from lists of
 * Item for saving.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Bag
{
		private Dictionary<int, int> _items = new Dictionary<int, int>();
		private Dictionary<int, int> _newGet = new Dictionary<int, int>();
		/// <summary>
		/// IDs are only removed from this set by Clear and SetData; it drives SpecialPercent and
		/// the first-time guide in ShowTip.
		/// </summary>
		private HashSet<int> _OnceItems = new HashSet<int>();
		public Dictionary<int, int> items { get { return _items; } }
		public Dictionary<int, int> newGet { get { return _newGet; } }

		/// <summary>
		/// The getter sums both dictionaries, but the setter writes only to _items.
		/// </summary>
		public int money {
				get { return ItemCount(ItemMoneyData.铜钱ID, BagType.全部); }
				set { SetItemCount(ItemMoneyData.铜钱ID, value); }
		}

		public void Clear()
		{
				_items.Clear();
				_newGet.Clear();
				_OnceItems.Clear();
		}

		/// <summary>
		/// Fraction of collectSet items ever obtained: 3 of 12 gives 0.25.
		/// </summary>
		public float SpecialPercent()
		{
				float num = 0;
				foreach (var n in ResMgr.collectSet.m_Items) {
						if (_OnceItems.Contains(n.ID))
								num++;
				}
				return num / ResMgr.collectSet.m_Items.Length;
		}

		public enum Resean
		{
				返包,
				拾取,
				开箱子,
				购买,
				剧情获得
		}

		/// <summary>
		/// Any currency-type item is stored under the copper ID, so all money shares one entry.
		/// </summary>
		public void Insert(int id, int num, Resean r = Resean.拾取)
		{
				var idata = ResMgr.QueryItem(id);
				if (idata.MainType == ItemData.iType.货币类)
						idata = ResMgr.QueryItem(ItemMoneyData.铜钱ID);
				Add(idata, num, r);
		}

		public void Add(ItemData idata, int num, Resean r = Resean.拾取)
		{
				switch (r) {
				case Resean.拾取:
				case Resean.开箱子:
						ShowTip(idata, num, r);
						if (idata.ID == ItemMoneyData.铜钱ID)
								_Add(idata, num, _items);
						else
								_Add(idata, num, _newGet);
						break;
				case Resean.剧情获得:
						if (idata.ID == ItemMoneyData.铜钱ID)
								_Add(idata, num, _items);
						else
								_Add(idata, num, _newGet);
						break;
				case Resean.购买:
						_Add(idata, num, _newGet);
						break;
				case Resean.返包:
						_Add(idata, num, _items);
						break;
				}
				// This runs after ShowTip, so ShowTip still sees a first-time item as absent from
				// _OnceItems.
				_OnceItems.Add(idata.ID);
		}

		/// <summary>
		/// An existing count is clamped to 0..m_MaxPlex: 95 + 10 with a max of 99 gives 99, and a
		/// negative num lowers it to no less than 0. A missing key is added with num as given.
		/// </summary>
		private void _Add(ItemData idata, int num, Dictionary<int, int> iSet)
		{
				if (iSet.ContainsKey(idata.ID))
						iSet [idata.ID] = Mathf.Clamp(iSet [idata.ID] + num, 0, idata.m_MaxPlex);
				else
						iSet.Add(idata.ID, num);
		}

		/// <summary>
		/// Takes one from _items if it holds any, otherwise from _newGet, and does nothing when
		/// both are zero. Entries left at zero stay until ClearEmpty.
		/// </summary>
		public void Dec(int id)
		{
				if (_items.ContainsKey(id) && _items [id] > 0) {
						var idata = ResMgr.QueryItem(id);
						_items [id] = Mathf.Clamp(_items [id] - 1, 0, idata.m_MaxPlex);
				} else if (_newGet.ContainsKey(id) && _newGet [id] > 0) {
						var idata = ResMgr.QueryItem(id);
						_newGet [id] = Mathf.Clamp(_newGet [id] - 1, 0, idata.m_MaxPlex);
				}
		}

		/// <summary>
		/// Removing more than is held stops at zero, and a num of zero or less does nothing.
		/// </summary>
		public void Remove(int id, int num)
		{
				for (int i = 0; i < num; i++)
						Dec(id);
		}

		public enum BagType
		{
				全部 = 0,
				新品 = 1,
				分类 = 2
		}

		/// <summary>
		/// Missing keys count as 0, so an unknown ID returns 0 for every bag type.
		/// </summary>
		public int ItemCount(int id, BagType bType = BagType.全部)
		{
				int b0 = 0;
				int b1 = 0;
				switch (bType) {
				case BagType.全部:
						_items.TryGetValue(id, out b0);
						_newGet.TryGetValue(id, out b1);
						break;
				case BagType.新品:
						_newGet.TryGetValue(id, out b1);
						break;
				case BagType.分类:
						_items.TryGetValue(id, out b0);
						break;
				}
				return b0 + b1;
		}

		private void SetItemCount(int id, int num)
		{
				var idata = ResMgr.QueryItem(id);
				// Only an existing entry is clamped; a new one is added with num as given.
				if (_items.ContainsKey(id))
						_items [id] = Mathf.Clamp(num, 0, idata.m_MaxPlex);
				else
						_items.Add(id, num);
		}

		public void ClearEmpty()
		{
				// Keys are collected first because removing from a Dictionary while enumerating it
				// throws.
				List<int> ls = new List<int>();

				foreach (var n in _items) {
						if (n.Value == 0)
								ls.Add(n.Key);
				}
				ls.ForEach(id => _items.Remove(id));

				ls.Clear();
				foreach (var n in _newGet) {
						if (n.Value == 0)
								ls.Add(n.Key);
				}
				ls.ForEach(id => _newGet.Remove(id));
		}

		public void Tidy()
		{
				// Reason 返包 writes only to _items, so _newGet is not modified during this loop.
				// Currency folding and clamping still apply.
				foreach (var n in _newGet)
						Insert(n.Key, n.Value, Resean.返包);
				_newGet.Clear();
		}

		private void ShowTip(ItemData idata, int num, Resean r)
		{
				var tipStr = "获得" + BaseFun.GetCenterTip(idata, num);
				switch (r) {
				case Resean.拾取:
						BaseFun.PlayClipAtPoint(ResMgr.solidData.mapItemGet, Vector3.zero, ResMgr.soundMgr.seMixer);
						if (idata.BitMask.CenterTipByPickUp)
								ResMgr.ShowCenterTip(tipStr, 2.0f, true, false, TextAnchor.MiddleCenter, 0.6f);
						break;
				case Resean.开箱子:
						BaseFun.PlayClipAtPoint(ResMgr.solidData.centerTipGet, Vector3.zero, ResMgr.soundMgr.seMixer);
						if (idata.BitMask.CenterTipByBox)
								ResMgr.ShowCenterTip(tipStr, 2.0f, true, false, TextAnchor.MiddleCenter, 0.6f);
						break;
				}
				if (idata.BitMask.RollTip)
						ResMgr.UI_RollTip.ShowText(idata.Icon, idata.Name, num);

				// The guide appears only for an ID never obtained before; otherwise the item may
				// be assigned to a drug shortcut, which shows a fly-in.
				if (idata.BitMask.ShowInGuide && !_OnceItems.Contains(idata.ID))
						ResMgr.UI_GUIDE.ItemGuide(idata);
				else if (idata.BitMask.AutoSetDrugShortCut && Singleton<Team>.Get.drug.AutoSet(idata))
						ResMgr.UI_GUIDE.DrugGuide(UIF_Guide.DrugResean.药品飞入, idata);
		}

		#region 背包数据结构
		[Serializable]
		public struct Item
		{
				public int ID;
				public int Num;
		}

		/// <summary>
		/// All three collections are replaced; a duplicate ID in ids or idsN makes Dictionary.Add
		/// throw.
		/// </summary>
		public void SetData(List<Item> ids, List<Item> idsN, List<int> onceIDs)
		{
				_items.Clear();
				ids.ForEach(x => _items.Add(x.ID, x.Num));
				_newGet.Clear();
				idsN.ForEach(x => _newGet.Add(x.ID, x.Num));
				_OnceItems.Clear();
				onceIDs.ForEach(x => _OnceItems.Add(x));
		}

		public List<Item> GetItemsData()
		{
				List<Item> ls = new List<Item>();
				foreach (KeyValuePair<int, int> kv in _items)
						ls.Add(new Item() { ID = kv.Key, Num = kv.Value });
				return ls;
		}

		public List<Item> GetNewItemsData()
		{
				List<Item> ls = new List<Item>();
				foreach (KeyValuePair<int, int> kv in _newGet)
						ls.Add(new Item() { ID = kv.Key, Num = kv.Value });
				return ls;
		}

		public List<int> GetOnceItemsData()
		{
				// Returns a copy, so changes to the list do not reach _OnceItems.
				List<int> ls = new List<int>(_OnceItems);
				return ls;
		}
		#endregion
}
