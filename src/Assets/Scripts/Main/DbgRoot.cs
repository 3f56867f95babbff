/*
 * Handles global keyboard input once per frame: stacked Esc handling, the main-menu key, a hidden
 * unlock for debug keys, the debug hotkeys themselves, and screenshots. Awake first records this
 * transform in the static myTr, then initializes ResMgr and CsvMgr unless their isInit flags are
 * already set. While ResMgr.dbgLock is true, Update only watches for the unlock sequence. Once it
 * is false, Update runs the cheat hotkeys and the optional per-frame action in _fun. The Esc and
 * menu branches return early, so they take priority over every key checked after them in the same
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class DbgRoot : MonoBehaviour {
    /// <summary>
    /// Static, so the GM panel object is shared by every DbgRoot and survives between F5 presses.
    /// </summary>
    static GameObject _gmDbg;
	public static Transform myTr;
	/// <summary>
	/// Runs every frame while debug keys are unlocked; F11 switches it between null and
	/// LockHpMpSpTp.
	/// </summary>
	private System.Action _fun;
    /// <summary>
    /// Characters typed since Insert armed detection, compared against Const.dbgKey.
    /// </summary>
    private string _inputStr = string.Empty;
    private bool _dbgDetect;

	public bool m_bLoadRecord = true;

	void Awake() {
		myTr = transform;

        Destroy(null);

        // The isInit guards keep a second DbgRoot from initializing either manager twice.
        if(!ResMgr.isInit) {
            ResMgr.Init();
        }

        if(!CsvMgr.isInit) {
            CsvMgr.Init();
        }
    }

	void Update() {
        // Only the top entry is considered; if that object has been destroyed, Unity's null check
        // fails and it is popped instead. Either way the press is consumed, so each stale entry
        // costs one press.
        if(Input.GetButtonDown("Cancel") && ResMgr.escStack.Count > 0) {
            var gm = ResMgr.escStack.Peek();
            if(gm) {
                gm.SendMessage("OnEscKey", SendMessageOptions.DontRequireReceiver);
            }else {
                ResMgr.escStack.Pop();
            }
            return;
        }

        if(Input.GetButtonDown("UI菜单")) {
            if(ResMgr.escStack.Count > 0) {
                if(ResMgr.escStack.Peek()) ResMgr.escStack.Peek().SendMessage("OnEscKey", SendMessageOptions.DontRequireReceiver);
                else ResMgr.escStack.Pop();
                return;
            }

            // Opens main menu page 0 only when nothing is on the Esc stack, manual control is on
            // and the menu isn't already open.
            if(ResMgr.manulCtrl && !ResMgr.mainIsOpen) {
                ResMgr.UI_MAIN.Show(0);
                return;
            }
        }

        if(ResMgr.dbgLock) {
            if(Input.GetKeyDown(KeyCode.Insert)) {
                _dbgDetect = !_dbgDetect;
            }

            // Input accumulates until its length reaches the key's length and is then compared.
            // With a 4-character key, a wrong 4-character entry stays, and the fifth character
            // clears the buffer for a retry.
            if(_dbgDetect && Input.inputString.Length > 0) {
                _inputStr += Input.inputString;
                if(_inputStr.Length == Const.dbgKey.Length) {
                    if(string.Compare(_inputStr, Const.dbgKey) == 0) {
                        ResMgr.dbgLock = false;
                    }
                }else if(_inputStr.Length > Const.dbgKey.Length) {
                    _inputStr = string.Empty;
                }
            }
        }else {
            if(_fun != null) {
                _fun();
            }

            // X only toggles between 1 and 2; from 0.5 it goes to 1. F2 halves the scale, 1 → 0.5
            // → 0.25. F3 doubles it but caps it at 1, 0.25 → 0.5 → 1.
            if(Input.GetKeyDown(KeyCode.X)) {
                if(Time.timeScale == 1f) {
                    Time.timeScale = 2f;
                }else {
                    Time.timeScale = 1f;
                }
            }
            if(Input.GetKeyDown(KeyCode.F2)) {
                Time.timeScale /= 2f;
            }
            if(Input.GetKeyDown(KeyCode.F3)) {
                Time.timeScale = Mathf.Min(Time.timeScale * 2f, 1f);
            }
            if(Input.GetKeyDown(KeyCode.F4)) {
                // F4 saves to slot 0.
                Record.Save(0, null);

                Debug.LogWarning("<color=green>调试：已快速存档</color>");
            }
            if(Input.GetKeyDown(KeyCode.F5)) {
                GMDbgCall();
            }
            if(Input.GetKeyDown(KeyCode.F10)) {
                Singleton<Team>.Get.Relive(Vector3.zero, false);
            }
            if(Input.GetKeyDown(KeyCode.F11)) {
                if(_fun != null) {
                    _fun = null;
                }else {
                    _fun = LockHpMpSpTp;
                }
            }

            if(Input.GetKeyDown(KeyCode.Alpha0)) {
                Singleton<Team>.Get.player.m_CurAttr.curVitality = Singleton<Team>.Get.player.m_CurAttr.maxVitality;
            }
            if(Input.GetKeyDown(KeyCode.Alpha9)) {
                Singleton<Team>.Get.player.ResumeHp(100000, true);
            }
            if(Input.GetKeyDown(KeyCode.Alpha8)) {
                Singleton<Team>.Get.player.m_JYTalent.AddSP(Singleton<Team>.Get.player.m_JYTalent.SPMax);
            }
            if(Input.GetKeyDown(KeyCode.Alpha7)) {
                Singleton<Team>.Get.AddExp(10000f, ExpType.炁, null);
            }
            if(Input.GetKeyDown(KeyCode.Alpha6)) {
                Singleton<Team>.Get.bag.money += 10000;
            }
            if(Input.GetKeyDown(KeyCode.Alpha5)) {
                DisplayView.RefrashSetting();
            }

            if(Input.GetKeyDown(KeyCode.Equals)) {
                ResMgr.IncDCLevel();
            }
            if(Input.GetKeyDown(KeyCode.Minus)) {
                ResMgr.DecDCLevel();
            }
        }

        // Checked outside the lock, so screenshots work with debug keys locked.
        if(Input.GetButtonDown("UI截图")) {
            BaseFun.CaptureScreenToDesktop();
        }
    }

    /// <summary>
    /// Each call either creates the GMDbg panel or destroys the existing one.
    /// </summary>
    void GMDbgCall() {
        if(_gmDbg == null) {
            _gmDbg = new GameObject();
            _gmDbg.AddComponent<GMDbg>();
        }else {
            Destroy(_gmDbg);
        }
    }

    void SwitchCapture() {
        // The capture directory is created before capture is switched on.
        IOHelper.CreateDirectory(Const.CapturePath);

        ResMgr.captureEnable = !ResMgr.captureEnable;
        if(ResMgr.captureEnable) {
            ResMgr.ShowCenterTip("对话截图功能<color=lime>开启</color>", 3f, true, false, TextAnchor.MiddleCenter, 0.6f);
        }else {
            ResMgr.ShowCenterTip("对话截图功能<color=red>关闭</color>", 3f, true, false, TextAnchor.MiddleCenter, 0.6f);
        }
    }

    /// <summary>
    /// Refills HP, SP, vitality and spirituality to their maxima on every call.
    /// </summary>
    void LockHpMpSpTp() {
        Singleton<Team>.Get.player.m_CurAttr.curHp = Singleton<Team>.Get.player.m_CurAttr.maxHp;
        Singleton<Team>.Get.player.m_JYTalent.AddSP(Singleton<Team>.Get.player.m_JYTalent.SPMax);
        Singleton<Team>.Get.player.m_CurAttr.curVitality = Singleton<Team>.Get.player.m_CurAttr.maxVitality;
        Singleton<Team>.Get.player.m_CurAttr.curSpirituality = Singleton<Team>.Get.player.m_CurAttr.maxSpirituality;
    }

    static bool _bFirstInit = true;
}
