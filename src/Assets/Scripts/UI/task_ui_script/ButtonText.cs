/*
 * Each frame, sets a Text to normalColor or disableColor depending on whether the Button on this
 * object or its nearest parent is interactable.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonText : MonoBehaviour
{
    private Button _bt;
    private Text _t;
    public Color normalColor = Color.white;
    public Color disableColor = Color.white;

    void Awake()
    {
        _bt = this.GetComponentInParent<Button>();
        _t = this.GetComponent<Text>();
    }

    void Update()
    {
        if (_bt.interactable)
        {
            _t.color = normalColor;
        }
        else
        {
            _t.color = disableColor;
        }
    }
}
