/*
 * Builds a vertical menu of buttons, one per string, each bound by index to the callback at the
 * same position in fun. Show pushes the box onto the esc stack, remembers the current selection
 * and selects the first button. A click or Esc pops the stack, restores that selection, runs the
 * chosen callback and destroys the box.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/*
 *  菜单对话框
 */

public class UIF_MenuBox : MonoBehaviour
{
    Action[]    _pFuns;
    RectTransform   _frameRT;
    int             _menuCount;
    bool _keySel;
    GameObject      _bakSelGO;

    public void Show(string[] menu, Action[] fun,bool keySel)
    {
        ResMgr.escStack.Push(gameObject); // 放在这里不好看(状态还没变),但生成速度快

        _menuCount  = menu.Length;
        _keySel = keySel;
        _pFuns      = fun;

        // With fewer callbacks than entries, nothing is built.
        if(menu.Length > fun.Length)
            return;

        var tr = transform;

        _frameRT = tr.Find("Frame").GetComponent<RectTransform>();
        // The frame has a 50-unit margin plus 50 per entry, so 3 entries give 200.
        _frameRT.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 50+50*menu.Length);

        Selectable last = null;

        for (int i = 0; i < menu.Length; i++)
        {
            Transform tran= _frameRT.Find(string.Format("Menu {0}", i));

            if (!tran)
            {
                // A missing "Menu i" row is cloned from child 0, so child 0 is the template and
                // the first row.
                tran = Instantiate(_frameRT.GetChild(0));
                tran.SetParent(_frameRT);
            }

            // Rows step down by 50 units: i=0 gives -50 and i=2 gives -150.
            tran.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,-50 -i * 50);
            tran.Find("Text").GetComponent<Text>().text         = menu[i];

            Button btn  = tran.GetComponent<Button>();

            CheckButton.Get(btn,i);
            BaseFun.NavVertical(btn, last);
            last = btn;
        }

        _bakSelGO = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
        BaseFun.SetActiveGO(_frameRT.GetChild(0).gameObject);
    }

    void OnDragButtonClicked(CheckButton p)
    {
        // bindData holds the index passed to CheckButton.Get in Show.
        OnClick((int)p.bindData);
    }

    void OnClick(int idx)
    {
        ResMgr.escStack.Pop();
        BaseFun.SetActiveGO(_bakSelGO);

        // A null entry in fun only closes the box.
        _pFuns[idx]?.Invoke();

        Destroy(gameObject);
    }

    void OnEscKey()
    {
        // Esc acts as a click on the last entry.
        OnClick(_menuCount - 1);
    }
}
