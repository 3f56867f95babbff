/*
 * A modal prompt. Show sets the text and the two callbacks, and Update polls the OK/Submit and
 * Cancel buttons every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIF_MsgBox : MonoBehaviour {
    System.Action _onOK;
    System.Action _onCancel;

    public void Show(string content, System.Action onOK, System.Action onCancel) {
        _onOK = onOK;
        _onCancel = onCancel;

        var tr = transform;
        tr.Find("Text").GetComponent<Text>().text = content;
    }

    /// <summary>
    /// Submit acts only while an OK callback is set. It runs the callback once, then destroys the
    /// box.
    /// </summary>
    void OnSubmit() {
        if (null != _onOK) {
            _onOK();
            _onOK = null;
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Closing always destroys the box, and the cancel callback is optional.
    /// </summary>
    void OnClose() {
        if (null != _onCancel) {
            _onCancel();
        }
        _onCancel = null;
        Destroy(gameObject);
    }

    void Update() {
        if (Input.GetButtonDown("OK") || Input.GetButtonDown("Submit")) {
            OnSubmit();
        }

        if (Input.GetButtonDown("Cancel") || Input.GetButtonDown("UI返回")) {
            OnClose();
        }
    }
}
