/*
 * Shows either a joystick tip panel or a keyboard tip panel each frame, depending on
 * BaseFun.HasJoy. SetTip and ShowItem write the same child index in both panels, so the two stay
 * in step.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoTips : MonoBehaviour
{
    private GameObject _joy;
    private GameObject _key;
    private bool _init;

    void Start()
    {
        if (!_init)
        {
            Init();
        }
        ShowTips();
    }

    void Init()
    {
        // The first two children are the two panels, in either order; the one named "JoyTip" is
        // the joystick panel, and the other is taken as the keyboard panel.
        if (transform.GetChild(0).name == "JoyTip")
        {
            _joy = transform.GetChild(0).gameObject;
            _key = transform.GetChild(1).gameObject;
        }
        else
        {
            _joy = transform.GetChild(1).gameObject;
            _key = transform.GetChild(0).gameObject;
        }
        _init = true;
    }

    public void SetTip(int idx, string tip)
    {
        if (!_init)
        {
            Init();
        }
        _joy.transform.GetChild(idx).GetComponentInChildren<Text>().text = tip;
        _key.transform.GetChild(idx).GetComponentInChildren<Text>().text = tip;
    }

    public void ShowItem(int idx, bool bShow)
    {
        if (!_init)
        {
            Init();
        }
        _joy.transform.GetChild(idx).gameObject.SetActive(bShow);
        _key.transform.GetChild(idx).gameObject.SetActive(bShow);
    }

    void Update()
    {
        ShowTips();
    }

    void ShowTips()
    {
        bool isInJoy = BaseFun.HasJoy();
        _joy.SetActive(isInJoy);
        _key.SetActive(!isInJoy);
    }
}
