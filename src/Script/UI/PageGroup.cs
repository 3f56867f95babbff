/*
 * Manages a set of tab buttons so that one tab is current. Init wraps each configured button in a
 * PageButton, hides every panel and selects the default tab. Public methods run Init first if it
 * has not run yet. Selecting a tab, either from code or from a PageButton's OnPageButtonClicked
 * message, deselects the previous tab and records the new one. One frame later the new tab is
 * handed to BaseFun.SetActiveGO.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PageGroup : MonoBehaviour
{
    /// <summary>
    /// 分页卡配置项
    /// </summary>
    [System.Serializable]
    public class Node
    {
        public UnityEngine.UI.Button button;
        public GameObject panel;

        [HideInInspector]
        public PageButton page;
    }

    [SerializeField]
    [Tooltip("分页卡配置项")]
    protected Node[] m_Pages;

    /// <summary>
    /// The selected tab; null before the first selection and after Reset.
    /// </summary>
    protected PageButton m_SelPage;

    private bool _bInit;

    #region
    /// <summary>
    /// 组内是否包含此分页按钮
    /// </summary>
    public bool Contain(PageButton p)
    {
        foreach(Node n in m_Pages)
        {
            if(n.page == p)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="sel">默认选中</param>
    public virtual void Init(int sel = 0, bool autoClickBySelect = false)
    {
        // Set first because SelPage below calls back into OnPageButtonClicked, which would
        // otherwise start Init again.
        _bInit = true;
        for (int i = 0; i < m_Pages.Length; ++i)
        {
            Node page = m_Pages[i];
            page.page = PageButton.Get(page.button, page.panel, i, autoClickBySelect);
        }
        // 隐藏其他分页卡
        foreach (Node page in m_Pages)
        {
            page.page.HideGO();
        }
        SelPage(sel);
    }

    /// <summary>
    /// 点击卡片
    /// </summary>
    /// <param name="obj"></param>
    private void OnPageButtonClicked(object obj)
    {
        if (!_bInit) Init();
        PageButton p = obj as PageButton;
        if (p)
        {
            // 反选先前的选项
            if (m_SelPage)
            {
                m_SelPage.OnDeselect(p, false);
            }

            m_SelPage = p;
            // Coroutines cannot start on an inactive object. While the group is hidden, the
            // selection is recorded but not passed to SetActiveGO.
            if(gameObject.activeInHierarchy)
            {
                StartCoroutine(Wait());
            }
            
        }
    }

    IEnumerator Wait()
    {
        yield return null;
        BaseFun.SetActiveGO(m_SelPage.gameObject);
    }

    public void SetPages(string[] names)
    {
        foreach(Node n in m_Pages)
        {
            n.button.gameObject.SetActive(false);
        }
        // names must not outnumber m_Pages; leftover buttons stay hidden. For example, 3 names
        // over 4 buttons labels buttons 0 to 2 and hides button 3.
        for(int i=0;i<names.Length;++i)
        {
            m_Pages[i].button.gameObject.SetActive(true);
            m_Pages[i].button.GetComponentInChildren<Text>().text = names[i];
        }
    }
    #endregion

    #region invokes
    public virtual void SelPage(int idx)
    {
        if (!_bInit) Init();
        // Only the upper bound is checked; a negative idx throws.
        if (idx < m_Pages.Length)
        {
            OnPageButtonClicked(m_Pages[idx].page);
        }
    }

    public Button GetCurSel()
    {
        return null != m_SelPage ? m_SelPage.bt : null;
    }

    public void SwitchPage()
    {
        // Wraps to the first tab after the last one, so with 4 tabs index 3 goes to 0. A current
        // selection must exist.
        int nextSel = m_SelPage.GetIndex() + 1;
        if(nextSel >= m_Pages.Length)
        {
            nextSel = 0;
        }
        SelPage(nextSel);
    }

    public Button GetPageButton(int idx)
    {
        if (idx < m_Pages.Length)
        {
            return m_Pages[idx].page.bt;
        }
        return null;
    }
    #endregion

    public void Reset()
    {
        m_SelPage = null;
        foreach (Node page in m_Pages)
        {
            page.page.OnDeselect(null, false);
        }
    }

    public void Refrash()
    {
        if (!_bInit) Init();
        if (m_SelPage)
        {
            m_SelPage.OnSelect(false);
        }
    }
}
