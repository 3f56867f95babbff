/*
 * Ties a Button to a panel and the IPage found under that panel, and shows or hides both as the
 * tab is selected or deselected. Selection and clicks are reported to ancestors with
 * SendMessageUpwards, where a PageGroup handles OnPageButtonClicked. If an Animator is present,
 * its states play on select and deselect: finishImm jumps to the end state, otherwise the
 * transition runs. Get adds the component when it is missing and always reruns Init.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 按钮等于分页按钮
/// 按钮选中时，显示对应的面板
/// </summary>
public class PageButton : UIBehaviour
{
    public Button bt { get { return _bt; } }
    private Button _bt;
    private IPage _bindPage;
    private GameObject _bindGO;
    /// <summary>
    /// Stays -1 until Init sets the tab's position in its group.
    /// </summary>
    private int _index = -1;

    public void HideGO()
    {
        if (_bindGO)
        {
            _bindGO.SetActive(false);
        }
        if (_bindPage != null)
        {
            _bindPage.Hide();
        }
    }

    public void ShowGO()
    {
        if (_bindGO)
        {
            _bindGO.SetActive(true);
        }
        if (_bindPage != null)
        {
            _bindPage.Show();
        }
    }

    public int GetIndex()
    {
        return _index;
    }

    public void OnSelect(bool finishImm = false)
    {
        SendMessageUpwards("OnPageSelected", this, SendMessageOptions.DontRequireReceiver);
        if (GetComponent<Animator>())
        {
            if (finishImm)
            {
                GetComponent<Animator>().Play("Active", -1, 0f);
            }
            else
            {
                GetComponent<Animator>().Play("Activing", -1, 0f);
            }
        }
        ShowGO();
    }

    public void OnDeselect(PageButton newButtn, bool finishImm)
    {
        // A group passes null to deselect every tab. When switching, it passes the newly chosen
        // button, which keeps its panel.
        if (newButtn != this)
        {
            HideGO();
            if (GetComponent<Animator>())
            {
                if (finishImm)
                {
                    GetComponent<Animator>().Play("InActive", -1, 0f);
                }
                else
                {
                    GetComponent<Animator>().Play("InActiving", -1, 0f);
                }
            }
        }
    }

    public void OnButtonClicked()
    {
        // This message requires a receiver, so with no handler above it Unity logs an error,
        // unlike the message sent by OnSelect.
        SendMessageUpwards("OnPageButtonClicked", this);
    }

    #region static funs
    public static PageButton Get(Button go, GameObject bindPanel, int idx, bool autoClickBySelect)
    {
        PageButton ret = go.GetComponent<PageButton>();
        if (!ret)
        {
            ret = go.gameObject.AddComponent<PageButton>();
        }
        ret.Init(go, bindPanel, idx, autoClickBySelect);
        return ret;
    }

    #endregion


    #region Spare Funs
    private void OnSelect(GameObject go)
    {
        OnSelect(false);
    }

    private void OnButtonClicked(GameObject go)
    {
        SendMessageUpwards("OnPageButtonClicked", this);
    }

    private void Init(Button go, GameObject bindPanel, int idx, bool autoClickBySelect)
    {
        this._bt = go;
        this._bindGO = bindPanel;
        // bindPanel may be null; then no panel or page is toggled.
        this._bindPage = bindPanel ? bindPanel.GetComponentInChildren<IPage>() : null;
        this._index = idx;
        _bt.onClick.AddListener(() => { OnButtonClicked(_bt.gameObject); });
        // With autoClickBySelect, gaining UI selection counts as a click and reaches the group.
        // Otherwise it only runs the local select path.
        if (autoClickBySelect) EventTriggerListener.Get(_bt.gameObject).onSelect = OnButtonClicked;
        else EventTriggerListener.Get(_bt.gameObject).onSelect = OnSelect;
    }
    #endregion
}
