/*
 * Builds a controls settings page where row 0 picks the binding plan and rows 1 to 18 each show
 * one JoyHelper.Key that the player can rebind. Init gives the base page nineteen row handlers in
 * order. Each handler stores its row in _sel and its key in _key, and OnSubmit and the capture
 * coroutines read those fields later. On row 0, left and right step the plan between 0 and 1 and
 * store it under Const.JoyPlan. Submitting any other row captures a gamepad button if
 * BaseFun.HasJoy() is true, or a keyboard key otherwise, saves it, and switches to the custom plan
 * through SetPlan_DIY, which needs _planBtn from OnPlan.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using XInputDotNetPure;

public class JoyView : SysPage
{
    /// <summary>
    /// Plan index shown on row 0; kept in 0.._choMax by the clamps in OnSelectPre and OnSelectNext.
    /// </summary>
    int      _choSel;
    int      _choMax;

    /// <summary>
    /// Key bound to the current row; JoyHelper.Key.None while row 0 is current.
    /// </summary>
    JoyHelper.Key _key;
    /// <summary>
    /// Row 0's button, remembered so SetPlan_DIY can relabel it after a rebind from another row.
    /// </summary>
    ItemButton _planBtn;

    Transform _tipPanel;

    public void Init(Transform tr,Transform tipPanel)
    {
        _tipPanel = tipPanel;

        // The list order fixes the rows: entry 0 is the plan row, and entry n for n from 1 to 18
        // is the handler that sets _sel to n.
        Init(tr, new List<Action<ItemButton>>()
        {
            OnPlan,
            OnLeft, OnRight, OnUp, OnDown,
            OnCamLeft, OnCamRight, OnCamUp, OnCamDown,
            OnPuGong, OnRoll,
            OnSkill1, OnSkill2, OnFBSkill, OnXZSkill,
            OnDrug1,OnDrug2,OnDrug3,OnDrug4
        });
    }

    public override void OnSelectPre()
    {
        // Only the plan row steps. With _choMax 1, stepping left from 0 gives Clamp(-1, 0, 1) = 0,
        // but the value is still saved and the page refreshed.
        if (_sel == 0)
        {
            _choSel = Mathf.Clamp(_choSel - 1, 0, _choMax);
            PlayerPrefs.SetInt(Const.JoyPlan, _choSel);
            Refrash(true);
        }
    }

    public override void OnSelectNext()
    {
        if (_sel == 0)
        {
            _choSel = Mathf.Clamp(_choSel + 1, 0, _choMax);
            PlayerPrefs.SetInt(Const.JoyPlan, _choSel);
            Refrash(true);
        }
    }

    public override void OnSubmit()
    {
        if (_sel != 0)
        {
            // With a pad present, keys whose JoyHelper.Default entry has bJoy false show a tip and
            // cannot be rebound. Without a pad, every key row can take a keyboard key.
            if (BaseFun.HasJoy())
            {
                // JoyHelper.Default is indexed by the enum's integer value, so its order must
                // follow JoyHelper.Key.
                if (JoyHelper.Default[(int)_key].bJoy)
                    StartCoroutine(DetectJoy(JoyHelper.JoyName(_key)));
                else
                    ResMgr.ShowCenterTip("该按键不可更改.");
            }
            else
                StartCoroutine(DetectKey(JoyHelper.KeyName(_key)));
        }
    }

    /// <summary>
    /// Polls player one's XInput pad every frame until one of six buttons is pressed or the "UI返回"
    /// button cancels, then saves the button name under joyName.
    /// </summary>
    IEnumerator DetectJoy(string joyName)
    {
        _tipPanel.gameObject.SetActive(true);
        _tipPanel.GetComponentInChildren<Text>().text = string.Empty;
        // Yielding here makes the polling loop start on a later frame than the submit press that
        // started this coroutine.
        yield return new WaitForSecondsRealtime(0.24f);

        _tipPanel.GetComponentInChildren<Text>().text = "请按下要设置的手柄按键\n\n                 <size=16>back取消设置</size>"; 

        string joyStr = string.Empty;

        while (true)
        {
            GamePadState state = GamePad.GetState(PlayerIndex.One);
            // The checks run in order, so if several buttons are held at once, the earliest in
            // this chain wins. For example, A and Y together give "JoyBtn0".
            if (state.Buttons.A == ButtonState.Pressed)
            {
                joyStr = "JoyBtn0";

                break;
            }
            else if (state.Buttons.B == ButtonState.Pressed)
            {
                joyStr = "JoyBtn1";

                break;
            }
            else if (state.Buttons.X== ButtonState.Pressed)
            {
                joyStr = "JoyBtn2";

                break;
            }
            else if (state.Buttons.Y == ButtonState.Pressed)
            {
                joyStr = "JoyBtn3";

                break;
            }
            else if (state.Buttons.LeftShoulder == ButtonState.Pressed)
            {
                joyStr = "JoyBtn4";

                break;
            }
            else if (state.Buttons.RightShoulder == ButtonState.Pressed)
            {
                joyStr = "JoyBtn5";

                break;
            }
            else if (Input.GetButtonDown("UI返回"))
            {
                break;
            }

            yield return null;
        }

        // An empty joyStr means the cancel button ended the loop, so nothing is saved.
        if (joyStr.Length > 0)
        {
            PlayerPrefs.SetString(joyName, joyStr);

            // _key is read only now, so the saved button goes to whichever row is current when the
            // press arrives.
            JoyHelper.diyKeys[_key].joy = joyStr;

            // While already on the custom plan, only the page is refreshed. Otherwise SetPlan_DIY
            // also switches the stored plan.
            if (ResMgr.joyCfgDIY)
                Refrash(false);
            else
                SetPlan_DIY();
        }

        yield return new WaitForSecondsRealtime(0.24f);
        _tipPanel.gameObject.SetActive(false);
    }

    IEnumerator DetectKey(string keyName)
    {
        _tipPanel.gameObject.SetActive(true);
        _tipPanel.GetComponentInChildren<Text>().text = string.Empty;
        yield return new WaitForSecondsRealtime(0.24f);

        _tipPanel.GetComponentInChildren<Text>().text = "请按下要设置的键盘按键\n\n            <size=16>[退格键]取消设置</size>";

        KeyCode inputKey = KeyCode.None;

        while (true)
        {
            // Every frame, all KeyCode values are scanned in enum order, and the first one whose
            // key went down this frame is taken.
            Array keyCodes = Enum.GetValues(typeof(KeyCode));

            for (var i = 0; i < keyCodes.Length; i++)
            {
                KeyCode item = (KeyCode)keyCodes.GetValue(i);

                if (Input.GetKeyDown(item))
                {
                    inputKey = item;

                    break;
                }
            }

            if (inputKey != KeyCode.None)
                break;

            yield return null;
        }

        // Backspace and Escape end the wait but count as cancel, so they can never be bound to a
        // key.
        if (inputKey != KeyCode.None && inputKey != KeyCode.Backspace && inputKey != KeyCode.Escape)
        {
            PlayerPrefs.SetInt(keyName, (int)inputKey);

            JoyHelper.diyKeys[_key].key = inputKey;

            if (ResMgr.joyCfgDIY)
                Refrash(false);
            else
                SetPlan_DIY();
        }

        yield return new WaitForSecondsRealtime(0.24f);
        _tipPanel.gameObject.SetActive(false);
    }

    void OnPlan(ItemButton ibtn)
    {
        _sel = 0;
        _key = JoyHelper.Key.None;
        _choMax = 1;
        // If no plan is stored, Const.JOYPLAN_DEFUALT is used. A stored value other than 0 or 1
        // leaves the label and ResMgr.joyCfgDIY as they were.
        _choSel = PlayerPrefs.GetInt(Const.JoyPlan, Const.JOYPLAN_DEFUALT);
        // The arrow flags mark the ends of the range. With _choMax 1, value 0 gives (true, false)
        // and value 1 gives (false, true).
        RefrashChoArrow(ibtn, _choSel == 0, _choSel == _choMax);
        _planBtn = ibtn;

        switch (_choSel)
        {
            case 0: // 默认
                ibtn.transform.Find("Value").GetComponentInChildren<Text>().text = "默认";
                ResMgr.joyCfgDIY = false;
                break;
            case 1: // 自定义
                ibtn.transform.Find("Value").GetComponentInChildren<Text>().text = "自定义";
                ResMgr.joyCfgDIY = true;
                break;
        }
    }

    /// <summary>
    /// Switches to the custom plan after a rebind made while the default plan was active. It relies
    /// on _planBtn having been set by OnPlan.
    /// </summary>
    void SetPlan_DIY()
    {
        PlayerPrefs.SetInt(Const.JoyPlan, Const.JOYPLAN_DIY);
        ResMgr.joyCfgDIY = true;
        _planBtn.transform.Find("Value").GetComponentInChildren<Text>().text = "自定义";
        // Passes the same flags OnPlan computes when _choSel equals _choMax.
        RefrashChoArrow(_planBtn, false, true);
        Refrash(true);
    }

    /// <summary>
    /// Linear search over the configured pad sprites; returns the first one whose key matches, or
    /// null if none matches.
    /// </summary>
    Sprite Joy2Image(string joy)
    {
        foreach (var it in ResMgr.solidData.joyBtns)
        {
            if (it.key == joy)
                return it.sprite;
        }

        return null;
    }

    void RefrashShow(ItemButton ibtn,JoyHelper.Key k)
    {
        if (BaseFun.HasJoy())
        {
            // Keys that cannot be rebound on a pad are shown greyed out, and their icon sprite is
            // not updated.
            if (!JoyHelper.Default[(int)k].bJoy)
            {
                ibtn.transform.Find("Title").GetComponent<Text>().color = Color.gray;
                ibtn.transform.Find("Cfg/JoyTip").GetComponent<Image>().color = Color.gray;
            }
            else
            {
                ibtn.transform.Find("Title").GetComponent<Text>().color = Color.white;
                ibtn.transform.Find("Cfg/JoyTip").GetComponent<Image>().sprite = Joy2Image(JoyHelper.Trans2Joy(k));
                ibtn.transform.Find("Cfg/JoyTip").GetComponent<Image>().color = Color.white;
            }
        }
        else
        {
            ibtn.transform.Find("Title").GetComponent<Text>().color = Color.white;
            // Keyboard mode shows the key as its KeyCode enum name.
            ibtn.transform.Find("Cfg/KeyTip").GetComponent<Text>().text = JoyHelper.Trans2Key(k).ToString();
        }
    }

    /// <summary>
    /// Like the seventeen handlers after it, this one only sets the row index and key and redraws
    /// the row's binding.
    /// </summary>
    void OnLeft(ItemButton ibtn)
    {
        _sel = 1;
        _key = JoyHelper.Key.MoveL;

        RefrashShow(ibtn, _key);
    }

    void OnRight(ItemButton ibtn)
    {
        _sel = 2;
        _key = JoyHelper.Key.MoveR;

        RefrashShow(ibtn, _key);
    }

    void OnUp(ItemButton ibtn)
    {
        _sel = 3;
        _key = JoyHelper.Key.MoveU;

        RefrashShow(ibtn, _key);
    }

    void OnDown(ItemButton ibtn)
    {
        _sel = 4;
        _key = JoyHelper.Key.MoveD;

        RefrashShow(ibtn, _key);
    }

    void OnCamLeft(ItemButton ibtn)
    {
        _sel = 5;
        _key = JoyHelper.Key.CamL;

        RefrashShow(ibtn, _key);
    }

    void OnCamRight(ItemButton ibtn)
    {
        _sel = 6;
        _key = JoyHelper.Key.CamR;

        RefrashShow(ibtn, _key);
    }

    void OnCamUp(ItemButton ibtn)
    {
        _sel = 7;
        _key = JoyHelper.Key.CamU;

        RefrashShow(ibtn, _key);
    }

    void OnCamDown(ItemButton ibtn)
    {
        _sel = 8;
        _key = JoyHelper.Key.CamD;

        RefrashShow(ibtn, _key);
    }

    void OnPuGong(ItemButton ibtn)
    {
        _sel = 9;
        _key = JoyHelper.Key.普攻;

        RefrashShow(ibtn, _key);
    }

    void OnRoll(ItemButton ibtn)
    {
        _sel = 10;
        _key = JoyHelper.Key.翻滚;

        RefrashShow(ibtn, _key);
    }

    void OnSkill1(ItemButton ibtn)
    {
        _sel = 11;
        _key = JoyHelper.Key.技能1;

        RefrashShow(ibtn, _key);
    }

    void OnSkill2(ItemButton ibtn)
    {
        _sel = 12;
        _key = JoyHelper.Key.技能2;

        RefrashShow(ibtn, _key);
    }

    void OnFBSkill(ItemButton ibtn)
    {
        _sel = 13;
        _key = JoyHelper.Key.法宝技;

        RefrashShow(ibtn, _key);
    }

    void OnXZSkill(ItemButton ibtn)
    {
        _sel = 14;
        _key = JoyHelper.Key.协战技;

        RefrashShow(ibtn, _key);
    }

    void OnDrug1(ItemButton ibtn)
    {
        _sel = 15;
        _key = JoyHelper.Key.物品1;

        RefrashShow(ibtn, _key);
    }

    void OnDrug2(ItemButton ibtn)
    {
        _sel = 16;
        _key = JoyHelper.Key.物品2;

        RefrashShow(ibtn, _key);
    }

    void OnDrug3(ItemButton ibtn)
    {
        _sel = 17;
        _key = JoyHelper.Key.物品3;

        RefrashShow(ibtn, _key);
    }

    /// <summary>
    /// Last row; _sel 18 is entry 18, the final entry of the list in Init.
    /// </summary>
    void OnDrug4(ItemButton ibtn)
    {
        _sel = 18;
        _key = JoyHelper.Key.物品4;

        RefrashShow(ibtn, _key);
    }

    /// <summary>
    /// Returns the existing page on this transform, or adds one and runs Init once. When a page
    /// already exists, tipPanel is ignored.
    /// </summary>
    public static JoyView Get(Transform tr,Transform tipPanel)
    {
        var view = tr.GetComponent<JoyView>();

        if (!view)
        {
            view = tr.gameObject.AddComponent<JoyView>();
            view.Init(tr, tipPanel);
        }

        return view;
    }
}
