/*
 * Fades in a text prompt, passes the entered text to a caller's callback when editing ends, then
 * fades out and destroys the prompt.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIF_Input : MonoBehaviour
{
    private System.Action<string> _pFun;

    private UIF_Fade m_Fade;

    void Awake()
    {
        m_Fade = gameObject.AddComponent<UIF_Fade>();
    }
    public void GetInput(System.Action<string> pFun)
    {
        m_Fade.FadeIn(Const.WhiteHya, 0.6f);
        _pFun = pFun;
        InputField input = transform.Find("InputField").GetComponent<InputField>();
        input.ActivateInputField();
        // Each call adds another listener to the same field.
        input.onEndEdit.AddListener(OnEndEdit);
    }
    void OnEndEdit(string text)
    {
        if (_pFun != null)
        {
            _pFun(text);
        }
        m_Fade.FadeOut(Color.white, 0.6f);
        // The one-second delay lets the 0.6 s fade finish first.
        Destroy(gameObject,1f);
    }
}
