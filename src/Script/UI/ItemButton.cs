/*
 * Ties a list button to one data object and reports upward. Selecting sends OnItemSelected, and
 * clicking sends OnItemButtonClicked, to handlers on the object and its ancestors; neither needs a
 * receiver. Get attaches the component once, wires the click and the EventTriggerListener's select
 * to it, and rebinds the data on every call. Select and deselect play Animator states from the
 * start: the finished state when finishImm is set, else the transition one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 列表中的条目按钮，绑定一份数据
/// 选中时向上发送 OnItemSelected，点击时向上发送 OnItemButtonClicked
/// </summary>
public class ItemButton : UIBehaviour
{
    public object data { get { return _data; } }

    private object _data;

    public void BindData(object pdata)
    {
        _data = pdata;
    }

    public void OnSelect(bool finishImm)
    {
        SendMessageUpwards("OnItemSelected", this, SendMessageOptions.DontRequireReceiver);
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
    }

    public void OnDeselect(ItemButton newButtn, bool finishImm)
    {
        // Deselecting in favour of itself plays nothing, so a re-selected item stays lit.
        if (newButtn != this && GetComponent<Animator>())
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

    public void Destroy()
    {
        Destroy(gameObject);
    }

    private void OnClicked()
    {
        SendMessageUpwards("OnItemButtonClicked", this, SendMessageOptions.DontRequireReceiver);
    }

    private void OnSelect(GameObject go)
    {
        OnSelect(false);
    }

    #region static funs
    public static ItemButton Get(Button go, object param)
    {
        ItemButton ret = go.GetComponent<ItemButton>();
        // Listeners are added only when the component is created, so repeated Get calls don't
        // stack handlers.
        if (!ret)
        {
            ret = go.gameObject.AddComponent<ItemButton>();
            go.onClick.AddListener(ret.OnClicked);
            EventTriggerListener.Get(go.gameObject).onSelect = ret.OnSelect;
        }
        ret._data = param;
        return ret;
    }
    #endregion
}
