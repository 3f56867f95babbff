/*
 * Implements a paged system menu. Each page is a SysPage that wraps its row buttons in an
 * ExScrollView and pairs each row with an Action callback. Line up and line down move the page's
 * _sel and highlight that row through SelPage, while OnSelectPre and OnSelectNext change the value
 * of the row last highlighted. RecordView loads, saves or exits on submit. DisplayView stores
 * graphics choices as PlayerPrefs integers and applies them to QualitySettings and Screen, and
 * SoundView stores 0–1 volumes as PlayerPrefs floats and pushes them into audio mixers. Each
 * page's static Get adds and initializes the component at most once per transform.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.CompilerServices;

/// <summary>
/// Holds the ItemButton rows found under a ScrollRect's content and tracks which one is selected.
/// </summary>
public class ExScrollView : UIBehaviour
{
    public ExScrollView() {}
    /// <summary>
    /// Index into _btns of the highlighted row; SelPage uses it to deselect the old row before
    /// selecting the new one.
    /// </summary>
    int _sel;
    ScrollRect _items;
    /// <summary>
    /// Marker transforms named RefTop and RefBottom under the viewport; if either is missing,
    /// selecting a row never scrolls the panel.
    /// </summary>
    Transform _refTop, _refBottom;
    /// <summary>
    /// True only while RefrashAll runs, so the temporary selections it makes do not scroll the
    /// panel.
    /// </summary>
    bool _bAllRefrashing;
    List<ItemButton> _btns = new List<ItemButton>();

    /// <summary>
    /// Wraps every child Button of the content in an ItemButton, in child order, with pFuns[i] as
    /// its data; children beyond the callback list get null and so run no callback. sel must be a
    /// valid child index, since that row is selected right away.
    /// </summary>
    public void Init(int sel, List<Action<ItemButton>> pFuns)
    {
        _bAllRefrashing = false;
        _items = transform.GetComponent<ScrollRect>();
        _refTop = _items.viewport.transform.Find("RefTop");
        _refBottom = _items.viewport.transform.Find("RefBottom");
        Transform tr = _items.content.transform;
        for (int i = 0; i < tr.childCount; i++) {
            Button obj = tr.GetChild(i).GetComponent<Button>();
            ItemButton pb = ItemButton.Get(obj, i < pFuns.Count ? pFuns[i] : null);
            _btns.Add(pb);
        }
        _sel = sel;
        _btns[sel].OnSelect(true);
    }

    /// <summary>
    /// Deselects the current row, passing the new one as the next target, then selects the new row
    /// and records it. Passing the index that is already selected still deselects and reselects
    /// that row, which SysPage.Refrash uses to redraw the current row.
    /// </summary>
    public void SelPage(int sel)
    {
        _btns[_sel].OnDeselect(_btns[sel], true);
        _sel = sel;
        _btns[sel].OnSelect(true);
    }

    /// <summary>
    /// Selects and immediately deselects every row in list order so each row can rerun its select
    /// handling and redraw its value. It leaves no row highlighted, so callers follow with SelPage.
    /// </summary>
    public void RefrashAll()
    {
        _bAllRefrashing = true;
        foreach (var pb in _btns) {
            pb.OnSelect(true);
            pb.OnDeselect(null, true);
        }
        _bAllRefrashing = false;
    }

    /// <summary>
    /// Runs the row's stored Action, if any, then has BaseFun.ScrollPanelBySelect scroll the
    /// content for this row using the two markers; scrolling is skipped during RefrashAll or when a
    /// marker is absent.
    /// </summary>
    void OnItemSelected(ItemButton btn)
    {
        var fun = btn.data as Action<ItemButton>;
        if (fun != null) fun(btn);
        if (!_bAllRefrashing && _refTop && _refBottom) BaseFun.ScrollPanelBySelect(_items.content, btn.transform, _refTop, _refBottom);
    }


}


/// <summary>
/// Base for a menu page: keeps the selected row index and the ExScrollView and moves the selection
/// on line up/down input, while subclasses supply the row callbacks and the left/right value
/// changes.
/// </summary>
public abstract class SysPage: UIBehaviour, IPage
{
    protected SysPage() {}
    protected int _sel;
    protected ExScrollView _view;
    /// <summary>
    /// Highest row index, one less than the callback count; line navigation is clamped to 0.._max.
    /// </summary>
    int _max;

    /// <summary>
    /// Expects the scroll view as tr's first child. The object is made active for the setup and
    /// then returned to its previous active state, so a hidden page stays hidden; row 0 starts
    /// selected.
    /// </summary>
    protected void Init(Transform tr, List<Action<ItemButton>> pFuns)
    {
        bool b = tr.gameObject.activeSelf;
        tr.gameObject.SetActive(true);
        _max = pFuns.Count - 1;
        _view = tr.GetChild(0).gameObject.AddComponent<ExScrollView>();
        _view.Init(0, pFuns);
        tr.gameObject.SetActive(b);
    }

    public void Hide() {}

    public void Show()
    {
        Refrash(true);
    }

    /// <summary>
    /// _sel is copied first because row callbacks can assign it (DisplayView's do), and a full
    /// refresh runs through every row. With bAll false, only the current row is reselected and
    /// redrawn.
    /// </summary>
    public void Refrash(bool bAll)
    {
        int sel = _sel;
        if (bAll) _view.RefrashAll();
        _view.SelPage(sel);
    }

    public virtual void OnLineUp()
    {
        // Example: with 8 rows _max is 7, so line up on row 0 stays on 0 and line down on row 7
        // stays on 7.
        _sel = Mathf.Clamp(_sel - 1, 0, _max);
        _view.SelPage(_sel);
    }

    public virtual void OnLineDown()
    {
        _sel = Mathf.Clamp(_sel + 1, 0, _max);
        _view.SelPage(_sel);
    }

    /// <summary>
    /// Does nothing by default; among these pages only RecordView acts on submit.
    /// </summary>
    public virtual void OnSubmit() {}

    public abstract void OnSelectPre();
    public abstract void OnSelectNext();

    /// <summary>
    /// Greys the left arrow at the lowest choice and the right arrow at the highest, otherwise
    /// white; the row needs Value/Cusor/CusorL and Value/Cusor/CusorR children with Images.
    /// </summary>
    protected void RefrashChoArrow(ItemButton pb, bool atMin, bool atMax)
    {
        pb.transform.Find("Value/Cusor/CusorL").GetComponent<Image>().color = atMin ? Color.grey : Color.white;
        pb.transform.Find("Value/Cusor/CusorR").GetComponent<Image>().color = atMax ? Color.grey : Color.white;
    }

}


/// <summary>
/// Three-row page whose rows only record which action is highlighted; the action itself runs on
/// submit.
/// </summary>
public class RecordView: SysPage
{
    public RecordView() {}
    /// <summary>
    /// 0 load, 1 save, 2 exit, set by the row callbacks as rows are selected.
    /// </summary>
    int _choSel;

    public void Init(Transform tr)
    {
        var list = new List<Action<ItemButton>>() { OnLoad, OnSave, OnExit };
        Init(tr, list);
    }

    public override void OnSelectPre() {}

    public override void OnSelectNext() {}

    /// <summary>
    /// Each branch that proceeds sends OnClose up the hierarchy before it acts.
    /// </summary>
    public override void OnSubmit()
    {
        if (_choSel == 0) {
            SendMessageUpwards("OnClose");
            ResMgr.UI_Record.Load();
        }
        else if (_choSel == 1) {
            // Saving is refused while the game event set contains the 禁止存档 flag; the menu then
            // stays open and only a centered tip is shown.
            if (ResMgr.gevent.Contains((int)FunEvent.禁止存档)) {
                ResMgr.ShowCenterTip("当前<color=red>禁止存档</color>", 3);
                return;
            }
            SendMessageUpwards("OnClose");
            ResMgr.UI_Record.Save();
        }
        else if (_choSel == 2) {
            // Exit releases the team's control and then loads the Login scene.
            SendMessageUpwards("OnClose");
            Team.Get.OnLeaveCtrl();
            SceneManager.LoadScene("Login");
        }
    }

    void OnLoad(ItemButton ibtn) { _choSel = 0; }
    void OnSave(ItemButton ibtn) { _choSel = 1; }
    void OnExit(ItemButton ibtn) { _choSel = 2; }

    /// <summary>
    /// Returns the component already on tr, or adds one and runs Init, so repeated calls never
    /// rebuild the rows.
    /// </summary>
    public static RecordView Get(Transform tr)
    {
        var view = tr.GetComponent<RecordView>();
        if (!view) {
            view = tr.gameObject.AddComponent<RecordView>();
            view.Init(tr);
        }
        return view;
    }

}


/// <summary>
/// Eight-row graphics page. Each row callback sets _sel, _choMax and _choPref for its row, reads
/// the stored choice, updates arrows and label, and applies the setting, so reselecting a row both
/// redraws and reapplies it.
/// </summary>
public class DisplayView: SysPage
{
    public DisplayView() {}
    /// <summary>
    /// _choSel is the current row's stored choice and _choMax its highest allowed value.
    /// </summary>
    int _choSel, _choMax;
    string[] choItems;
    /// <summary>
    /// Set when the preset row's value changes; OnPlan consumes it to overwrite the other rows'
    /// stored choices with the preset's values.
    /// </summary>
    bool _resetAll = false;
    /// <summary>
    /// PlayerPrefs key of the row whose callback ran last; OnSelectPre and OnSelectNext write to
    /// it.
    /// </summary>
    string _choPref = string.Empty;

    public void Init(Transform tr)
    {
        var list = new List<Action<ItemButton>>() { OnPlan, OnResolution, OnFullScr, OnVSync, OnAA, OnShadow, OnLOD, OnAE };
        Init(tr, list);
    }

    /// <summary>
    /// Applies every stored display choice without touching the UI. Each reader uses the same
    /// default as its row callback, so unset keys yield the settings the menu shows; a stored value
    /// matching no case leaves that setting unchanged.
    /// </summary>
    public static void RefrashSetting()
    {
        RefrashPlanQuality();
        RefrashResolution();
        RefrashScreenMode();
        RefrashVSync();
        RefrashAA();
        RefrashShadow();
        RefrashLOD();
        RefrashAE();
    }

    /// <summary>
    /// Steps the current row's choice down, clamped to 0.._choMax, and stores it. On the preset row
    /// (_sel 0) it also sets _resetAll and requests a full refresh: OnPlan, first in the row list,
    /// writes the preset's values for the other keys, and the rows after it read and apply them.
    /// </summary>
    public override void OnSelectPre()
    {
        _resetAll = _sel == 0;
        _choSel = Mathf.Clamp(_choSel - 1, 0, _choMax);
        PlayerPrefs.SetInt(_choPref, _choSel);
        Refrash(_sel == 0);
    }

    /// <summary>
    /// Mirror of OnSelectPre. For example, preset 1 becomes 2 and is saved under DisplayPlan, and
    /// the full refresh has OnPlan store resolution 2, shadow 2 and LOD 3 before the later rows
    /// redraw.
    /// </summary>
    public override void OnSelectNext()
    {
        _resetAll = _sel == 0;
        _choSel = Mathf.Clamp(_choSel + 1, 0, _choMax);
        PlayerPrefs.SetInt(_choPref, _choSel);
        Refrash(_sel == 0);
    }

    //////////////////////////// Item0
    void OnPlan(ItemButton ibtn)
    {
        // Preset choices run 0–3; an unset key defaults to 3, the same default RefrashPlanQuality
        // uses.
        _sel = 0;
        _choMax = 3;
        _choPref = "DisplayPlan";
        _choSel = PlayerPrefs.GetInt(_choPref, 3);
        RefrashChoArrow(ibtn, _choSel == 0, _choSel == _choMax);
        switch (_choSel) {
        case 0:
            ibtn.transform.Find("Value").GetComponentInChildren<Text>().text = "低画质";
            // Only a left/right change on this row overwrites the other keys; plain reselection
            // keeps the individual settings.
            if (_resetAll) {
                PlayerPrefs.SetInt("DisplayResolution", 0);
                PlayerPrefs.SetInt("DisplayFullScr", 0);
                PlayerPrefs.SetInt("DisplayVSync", 0);
                PlayerPrefs.SetInt("DisplayAA", 0);
                PlayerPrefs.SetInt("DisplayShadow", 0);
                PlayerPrefs.SetInt("DisplayLOD", 0);
                PlayerPrefs.SetInt("DisplayAE", 0);
                _resetAll = false;
                RefrashPlanQuality();
            }
            break;
        case 1:
            ibtn.transform.Find("Value").GetComponentInChildren<Text>().text = "中画质";
            if (_resetAll) {
                PlayerPrefs.SetInt("DisplayResolution", 1);
                PlayerPrefs.SetInt("DisplayFullScr", 0);
                PlayerPrefs.SetInt("DisplayVSync", 0);
                PlayerPrefs.SetInt("DisplayAA", 0);
                PlayerPrefs.SetInt("DisplayShadow", 1);
                PlayerPrefs.SetInt("DisplayLOD", 1);
                PlayerPrefs.SetInt("DisplayAE", 0);
                RefrashPlanQuality();
                _resetAll = false;
            }
            break;
        case 2:
            ibtn.transform.Find("Value").GetComponentInChildren<Text>().text = "高画质";
            if (_resetAll) {
                PlayerPrefs.SetInt("DisplayResolution", 2);
                PlayerPrefs.SetInt("DisplayFullScr", 0);
                PlayerPrefs.SetInt("DisplayVSync", 1);
                PlayerPrefs.SetInt("DisplayAA", 1);
                PlayerPrefs.SetInt("DisplayShadow", 2);
                PlayerPrefs.SetInt("DisplayLOD", 3);
                PlayerPrefs.SetInt("DisplayAE", 1);
                RefrashPlanQuality();
                _resetAll = false;
            }
            break;
        case 3:
            ibtn.transform.Find("Value").GetComponentInChildren<Text>().text = "极高画质";
            if (_resetAll) {
                PlayerPrefs.SetInt("DisplayResolution", 4);
                PlayerPrefs.SetInt("DisplayFullScr", 1);
                PlayerPrefs.SetInt("DisplayVSync", 1);
                PlayerPrefs.SetInt("DisplayAA", 2);
                PlayerPrefs.SetInt("DisplayShadow", 2);
                PlayerPrefs.SetInt("DisplayLOD", 3);
                PlayerPrefs.SetInt("DisplayAE", 1);
                RefrashPlanQuality();
                _resetAll = false;
            }
            break;
        }
    }

    /// <summary>
    /// Maps the stored preset to the QualitySettings fields no other row sets: pixel lights, soft
    /// particles, texture limit, anisotropic filtering, shadowmask mode, shadow resolution and
    /// distance, and bone blend weights.
    /// </summary>
    static void RefrashPlanQuality()
    {
        switch (PlayerPrefs.GetInt("DisplayPlan", 3)) {
        case 0:
            QualitySettings.pixelLightCount = 0;
            QualitySettings.softParticles = false;
            QualitySettings.masterTextureLimit = 1;
            QualitySettings.anisotropicFiltering = AnisotropicFiltering.Disable;
            QualitySettings.shadowmaskMode = ShadowmaskMode.Shadowmask;
            QualitySettings.shadowResolution = ShadowResolution.Low;
            QualitySettings.shadowDistance = 15;
            QualitySettings.shadowCascades = 0;
            QualitySettings.blendWeights = BlendWeights.OneBone;
            break;
        case 1:
            QualitySettings.pixelLightCount = 2;
            QualitySettings.softParticles = false;
            QualitySettings.masterTextureLimit = 0;
            QualitySettings.anisotropicFiltering = AnisotropicFiltering.Enable;
            QualitySettings.shadowmaskMode = ShadowmaskMode.Shadowmask;
            QualitySettings.shadowResolution = ShadowResolution.Medium;
            QualitySettings.shadowDistance = 40;
            QualitySettings.shadowCascades = 0;
            QualitySettings.blendWeights = BlendWeights.TwoBones;
            break;
        case 2:
            QualitySettings.pixelLightCount = 4;
            QualitySettings.softParticles = true;
            QualitySettings.masterTextureLimit = 0;
            QualitySettings.anisotropicFiltering = AnisotropicFiltering.Enable;
            QualitySettings.shadowmaskMode = ShadowmaskMode.DistanceShadowmask;
            QualitySettings.shadowResolution = ShadowResolution.High;
            QualitySettings.shadowDistance = 80;
            QualitySettings.shadowCascades = 0;
            QualitySettings.blendWeights = BlendWeights.TwoBones;
            break;
        case 3:
            QualitySettings.pixelLightCount = 20;
            QualitySettings.softParticles = true;
            QualitySettings.masterTextureLimit = 0;
            QualitySettings.anisotropicFiltering = AnisotropicFiltering.Enable;
            QualitySettings.shadowmaskMode = ShadowmaskMode.DistanceShadowmask;
            QualitySettings.shadowResolution = ShadowResolution.VeryHigh;
            QualitySettings.shadowDistance = 150;
            QualitySettings.shadowCascades = 0;
            QualitySettings.blendWeights = BlendWeights.FourBones;
            break;
        }
    }
    //////////////////////////// Item1
    void OnResolution(ItemButton ibtn)
    {
        // Choices 0–3 are fixed sizes and 4 uses the last entry of Screen.resolutions; the default
        // 1 matches RefrashResolution.
        _sel = 1;
        _choMax = 4;
        _choPref = "DisplayResolution";
        _choSel = PlayerPrefs.GetInt(_choPref, 1);
        RefrashChoArrow(ibtn, _choSel == 0, _choSel == _choMax);
        switch (_choSel) {
        case 0:
            ibtn.transform.Find("Value").GetComponentInChildren<Text>().text = "960x540";
            break;
        case 1:
            ibtn.transform.Find("Value").GetComponentInChildren<Text>().text = "1280x720";
            break;
        case 2:
            ibtn.transform.Find("Value").GetComponentInChildren<Text>().text = "1600x900";
            break;
        case 3:
            ibtn.transform.Find("Value").GetComponentInChildren<Text>().text = "1920x1080";
            break;
        case 4:
            ibtn.transform.Find("Value").GetComponentInChildren<Text>().text = "自动";
            break;
        }
        // The resolution change is applied one frame later by a coroutine; each run of this
        // callback starts a new one.
        StartCoroutine(_DelayFrashResolution());
    }

    IEnumerator _DelayFrashResolution()
    {
        yield return null;
        RefrashResolution();
    }

    /// <summary>
    /// Combines the stored resolution with the stored full-screen flag, so both rows feed one
    /// SetResolution call.
    /// </summary>
    static void RefrashResolution()
    {
        int res = PlayerPrefs.GetInt("DisplayResolution", 1);
        int full = PlayerPrefs.GetInt("DisplayFullScr", 0);
        switch (res) {
        case 0: Screen.SetResolution(960, 540, full == 1); break;
        case 1: Screen.SetResolution(1280, 720, full == 1); break;
        case 2: Screen.SetResolution(1600, 900, full == 1); break;
        case 3: Screen.SetResolution(1920, 1080, full == 1); break;
        case 4:
            Resolution[] resolutions = Screen.resolutions;
            Screen.SetResolution(resolutions[resolutions.Length-1].width, resolutions[resolutions.Length-1].height, full == 1); break;
        }
    }
    //////////////////////////// Item2
    void OnFullScr(ItemButton ibtn)
    {
        // Two choices: 0 windowed, 1 full screen.
        _sel = 2;
        _choMax = 1;
        _choPref = "DisplayFullScr";
        _choSel = PlayerPrefs.GetInt(_choPref, 0);
        RefrashChoArrow(ibtn, _choSel == 0, _choSel == _choMax);
        switch (_choSel) {
        case 0:
            ibtn.transform.Find("Value").GetComponentInChildren<Text>().text = "窗口";
            break;
        case 1:
            ibtn.transform.Find("Value").GetComponentInChildren<Text>().text = "全屏";
            break;
        }
        RefrashScreenMode();
    }

    /// <summary>
    /// Keeps the current width and height and changes only the full-screen flag, through
    /// SetResolution and Screen.fullScreen.
    /// </summary>
    static void RefrashScreenMode()
    {
        switch (PlayerPrefs.GetInt("DisplayFullScr", 0)) {
        case 0: Screen.SetResolution(Screen.width, Screen.height, false); Screen.fullScreen = false; break;
        case 1: Screen.SetResolution(Screen.width, Screen.height, true); Screen.fullScreen = true; break;
        }
    }
    //////////////////////////// Item3
    void OnVSync(ItemButton ibtn)
    {
        // Two choices, 0 off and 1 on, defaulting to on; RefrashVSync maps them directly to
        // vSyncCount.
        _sel = 3;
        _choMax = 1;
        _choPref = "DisplayVSync";
        _choSel = PlayerPrefs.GetInt(_choPref, 1);
        RefrashChoArrow(ibtn, _choSel == 0, _choSel == _choMax);
        switch (_choSel) {
        case 0:
            ibtn.transform.Find("Value").GetComponentInChildren<Text>().text = "关闭";
            break;
        case 1:
            ibtn.transform.Find("Value").GetComponentInChildren<Text>().text = "打开";
            break;
        }
        RefrashVSync();
    }

    static void RefrashVSync()
    {
        switch (PlayerPrefs.GetInt("DisplayVSync", 1)) {
        case 0: QualitySettings.vSyncCount = 0; break;
        case 1: QualitySettings.vSyncCount = 1; break;
        }
    }
    //////////////////////////// Item4
    void OnAA(ItemButton ibtn)
    {
        // Choices 0–3 map to anti-aliasing sample counts 0, 2, 4 and 8; RefrashAA then applies the
        // same mapping from the stored key.
        _sel = 4;
        _choMax = 3;
        _choPref = "DisplayAA";
        _choSel = PlayerPrefs.GetInt(_choPref, 2);
        RefrashChoArrow(ibtn, _choSel == 0, _choSel == _choMax);
        switch (_choSel) {
        case 0:
            ibtn.transform.Find("Value").GetComponentInChildren<Text>().text = "关闭";
            QualitySettings.antiAliasing = 0;
            break;
        case 1:
            ibtn.transform.Find("Value").GetComponentInChildren<Text>().text = "x2";
            QualitySettings.antiAliasing = 2;
            break;
        case 2:
            ibtn.transform.Find("Value").GetComponentInChildren<Text>().text = "x4";
            QualitySettings.antiAliasing = 4;
            break;
        case 3:
            ibtn.transform.Find("Value").GetComponentInChildren<Text>().text = "x8";
            QualitySettings.antiAliasing = 8;
            break;
        }
        RefrashAA();
    }

    static void RefrashAA()
    {
        switch (PlayerPrefs.GetInt("DisplayAA", 2)) {
        case 0: QualitySettings.antiAliasing = 0; break;
        case 1: QualitySettings.antiAliasing = 2; break;
        case 2: QualitySettings.antiAliasing = 4; break;
        case 3: QualitySettings.antiAliasing = 8; break;
        }
    }
    //////////////////////////// Item5
    void OnShadow(ItemButton ibtn)
    {
        // Three choices: shadows off, hard shadows only, or all shadows, defaulting to all.
        _sel = 5;
        _choMax = 2;
        _choPref = "DisplayShadow";
        _choSel = PlayerPrefs.GetInt(_choPref, 2);
        RefrashChoArrow(ibtn, _choSel == 0, _choSel == _choMax);
        switch (_choSel) {
        case 0:
            ibtn.transform.Find("Value").GetComponentInChildren<Text>().text = "关闭";
            break;
        case 1:
            ibtn.transform.Find("Value").GetComponentInChildren<Text>().text = "硬阴影";
            break;
        case 2:
            ibtn.transform.Find("Value").GetComponentInChildren<Text>().text = "软阴影";
            break;
        }
        RefrashShadow();
    }

    static void RefrashShadow()
    {
        switch (PlayerPrefs.GetInt("DisplayShadow", 2)) {
        case 0: QualitySettings.shadows = ShadowQuality.Disable; break;
        case 1: QualitySettings.shadows = ShadowQuality.HardOnly; break;
        case 2: QualitySettings.shadows = ShadowQuality.All; break;
        }
    }
    //////////////////////////// Item6
    void OnLOD(ItemButton ibtn)
    {
        // Choices 0–3 set lodBias to 0.3, 0.7, 1 and 1.5; a higher bias keeps more detailed LOD
        // levels at greater distances.
        _sel = 6;
        _choMax = 3;
        _choPref = "DisplayLOD";
        _choSel = PlayerPrefs.GetInt(_choPref, 3);
        RefrashChoArrow(ibtn, _choSel == 0, _choSel == _choMax);
        switch (_choSel) {
        case 0:
            ibtn.transform.Find("Value").GetComponentInChildren<Text>().text = "近";
            break;
        case 1:
            ibtn.transform.Find("Value").GetComponentInChildren<Text>().text = "中";
            break;
        case 2:
            ibtn.transform.Find("Value").GetComponentInChildren<Text>().text = "远";
            break;
        case 3:
            ibtn.transform.Find("Value").GetComponentInChildren<Text>().text = "极远";
            break;
        }
        RefrashLOD();
    }

    static void RefrashLOD()
    {
        switch (PlayerPrefs.GetInt("DisplayLOD", 3)) {
        case 0: QualitySettings.lodBias = 0.3f; break;
        case 1: QualitySettings.lodBias = 0.7f; break;
        case 2: QualitySettings.lodBias = 1f; break;
        case 3: QualitySettings.lodBias = 1.5f; break;
        }
    }
    //////////////////////////// Item7
    void OnAE(ItemButton ibtn)
    {
        // Toggles ResMgr.isAfterEffects through RefrashAE; defaults to on.
        _sel = 7;
        _choMax = 1;
        _choPref = "DisplayAE";
        _choSel = PlayerPrefs.GetInt(_choPref, 1);
        RefrashChoArrow(ibtn, _choSel == 0, _choSel == _choMax);
        switch (_choSel) {
        case 0:
            ibtn.transform.Find("Value").GetComponentInChildren<Text>().text = "关闭";
            break;
        case 1:
            ibtn.transform.Find("Value").GetComponentInChildren<Text>().text = "开启";
        break;
        }
        RefrashAE();
    }

    static void RefrashAE()
    {
        switch (PlayerPrefs.GetInt("DisplayAE", 1)) {
        case 0: ResMgr.isAfterEffects = false; break;
        case 1: ResMgr.isAfterEffects = true; break;
        }
    }



    /// <summary>
    /// Same lazy pattern as RecordView.Get: the component is added and initialized only on first
    /// use.
    /// </summary>
    public static DisplayView Get(Transform tr)
    {
        var view = tr.GetComponent<DisplayView>();
        if (!view) {
            view = tr.gameObject.AddComponent<DisplayView>();
            view.Init(tr);
        }
        return view;
    }

}

/// <summary>
/// Four volume rows backed by PlayerPrefs floats in 0–1. Unlike DisplayView, the row callbacks do
/// not set _sel, so _sel changes only through line up/down, while _choPref follows the row whose
/// callback ran last.
/// </summary>
public class SoundView: SysPage
{
    public SoundView() {}
    float _choSel;
    string _choPref = string.Empty;

    public void Init(Transform tr)
    {
        var list = new List<Action<ItemButton>>() { OnMain, OnBGM, OnSE, OnTalk };
        Init(tr, list);
    }

    public override void OnSelectPre()
    {
        // Steps by 0.0618 and clamps to 0–1: from the 0.8 master default one step down gives
        // 0.7382, and going from 0 to 1 takes 17 steps, the last one clamped.
        _choSel = Mathf.Clamp(_choSel - 0.0618f, 0, 1f);
        PlayerPrefs.SetFloat(_choPref, _choSel);
        // Refrash(false) reselects only the current row, whose callback reads the saved value
        // back, updates its bar and sets its mixer.
        Refrash(false);
    }

    public override void OnSelectNext()
    {
        _choSel = Mathf.Clamp(_choSel + 0.0618f, 0, 1f);
        PlayerPrefs.SetFloat(_choPref, _choSel);
        Refrash(false);
    }

    //////////////////////////// Item0
    void OnMain(ItemButton ibtn)
    {
        // The PlayerPrefs key and the exposed mixer parameter share the name MasterVolue; renaming
        // one without the other loses saved volumes or stops the mixer update.
        _choPref = "MasterVolue";
        _choSel = PlayerPrefs.GetFloat(_choPref, 0.8f);
        // The fill of the first Image under Value shows the 0–1 volume; BaseFun.Float2DB converts
        // that value before it reaches the mixer.
        ibtn.transform.Find("Value").GetComponentInChildren<Image>().fillAmount = _choSel;
        float volue = BaseFun.Float2DB(_choSel);
        ResMgr.soundMgr.mainMixer.audioMixer.SetFloat("MasterVolue", volue);
    }

    //////////////////////////// Item1
    void OnBGM(ItemButton ibtn)
    {
        // Defaults to 1, as do the SE and Talk rows, while the master row defaults to 0.8.
        _choPref = "BMGVolue";
        _choSel = PlayerPrefs.GetFloat(_choPref, 1f);
        ibtn.transform.Find("Value").GetComponentInChildren<Image>().fillAmount = _choSel;
        ResMgr.soundMgr.bmgMixer.audioMixer.SetFloat("BMGVolue", BaseFun.Float2DB(_choSel));
    }

    //////////////////////////// Item2
    void OnSE(ItemButton ibtn)
    {
        _choPref = "SEVolue";
        _choSel = PlayerPrefs.GetFloat(_choPref, 1f);
        ibtn.transform.Find("Value").GetComponentInChildren<Image>().fillAmount = _choSel;
        ResMgr.soundMgr.seMixer.audioMixer.SetFloat("SEVolue", BaseFun.Float2DB(_choSel));
    }

    //////////////////////////// Item3
    void OnTalk(ItemButton ibtn)
    {
        _choPref = "TalkVolue";
        _choSel = PlayerPrefs.GetFloat(_choPref, 1f);
        ibtn.transform.Find("Value").GetComponentInChildren<Image>().fillAmount = _choSel;
        ResMgr.soundMgr.talkMixer.audioMixer.SetFloat("TalkVolue", BaseFun.Float2DB(_choSel));
    }


    /// <summary>
    /// Same lazy pattern as the other pages' Get: added and initialized once per transform.
    /// </summary>
    public static SoundView Get(Transform tr)
    {
        var view = tr.GetComponent<SoundView>();
        if (!view) {
            view = tr.gameObject.AddComponent<SoundView>();
            view.Init(tr);
        }
        return view;
    }

}
