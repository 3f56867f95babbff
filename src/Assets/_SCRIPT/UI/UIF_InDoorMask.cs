/*
 * Shows or hides the mask, first moving it before its siblings so it draws behind them.
 */
using UnityEngine;

public class UIF_InDoorMask : MonoBehaviour
{
	public void Show(bool bShow)
    {
        transform.SetAsFirstSibling();
        gameObject.SetActive(bShow);
    }
}
