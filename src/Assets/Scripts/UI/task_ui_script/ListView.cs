/*
 * Runs a scrolling list whose first content child is the item template: Init detaches and hides
 * it, and AllocNode clones it into rows stacked downward. The owner fills the shared node list
 * through the data callback. Selection is one index into those nodes. It is moved by RefrashShow,
 * OnLineUp/OnLineDown, or an item's upward OnItemSelected message; the old item is deselected, the
 * new one selected, and the content scrolled to it. OnOK clicks the selected button if it is
 * interactable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 滚动列表：内容的第一个子节点为条目模板，数据由使用者在回调中填充
/// </summary>
public class ListView : UIBehaviour
{
    public class Node
    {
        public Button button;
        public ItemButton slot;
    }

    public class QDataParam
    {
        public ListView me;
        public List<Node> show;
    }

    [Tooltip("滚动到选中条目的时间")]
    public float m_MoveDuration = 0.618f;

    private ScrollRect _sr;
    private Transform _template;
    private Vector3 _firstPos;
    private Transform _refTop;
    private Transform _refBottom;
    private List<Node> _nodes = new List<Node>();
    private Action<object> _funRequireData;
    private int _sel;

    public void Init(Action<object> funRequireData)
    {
        _funRequireData = funRequireData;
        _sr = GetComponent<ScrollRect>();
        _refTop = _sr.viewport.transform.Find("RefTop");
        _refBottom = _sr.viewport.transform.Find("RefBottom");
        Transform content = _sr.content.transform;
        _template = content.GetChild(0);
        _firstPos = _template.localPosition;
        // Moving the template to the content's parent keeps it out of the rows but still available
        // for cloning. RefTop and RefBottom are optional; without them, ScrollToSel does nothing.
        _template.SetParent(content.parent);
        _template.gameObject.SetActive(false);
    }

    public Node AllocNode(int idx)
    {
        Transform content = _sr.content.transform;
        Transform tr = Instantiate(_template, content, false);
        tr.name = "Item" + idx;
        RectTransform rt = _template as RectTransform;
        float hgt = rt ? rt.sizeDelta.y : 0f;
        // Rows sit one template height apart: with a template 40 high, row 2 is placed 80 units
        // below the template's first position.
        tr.localPosition = _firstPos + new Vector3(0, -idx * hgt, 0);
        tr.gameObject.SetActive(true);

        Node node = new Node();
        node.button = tr.GetComponent<Button>();
        node.slot = ItemButton.Get(node.button, null);
        return node;
    }

    public void RefrashShow(int sel)
    {
        _funRequireData(new QDataParam { me = this, show = _nodes });
        if (_nodes.Count > 0)
        {
            // Clamping maps a requested 7 with 3 nodes to 2. The old index may lie past a
            // shortened list, so it is deselected only while still valid.
            sel = Mathf.Clamp(sel, 0, _nodes.Count - 1);
            if (_sel != sel && _sel < _nodes.Count)
            {
                _nodes[_sel].slot.OnDeselect(_nodes[sel].slot, true);
            }
            _sel = sel;
            _nodes[_sel].slot.OnSelect(true);
            ScrollToSel();
        }
        else
        {
            _sel = 0;
        }
    }

    public int GetCurSel()
    {
        return _sel;
    }

    public Node GetCurSelected()
    {
        return _sel < _nodes.Count ? _nodes[_sel] : null;
    }

    public void OnLineUp()
    {
        SelNode(_sel - 1);
    }

    public void OnLineDown()
    {
        SelNode(_sel + 1);
    }

    public void OnOK()
    {
        Node node = GetCurSelected();
        if (node != null && node.button.interactable)
        {
            node.button.onClick.Invoke();
        }
    }

    private void SelNode(int idx)
    {
        if (_nodes.Count == 0)
        {
            return;
        }
        idx = Mathf.Clamp(idx, 0, _nodes.Count - 1);
        if (idx != _sel)
        {
            _nodes[_sel].slot.OnDeselect(_nodes[idx].slot, false);
            // _sel is set before OnSelect. When this view is an ancestor, the OnItemSelected
            // message that OnSelect sends then finds the index unchanged and does nothing.
            _sel = idx;
            _nodes[_sel].slot.OnSelect(false);
            ScrollToSel();
        }
    }

    //鼠标等方式直接选中条目时，同步当前选中项
    private void OnItemSelected(ItemButton ibtn)
    {
        int idx = _nodes.FindIndex(n => n.slot == ibtn);
        if (idx >= 0 && idx != _sel)
        {
            if (_sel < _nodes.Count)
            {
                _nodes[_sel].slot.OnDeselect(ibtn, false);
            }
            _sel = idx;
            ScrollToSel();
        }
    }

    private void ScrollToSel()
    {
        if (!_refTop || !_refBottom)
        {
            return;
        }
        BaseFun.ScrollPanelBySelect(_sr.content.transform, _nodes[_sel].button.transform, _refTop, _refBottom, m_MoveDuration);
    }
}
