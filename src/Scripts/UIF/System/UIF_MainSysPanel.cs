/*
 * Runs the system settings panel, whose five pages (record, display, sound, input, other) sit in a
 * SlidPageGroup. Line, select and submit input goes to the view in _curView, which OnPageSelected
 * sets from the page index. While the input tip is visible, every navigation handler does nothing.
 * OnLoginShow switches to login mode, which hides page 0, opens on page 1 and pushes the panel
 * onto the esc stack. In login mode, going back or closing runs the stored callback, pops that esc
 * entry and destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIF_MainSysPanel : MainBase
{
    public  Transform m_Record;
    public Transform m_Display;
    public Transform m_Sound;
    public Transform m_Joy;
    public Transform m_Other;

    public Transform m_InputTip;

    SlidPageGroup _pages;
    /// <summary>
    /// Only OnPageSelected sets this, so a page must be selected before any line, select or submit
    /// input arrives.
    /// </summary>
    SysPage _curView;

    bool      _isLogin;
    System.Action _funOnClose;

    enum PageIdx
    {
        进度,
        显示,
        声音,
        输入,
        其他
    }

    void Awake()
    {
        var tr = transform;

        // The input tip starts hidden because its active state is what blocks every input handler
        // below.
        m_InputTip.gameObject.SetActive(false);

        // Each view is fetched once up front, and the same call in OnPageSelected later returns
        // it. JoyView also gets the input tip.
        RecordView.Get(m_Record);
        DisplayView.Get(m_Display);
        SoundView.Get(m_Sound);
        JoyView.Get(m_Joy, m_InputTip);
        OtherView.Get(m_Other);

        _pages = tr.Find("Pages").GetComponent<SlidPageGroup>();
        _pages.Init(0);
    }

    public override void OnPageUp()
    {
        if (!m_InputTip.gameObject.activeInHierarchy)
        {
            if (_isLogin)
            {
                // Page 0 is hidden in login mode, so page-up stops at index 1. From curSel 2 it
                // moves to 1, and from curSel 1 it does nothing.
                if (_pages.curSel > 1)
                    _pages.OnPageUp();
            }
            else
            { 
                _pages.OnPageUp();
            }
        }
    }

    public override void OnPageDown()
    {
        if (!m_InputTip.gameObject.activeInHierarchy)
            _pages.OnPageDown();
    }

    public override void OnLineUp()
    {
        if (!m_InputTip.gameObject.activeInHierarchy)
            _curView.OnLineUp();
    }

    public override void OnLineDown()
    {
        if (!m_InputTip.gameObject.activeInHierarchy)
            _curView.OnLineDown();
    }

    public override void OnSelectPre()
    {
        if (!m_InputTip.gameObject.activeInHierarchy)
            _curView.OnSelectPre();
    }

    public override void OnSelectNext()
    {
        if (!m_InputTip.gameObject.activeInHierarchy)
            _curView.OnSelectNext();
    }

    public override void OnSubmit()
    {
        if (!m_InputTip.gameObject.activeInHierarchy)
            _curView.OnSubmit();
    }

    public override void GoBack()
    {
        if (!m_InputTip.gameObject.activeInHierarchy)
        {
            // In login mode the panel was not opened through the base flow, so it closes itself
            // instead of calling base.GoBack.
            if (_isLogin)
                OnClose();
            else
                base.GoBack();
        }
    }

    protected override void OnClose()
    {
        if (_isLogin)
        {
            _funOnClose();
            // This pops the entry that OnLoginShow pushed, before the object is destroyed.
            ResMgr.escStack.Pop();

            Destroy(gameObject);
        }
        else
            base.OnClose();
    }

    void OnPageSelected(PageButton pb)
    {
        // The enum order must match the page button indices: 0 is record and 4 is other.
        switch (pb.GetIndex())
        {
            case (int)PageIdx.进度:
                _curView = RecordView.Get(m_Record);
                break;
            case (int)PageIdx.显示:
                _curView = DisplayView.Get(m_Display);
                break;
            case (int)PageIdx.声音:
                _curView = SoundView.Get(m_Sound);
                break;
            case (int)PageIdx.输入:
                _curView = JoyView.Get(m_Joy,m_InputTip);
                break;
            case (int)PageIdx.其他:
                _curView = OtherView.Get(m_Other);
                break;
        }
    }

    public override void Show()
    {
        // backparam is set before base.Show so the base call reads this panel's value.
        backparam = 5;
        base.Show();
    }

    public void OnLoginShow(System.Action funOnClose)
    {
        _isLogin = true;
        // Init(1) opens on page 1 because page 0 is hidden on the next line.
        _pages.Init(1);
        _pages.HidePage(0);
        _funOnClose = funOnClose;
        ResMgr.escStack.Push(gameObject);
    }
}
