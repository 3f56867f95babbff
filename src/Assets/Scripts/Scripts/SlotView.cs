/*
 * View contract that adds a click handler receiving an ItemData.
 */
using UnityEngine;

public interface SlotView : IView
{
    void OnSlotClick(ItemData data);
}
