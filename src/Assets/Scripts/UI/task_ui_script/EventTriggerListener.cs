/*
 * Forwards pointer click, submit, select, deselect and pointer enter events to optional delegates,
 * each receiving this object; an unset delegate makes its event a no-op. Get returns the object's
 * existing listener or adds one, so repeated calls share one component and its delegates.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 把 EventTrigger 的事件转成 void(GameObject) 回调
/// </summary>
public class EventTriggerListener : EventTrigger
{
    public BaseType.VoidDelegate onClick;
    public BaseType.VoidDelegate onSubmit;
    public BaseType.VoidDelegate onSelect;
    public BaseType.VoidDelegate onDeselect;
    public BaseType.VoidDelegate onEnter;

    public override void OnPointerClick(PointerEventData eventData)
    {
        // Base is not called, so EventTrigger entries set up for these five events do not fire.
        if (onClick != null) onClick(gameObject);
    }

    public override void OnSubmit(BaseEventData eventData)
    {
        if (onSubmit != null) onSubmit(gameObject);
    }

    public override void OnSelect(BaseEventData eventData)
    {
        if (onSelect != null) onSelect(gameObject);
    }

    public override void OnDeselect(BaseEventData eventData)
    {
        if (onDeselect != null) onDeselect(gameObject);
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        if (onEnter != null) onEnter(gameObject);
    }

    public static EventTriggerListener Get(GameObject go)
    {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (listener == null) listener = go.AddComponent<EventTriggerListener>();
        return listener;
    }
}
