/*
 * Drives a row of page tabs in which each Node pairs a tab button with its panel, and one tab is
 * selected at a time. Init wraps every pair in a PageButton, hides all panels and selects the
 * start page. Page up and down then move the selection according to m_Type. Fixed mode only
 * changes which page is selected, linear mode tweens each button to a slot in m_Pos offset from
 * the active slot, and loop mode rotates the _loopQ order so buttons wrap from end to start. _sel
 * holds the current index; each path reads it for the old page and writes it last.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class SlidPageGroup : MonoBehaviour {
    public enum SlidType {
        固定不动,
        线性滑动,
        首尾循环
    }
    [Tooltip("分页卡配置项")]
    public Node[] m_Pages;
    public SlidType m_Type;

    [Tooltip("激活对象")]
    public Transform m_Active;
    public Transform m_RefFrom;
    public Transform m_RefTo;

    [Header("以下参数自动计算")]

    [Tooltip("激活对象位置")]
    public int m_ActivePos;
    [Tooltip("所有对象位置")]
    public Vector3[] m_Pos;

    public iTween.EaseType m_EaseType = iTween.EaseType.easeOutCubic;
    /// <summary>
    /// 移动时间
    /// </summary>
    public float m_MoveDuration = 0.618f;

    /// <summary>
    /// Pages in their current on-screen order for loop mode; entry i belongs at m_Pos[i].
    /// </summary>
    private List<Node> _loopQ = new List<Node>();
    public int curSel {
        get { return _sel; }
    }

    [System.Serializable]
    public class Node {
        public Button button;
        public GameObject panel;
        [HideInInspector]
        public PageButton page;
    }
    private int _sel;
    public void Init(int sel = 0, bool autoClickBySelect = false)
    {
        foreach (var n in m_Pages) _loopQ.Add(n);
        for (int i = 0; i < m_Pages.Length; ++i)
        {
            Node node = m_Pages[i];
            node.page = PageButton.Get(node.button, node.panel, i, autoClickBySelect);
        }
        foreach (var n in m_Pages)
        {
            n.page.HideGO();
        }
        // _sel is still 0 here, so SelPage deselects page 0 before selecting sel.
        SelPage(sel);
    }
    public void HidePage(int idx)
    {
        m_Pages[idx].page.gameObject.SetActive(false);
    }
    public void SetPages(string[] names)
    {
        foreach (var n in m_Pages)
        {
            n.button.gameObject.SetActive(false);
        }
        for (int i = 0; i < names.Length; i++)
        {
            m_Pages[i].button.gameObject.SetActive(true);
            m_Pages[i].button.GetComponentInChildren<Text>().text = names[i];
        }
        //可能超出最大页数
        SelPage(Mathf.Clamp(_sel, 0, names.Length - 1));
    }
    /// <summary>
    /// 选择当前页
    /// </summary>
    /// <param name="idx">索引</param>
    public void SelPage(int idx)
    {
        m_Pages[_sel].page.OnDeselect(null, true);//取消掉之前的
        m_Pages[idx].page.OnSelect(true);//选中新的

        //定位: 第一种 根据激活对象之前的位置
        if (m_Type != SlidType.固定不动)
        {
            // Places buttons at once: page idx lands on m_ActivePos, later pages on the following
            // slots and earlier pages on the preceding ones; with m_ActivePos 2 and idx 1, page 0
            // goes to slot 1 and page 3 to slot 4.
            for (int i = idx; i < m_Pages.Length; ++i)
            {
                m_Pages[i].button.transform.localPosition = m_Pos[m_ActivePos + i - idx];
            }
            for (int i = idx - 1; i >= 0; --i)
            {
                m_Pages[i].button.transform.localPosition = m_Pos[m_ActivePos - (idx - i)];
            }
        }

        _sel = idx;
    }

    public void OnPageUp()
    {
        int max = m_Pages.Length - 1;
        switch (m_Type)
        {
            case SlidType.固定不动:
                m_Pages[_sel].page.OnDeselect(null, false);//取消掉之前的
                // Clamped, so paging up on the first page selects it again.
                _sel = Mathf.Clamp(_sel - 1, 0, max);
                m_Pages[_sel].page.OnSelect();//选中新的
                break;
            case SlidType.线性滑动:
                SlidPages(Mathf.Clamp(_sel - 1, 0, max));
                break;
            case SlidType.首尾循环:
                // Steps back with wrap: with 4 pages (max 3) and _sel 0, (0 + 3) % 4 gives 3.
                LoopPages((_sel + max) % (max + 1));
                break;
        }

    }
    public void OnPageDown()
    {
        int max = m_Pages.Length - 1;
        switch (m_Type)
        {
            case SlidType.固定不动:
                m_Pages[_sel].page.OnDeselect(null, false);//取消掉之前的
                _sel = Mathf.Clamp(_sel + 1, 0, max);
                m_Pages[_sel].page.OnSelect();//选中新的
                break;
            case SlidType.线性滑动:
                SlidPages(Mathf.Clamp(_sel + 1, 0, max));
                break;
            case SlidType.首尾循环:
                // With 4 pages and _sel 3, (3 + 1) % 4 gives 0.
                LoopPages((_sel + 1) % (max + 1));
                break;
        }

    }
    /// <summary>
    /// Same slot layout as SelPage, but each button is tweened there by iTween on unscaled time, so
    /// it also moves while Time.timeScale is 0.
    /// </summary>
    private void SlidPages(int idx)
    {
        m_Pages[_sel].page.OnDeselect(null, false);//取消掉之前的
        m_Pages[idx].page.OnSelect();//选中新的

        //定位: 第一种 根据激活对象之前的位置
        for (int i = idx; i < m_Pages.Length; ++i)
        {
            var hash = new Hashtable();
            hash.Add("position", m_Pos[m_ActivePos + i - idx]);
            hash.Add("easetype", m_EaseType);
            hash.Add("time", m_MoveDuration);
            hash.Add("ignoretimescale", true);
            hash.Add("islocal", true);
            iTween.MoveTo(m_Pages[i].button.gameObject, hash);
        }
        for (int i = idx - 1; i >= 0; --i)
        {
            var hash = new Hashtable();
            hash.Add("position", m_Pos[m_ActivePos - (idx - i)]);
            hash.Add("easetype", m_EaseType);
            hash.Add("time", m_MoveDuration);
            hash.Add("ignoretimescale", true);
            hash.Add("islocal", true);
            iTween.MoveTo(m_Pages[i].button.gameObject, hash);
        }


        _sel = idx;
    }


    private void LoopPages(int sel)
    {
        m_Pages[_sel].page.OnDeselect(null, false);//取消掉之前的
        m_Pages[sel].page.OnSelect();//选中新的
        for (int i = 0; i < _loopQ.Count; i++)
        {
            //移除掉原有偏移  刷新到队列位置
            var mover = _loopQ[i].button.GetComponent<iTween>();
            // Any running tween is removed and every button snapped to its queue slot first, so a
            // step made mid-animation starts from settled positions.
            if (mover) DestroyImmediate(mover);
            _loopQ[i].button.transform.localPosition = m_Pos[i];
        }
        //刷新到最前面
        if (sel > _sel)
        {
            var node = _loopQ[_loopQ.Count - 1];
            _loopQ.RemoveAt(_loopQ.Count - 1);
            _loopQ.Insert(0, node);
            node.button.transform.localPosition = m_Pos[0];
        }
        else if (sel < _sel)
        {
            // A smaller index rotates back: A,B,C,D becomes B,C,D,A, and the moved button is
            // placed at the last slot.
            var node = _loopQ[0];
            _loopQ.RemoveAt(0);
            _loopQ.Add(node);
            node.button.transform.localPosition = m_Pos[_loopQ.Count - 1];
        }
        //播动画
        for (int i = 0; i < _loopQ.Count; i++)
        {
            var hash = new Hashtable();
            hash.Add("position", m_Pos[i]);
            hash.Add("easetype", m_EaseType);
            hash.Add("time", m_MoveDuration);
            hash.Add("islocal", true);
            iTween.MoveTo(_loopQ[i].button.gameObject, hash);
        }
        _sel = sel;
    }
}
