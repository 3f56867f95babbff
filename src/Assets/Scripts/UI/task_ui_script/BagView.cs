/*
 * Lists bag items in a ListView, filtered by main type, sub type and an optional predicate, then
 * sorted. Refrash only bumps a counter, and Update rebuilds once when the counter has changed, so
 * several requests in one frame cost one rebuild. The rebuild fills _items and asks the ListView
 * to redraw, which calls back into ItemListRequireData to size and bind the slots. Clicks,
 * selections and shortcut requests are passed up the hierarchy with SendMessageUpwards.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class BagView : UIBehaviour, IView
{
	private ListView _itemView;
	public bool markEquip { get; set; }
	public Role statusfilter { get; set; }      //检测道具使用状态
	public HashSet<int> filter { get; set; }    //主分类过滤
	public HashSet<int> subfilter { get; set; } //子分类过滤

	private List<ItemData> _items = new List<ItemData>();

	public ItemData selected { get; set; }
	public System.Func<ItemData, Role, bool> funFilter { get; set; }         //自定义过滤
	public System.Func<List<int>> funItemset { get; set; }                  //数据集
	public System.Action<List<ItemData>, Role> funSort { get; set; }     //排序

	private int _refrashCount;
	private int _refrashCountBak;

	/// <summary>
	/// The item under the cursor after the last line move; SetData restores it as selected so the
	/// cursor returns to it.
	/// </summary>
	private ItemData _oriSelect;

	public void Init(Transform tr)
	{
		_itemView = tr.Find("Items").GetComponent<ListView>();
		_itemView.Init(ItemListRequireData);
	}

	public void SetData(Role p)
	{
		statusfilter = p;

		selected = _oriSelect;

		Refrash();
	}

	public void Refrash()
	{
		_refrashCount++;
	}

	public void OnLineUp()
	{
		_itemView.OnLineUp();
		_oriSelect = _itemView.GetCurSelected().slot.data as ItemData;
	}

	public void OnLineDown()
	{
		_itemView.OnLineDown();
		_oriSelect = _itemView.GetCurSelected().slot.data as ItemData;
	}

	public void OnOK()
	{
		_itemView.OnOK();
	}

	public void ScrollDuration(float dur)
	{
		_itemView.m_MoveDuration = dur;
	}

	public void OnShortCut()
	{
		var node = _itemView.GetCurSelected();
		if (node != null && node.slot.data != null && (node.slot.data as ItemData).BitMask.CanSetSC)
		{
			SendMessageUpwards("OnItemShortcut", node.slot.data);
		}
	}

	private void Update()
	{
		if (_refrashCount != _refrashCountBak)
		{
			RefrashShow();
			_refrashCountBak = _refrashCount;
		}
	}

	private void RefrashShow()
	{
		// funItemset is called without a null check, so it must be set before the first rebuild;
		// unknown IDs and currency items are dropped.
		var ItemIDs = funItemset();
		_items.Clear();
		ItemIDs.ForEach(delegate (int id)
		{
			var item = ResMgr.QueryItem(id);
			if (null != item && item.MainType != ItemData.iType.货币类)
			{
				bool mainOk = filter == null || filter.Contains((int)item.MainType);
				bool subOk = subfilter == null || subfilter.Contains(item.subType);
				if (mainOk && subOk)
				{
					if (funFilter == null || funFilter(item, statusfilter))
					{
						_items.Add(item);
					}
				}
			}
		});
		
		// 保持渲染结果与其他类一致
		_items.Sort(delegate(ItemData a, ItemData b) { return b.ID - a.ID; });

		if (funSort != null)
		{
			funSort(_items, statusfilter);
		}
		
		// An empty result gets one null entry, so the list still shows one slot, which
		// ItemListRequireData draws as "无".
		if (_items.Count == 0)
		{
			_items.Add(null);
		}

		//hack: bind selcted option before refresh
		var idx = selected ? _items.IndexOf(selected) : 0;
		// The selection is used once per rebuild; if the selected item is no longer listed,
		// IndexOf gives -1 and the cursor falls back to the first row.
		selected = null;
		if (idx < 0) idx = 0;
		_itemView.RefrashShow(idx);
	}

	private void ItemListRequireData(object param)
	{
		// Grows or shrinks the shown nodes to match _items, destroying surplus slots or allocating
		// new ones, then writes each name and binds each item.
		var holder = param as ListView.QDataParam;
		var itemCount = _items.Count;
		var showCount = holder.show.Count;
		if (showCount > itemCount)
		{
			for (int i = itemCount; i < showCount; ++i)
			{
				holder.show[i].slot.Destroy();
			}
			holder.show.RemoveRange(itemCount, showCount - _items.Count);
		}
		else if (showCount < itemCount)
		{
			for (int i = showCount; i < itemCount; ++i)
			{
				holder.show.Add(holder.me.AllocNode(i));
			}
		}
		for (var i = 0; i < itemCount; ++i)
		{
			var node = holder.show[i];
			var item = _items[i];
			var txt = node.button.GetComponentInChildren<Text>();
			if (item)
			{
				// With markEquip set, an item the role is wearing is shown in brackets; an item
				// that fails CheckStatus for the role is greyed.
				if (markEquip && statusfilter.m_Equip.IsEquiping(_items[i] as ItemEquipData))
				{
					txt.text = "[" + _items[i].Name + "]";   //通过[]方式显示被使用中的道具
				}
				else
				{
					txt.text = _items[i].Name;
				}
				txt.color = item.CheckStatus(statusfilter) ? Color.white : Color.gray;
			}
			else
			{
				txt.text = "无";
				txt.color = Color.white;
			}

			node.slot.BindData(_items[i]);
		}
	}

	private void OnItemSelected(ItemButton ibtn)
	{
		SendMessageUpwards("OnSelItemButton", ibtn);
	}

	private void OnItemButtonClicked(ItemButton ibtn)
	{
		// Equipment and artifacts are put on only if the role can wear them and is not already
		// wearing that piece; special items, medicine and throwables are used only when their bit
		// mask allows it; other types do nothing.
		var a = ibtn.data as ItemData;
		if (null != a)
		{
			switch (a.MainType)
			{
				case ItemData.iType.装备类:
				case ItemData.iType.法宝类:
					var item = ibtn.data as ItemEquipData;
					if (!a.CheckStatus(statusfilter))
					{
						ResMgr.ShowCenterTip(statusfilter.data.Name + "不能穿戴该装备");
					}
					else if (statusfilter && statusfilter.m_Equip.IsEquiping(item))
					{
						ResMgr.ShowCenterTip("该装备已经被穿戴");
					}
					else
					{
						SendMessageUpwards("OnItemPuton", a);
					}
					break;

				case ItemData.iType.特殊类:
				case ItemData.iType.药品类:
				case ItemData.iType.投掷类:
					if (a.BitMask.CanUse)
					{
						SendMessageUpwards("OnItemUse", a);
					}
					break;
			}
		}
	}

	/// <summary>
	/// Returns the view on the transform, creating and initialising it on first use; an existing
	/// component is returned without calling Init again.
	/// </summary>
	public static BagView Get(Transform go)
	{
		BagView bv = go.GetComponent<BagView>();
		if (!bv)
		{
			bv = go.gameObject.AddComponent<BagView>();
			bv.Init(go);
		}
		return bv;
	}
}
