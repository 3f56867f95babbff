/*
 * Shows four two-valued options (language, talk, pad vibration and camera mode) whose values are
 * kept in PlayerPrefs. Each row handler sets _choMax, points _choPref at its preference key, loads
 * the stored value into _choSel and shows its label. Left and right then write the clamped value
 * back under whichever key the last handler left in _choPref, so a row handler must run before
 * them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OtherView : SysPage
{
    int _choSel;
    int _choMax;
    /// <summary>
    /// Preference key written by OnSelectPre and OnSelectNext. Each row handler replaces it.
    /// </summary>
    string _choPref = string.Empty;

    public void Init(Transform tr)
    {
        Init(tr, new List<Action<ItemButton>>()
        {
            OnLanguage,
            OnTalk,
            OnJoyVibration,
            OnCamMode
        });
    }

    /// <summary>
    /// Steps on any row, unlike JoyView, which steps only on row 0. At value 0, stepping left gives
    /// Clamp(-1, 0, 1) = 0, and the value is still saved.
    /// </summary>
    public override void OnSelectPre()
    {
        _choSel = Mathf.Clamp(_choSel - 1, 0, _choMax);
        PlayerPrefs.SetInt(_choPref, _choSel);
        Refrash(false);
    }

    public override void OnSelectNext()
    {
        _choSel = Mathf.Clamp(_choSel + 1, 0, _choMax);
        PlayerPrefs.SetInt(_choPref, _choSel);
        Refrash(false);
    }

    void OnLanguage(ItemButton ibtn)
    {
        _choMax = 1;
        _choPref = "SysLanguage";
        // Defaults to 0 if nothing is stored. The shown code only updates the label; it changes no
        // other setting.
        _choSel = PlayerPrefs.GetInt(_choPref, 0);
        RefrashChoArrow(ibtn, _choSel == 0, _choSel == _choMax);

        switch (_choSel)
        {
            case 0: // 中文简体
                ibtn.transform.Find("Value").GetComponentInChildren<Text>().text = "简体中文";
                break;
            case 1: // 英文
                ibtn.transform.Find("Value").GetComponentInChildren<Text>().text = "English";
                break;
        }
    }

    void OnTalk(ItemButton ibtn)
    {
        _choMax = 1;
        _choPref = "SysTalk";
        _choSel = PlayerPrefs.GetInt(_choPref, 0);
        RefrashChoArrow(ibtn, _choSel == 0, _choSel == _choMax);

        switch (_choSel)
        {
            case 0: // 中文
                ibtn.transform.Find("Value").GetComponentInChildren<Text>().text = "中文";
                break;
            case 1: // 英文
                ibtn.transform.Find("Value").GetComponentInChildren<Text>().text = "English";
                break;
        }
    }

    void OnJoyVibration(ItemButton ibtn)
    {
        _choMax = 1;
        _choPref = Const.JoyVibration;
        // Uses Const.JOYVIBRATION_ENABLE if nothing is stored. Of the four rows, only this one
        // also pushes the choice into ResMgr.joyVibration.
        _choSel = PlayerPrefs.GetInt(_choPref, Const.JOYVIBRATION_ENABLE);
        RefrashChoArrow(ibtn, _choSel == 0, _choSel == _choMax);

        switch (_choSel)
        {
            case 0: // 关闭
                ibtn.transform.Find("Value").GetComponentInChildren<Text>().text = "关闭";
                ResMgr.joyVibration = false;
                break;
            case 1: // 打开
                ibtn.transform.Find("Value").GetComponentInChildren<Text>().text = "打开";
                ResMgr.joyVibration = true;
                break;
        }
    }

    void OnCamMode(ItemButton ibtn)
    {
        _choMax = 1;
        _choPref = Const.CamMode;
        _choSel = PlayerPrefs.GetInt(_choPref, Const.CAM_MODE_3D);
        RefrashChoArrow(ibtn, _choSel == 0, _choSel == _choMax);

        switch (_choSel)
        {
            case 0: // 3D
                ibtn.transform.Find("Value").GetComponentInChildren<Text>().text = "3D";

                break;
            case 1: // 2D
                 ibtn.transform.Find("Value").GetComponentInChildren<Text>().text = "2D";
                break;
        }
    }

    /// <summary>
    /// Returns the existing page on this transform, or adds one and runs Init once.
    /// </summary>
    public static OtherView Get(Transform tr)
    {
        var view = tr.GetComponent<OtherView>();

        if (!view)
        {
            view = tr.gameObject.AddComponent<OtherView>();
            view.Init(tr);
        }

        return view;
    }
}
