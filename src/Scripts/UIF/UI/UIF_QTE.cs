/*
 * Shows or hides a button and wires its long-press handler to the finish callback.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 按按钮，过个S
/// </summary>
public class UIF_QTE : MonoBehaviour {
    /// <param name="finish">成功按下按钮了</param>
    public void Show(bool bShow, System.Action finish) {
        gameObject.SetActive(bShow);
        var button = transform.Find("Button").GetComponent<Button>();
        if (bShow) {
            // Handlers are added with +=, so each Show(true) adds one more until Show(false)
            // clears them all.
            LPressButton.Get(button).onClickDown += (s) => {
                finish.Invoke();
            };
        } else {
            LPressButton.Get(button).onClickDown = null;
        }
    }
}
