/*
 * Fixed row of item slots, null when empty. AutoSet fills the first free slot and SetShortCut
 * moves an item to a chosen slot. GetData and SetData turn the row into item IDs and back, with 0
 * standing for an empty slot.
 */
using System.Collections.Generic;

public class ShortCut
{

    private List<ItemData> _items;

    public ShortCut(int len)
    {
        _items = new List<ItemData>(len);
        for (int i = 0; i < len; i++) _items.Add(null);
     }

    public int count { get { return _items.Count; } }

    public void Clear()
    {
        for (int i = 0; i < _items.Count; i++) _items[i] = null;
    }

    public bool AutoSet(ItemData item)
    {
        //存在则不设置
        if (_items.Exists(n => null != n && n.ID == item.ID))
            return true;

        for (int i = 0; i < _items.Count; i++)
        {
            if (null == _items[i])
            {
                _items[i] = item;
                return true;
            }
        }
        // Reached only when no item with this ID is present and every slot is filled.
        return false;
    }

    public void SetShortCut(int idx, ItemData item)
    {
        // An item already in another slot is taken out of it first, so moving an item from slot 2
        // to slot 0 leaves slot 2 empty.
        int i = _items.IndexOf(item);
        if (i >= 0) _items[i] = null;
        _items[idx] = item;
    }

    public ItemData GetShortCut(int idx)
    {
        return _items[idx];
    }

    public List<int> GetData()
    {
        List<int> ls = new List<int>();
        _items.ForEach(n => {
            if (null != n)
            {
                ls.Add(n.ID);
            }
            else
            {
                ls.Add(0);
            }
        });
        return ls;
    }

    public void SetData(List<int> ids)
    {
        // The row's length becomes the length of ids, not the length given to the constructor.
        _items.Clear();
        ids.ForEach(n => {
            _items.Add(ResMgr.itemMgr.QueryItem(n));
        });
    }

    public int GetSlotIndex(ItemData item) { return _items.IndexOf(item); }

    public bool HasSetSortCut()
    {
        foreach (var i in _items)
        {
            if (null != i)
                return true;
        }
        return false;
    }
}
