/*
 * Base for modal UI panels that close on the back input. Showing one pauses the game, clears
 * ResMgr.manulCtrl and pushes the panel onto ResMgr.escStack; closing it undoes that and destroys
 * the panel. Every frame, Update runs Process, which turns button presses into virtual hooks for
 * subclasses to override. It also turns held directional axes into repeated line and selection
 * moves that speed up while held. Subclasses that override OnClose should still call RestoreEnv so
 * the pause state and the stack stay consistent.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public abstract class EscCloseBase : MonoBehaviour
{
    /// <summary>
    /// When false, the Vertical and Horizontal axes no longer start a move, but the UI-specific
    /// selection axes still do.
    /// </summary>
    protected bool horAndverticalEnable { get { return _horAndvertical; } set { _horAndvertical = value; } }

    private bool _horAndvertical = true;
    /// <summary>
    /// True from the moment a directional move fires until ClrDead's timer runs out or every axis
    /// is released.
    /// </summary>
    private bool _joyWait = false;
    private Coroutine _clrDead;
    /// <summary>
    /// Repeat delay in real seconds, kept between 0.05 and 0.618.
    /// </summary>
    private float _joyDead = 0.618f;

    public virtual void Show()
    {
        OnShow();
    }

    protected virtual void OnShow()
    {
        Time.timeScale = 0f;
        ResMgr.manulCtrl = false;
        Transform tr = transform.Find("CloseButton");
        if (tr)
        {
            tr.GetComponent<Button>().onClick.AddListener(OnClose);
        }
        ResMgr.escStack.Push(this.gameObject);
    }

    public virtual void OnEscKey()
    {
        OnClose();
    }

    public virtual void GoBack()
    {
        OnClose();
    }

    protected virtual void OnClose()
    {
        RestoreEnv();
        Destroy(this.gameObject);
    }

    protected void RestoreEnv()
    {
        // The game stays paused if any other live entry on the stack is also an EscCloseBase
        // panel, so only the last such panel resumes time and manual control.
        bool outer = System.Array.Exists(ResMgr.escStack.ToArray(), g => g != null && g != gameObject && g.GetComponent<EscCloseBase>() != null);
        if (!outer) Time.timeScale = 1f;
        if (!outer) ResMgr.manulCtrl = true;
        // Pops only when this panel is on top, so closing a panel that sits under another leaves
        // the stack unchanged.
        if (ResMgr.escStack.Count > 0 && ResMgr.escStack.Peek() == gameObject)
            ResMgr.escStack.Pop();
    }

    public virtual void OnPageUp()
    {
    }

    public virtual void OnPageDown()
    {
    }

    public virtual void OnSubmit()
    {

    }

    public virtual void OnOK()
    {

    }

    public virtual void OnLineUp()
    {

    }

    public virtual void OnLineDown()
    {

    }

    public virtual void OnSelectPre()
    {

    }

    public virtual void OnSelectNext()
    {

    }

    public virtual void OnScorllDuration(float d)
    {
    }

    private void Update()
    {
        Process();
    }

    public virtual void Process()
    {
        if (Input.GetButtonDown("UI返回"))
        {
            GoBack();
        }

        if (Input.GetButtonDown("UI前一页"))
        {
            OnPageUp();
        }

        if (Input.GetButtonDown("UI后一页"))
        {
            OnPageDown();
        }

        if (Input.GetButtonDown("Submit"))
        {
            OnSubmit();
        }

        if (Input.GetButtonDown("OK"))
        {
            OnOK();
        }

        if (!_joyWait)
        {
            // Because && binds tighter than ||, horAndverticalEnable gates only the Vertical axis,
            // and the UI vertical axis fires regardless. The branches are exclusive, so at most
            // one move fires per frame, with vertical checked first.
            if (horAndverticalEnable && Input.GetAxisRaw("Vertical") > 0 || Input.GetAxisRaw("UI纵向选择") > 0)
            {
                OnLineUp();
                _joyWait = true;
                _clrDead = StartCoroutine(ClrDead(_joyDead));
            }
            else if (horAndverticalEnable && Input.GetAxisRaw("Vertical") < 0 || Input.GetAxisRaw("UI纵向选择") < 0)
            {
                OnLineDown();
                _joyWait = true;
                _clrDead = StartCoroutine(ClrDead(_joyDead));
            }
            else if (horAndverticalEnable && Input.GetAxisRaw("Horizontal") < 0 || Input.GetAxisRaw("UI横向选择") < 0)
            {
                OnSelectPre();
                _joyWait = true;
                _clrDead = StartCoroutine(ClrDead(_joyDead));
            }
            else if (horAndverticalEnable && Input.GetAxisRaw("Horizontal") > 0 || Input.GetAxisRaw("UI横向选择") > 0)
            {
                OnSelectNext();
                _joyWait = true;
                _clrDead = StartCoroutine(ClrDead(_joyDead));
            }
        }
        else
        {
            if (Input.GetAxisRaw("Vertical") != 0 || Input.GetAxisRaw("UI纵向选择") != 0)
            {
                // While the axis is held, the delay halves each frame: 0.618, 0.309, 0.1545,
                // 0.077, then 0.05. The first repeat waits the 0.618 already handed to ClrDead,
                // and later repeats wait 0.05.
                _joyDead = Mathf.Clamp((_joyDead / 2), 0.05f, 0.618f);
                OnScorllDuration(_joyDead);
            }
            else if (Input.GetAxisRaw("Horizontal") != 0 || Input.GetAxisRaw("UI横向选择") != 0)
            {
                _joyDead = Mathf.Clamp((_joyDead / 2), 0.05f, 0.618f);

            }
            else
            {
                // Releasing every axis resets the delay and cancels the pending timer, so the next
                // press fires on the following frame.
                _joyWait = false;
                _joyDead = 0.618f;
                StopCoroutine(_clrDead);
                OnScorllDuration(_joyDead);
            }
        }
    }

    private IEnumerator ClrDead(float d)
    {
        // Real time is used because OnShow sets Time.timeScale to 0, which would stall a scaled
        // wait.
        yield return new WaitForSecondsRealtime(d);
        _joyWait = false;
    }
}
