/*
 * Fires onClickDown with the button's object on pointer down rather than on release, and only
 * while the linked Button is interactable. Get reuses or adds the component and relinks it to the
 * given Button on each call, which must happen before any press arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 按下即触发的按钮（技能键等），不等抬起
/// </summary>
public class LPressButton : MonoBehaviour, IPointerDownHandler
{
    private Button _bt;

    public BaseType.VoidDelegate onClickDown;

    public bool interactable
    {
        get { return _bt.interactable; }
        set { _bt.interactable = value; }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (_bt.interactable && onClickDown != null)
        {
            onClickDown(this.gameObject);
        }
    }

#region static
    public static LPressButton Get(Button go)
    {
        LPressButton ret = go.GetComponent<LPressButton>();
        if (!ret)
        {
            ret = go.gameObject.AddComponent<LPressButton>();
        }
        ret._bt = go;
        return ret;
    }
#endregion
}
