/*
 * Wraps a Button with pointer callbacks. Down, up and exit fire only while the button is
 * interactable. A click fires on release only if the pointer was pressed on the button and has not
 * left it since. The Outline on the target graphic is the hover highlight, shown while an
 * interactable button is hovered. Get must create the component, because only it sets the button
 * and outline references.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class MenuItemBtn : MonoBehaviour, IPointerDownHandler,IPointerUpHandler,IPointerExitHandler,IPointerEnterHandler
{
    private Button _bt;
    private Outline _ol;

    public Action<GameObject> onClickDown;
    public Action<GameObject> onClickUp;
    public Action<GameObject> onExit;
    public Action<GameObject> onClicked;

    /// <summary>
    /// Set on press and cleared on release or exit, so dragging off the button cancels the click.
    /// </summary>
    bool _pressed;
    public void OnPointerDown(PointerEventData eventData)
    {
        if (_bt.interactable && onClickDown != null)
        {
            onClickDown(this.gameObject);
        }
        _pressed = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if(_bt.interactable && onClickUp != null)
        {
            onClickUp(this.gameObject);
        }
        if(_pressed && _bt.interactable && onClicked != null)
        {
            onClicked(this.gameObject);
        }
        _pressed = false;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        _ol.enabled = _bt.interactable;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        _ol.enabled = false;
        if (_bt.interactable && onExit != null)
        {
            onExit(this.gameObject);
        }
        _pressed = false;
    }

    public void SetText(string t)
    {
        transform.Find("Info").GetComponent<Text>().text = t;
    }
    
#region static
    public static MenuItemBtn Get(Button go)
    {
        MenuItemBtn ret = go.GetComponent<MenuItemBtn>();
        if (!ret)
        {
            ret = go.gameObject.AddComponent<MenuItemBtn>();
            ret._bt = go;
            ret._ol = go.targetGraphic.GetComponent<Outline>();
            ret._ol.enabled = false;
        }
        return ret;
    }
#endregion
}
