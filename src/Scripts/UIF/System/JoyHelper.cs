/*
 * Maps game keys to keyboard keys and gamepad inputs under either the default plan or a plan saved
 * in PlayerPrefs, with ResMgr.joyCfgDIY choosing which. Gamepad names JoyBtn0 to JoyBtn5 are read
 * from XInput player one, and any other name is read as a Unity input axis. Press and release
 * queries compare this frame's sampled value with last frame's against 0.5 along a direction, with
 * one sample per name per frame. Key queries first pass Locked, which applies the tutorial onlyKey
 * and the any-key wait. Init rereads the plan and resets this static state.
 */
using System.Collections.Generic;
using UnityEngine;
using XInputDotNetPure;

/// <summary>
/// 键盘与手柄的按键映射(默认方案与自定义方案)
/// </summary>
public static class JoyHelper
{
    /// <summary>
    /// Cfg indexes Default by (int)Key, so the enum and Default must keep the same order and length
    /// (20 each).
    /// </summary>
    public enum Key
    {
        None,
        普攻,
        翻滚,
        技能1,
        技能2,
        法宝技,
        协战技,
        地图,
        物品1,
        物品2,
        物品3,
        物品4,
        MoveU,
        MoveD,
        MoveL,
        MoveR,
        CamU,
        CamD,
        CamL,
        CamR
    }

    public class KeyCfg
    {
        public KeyCode key;     //键盘按键
        public string joy;      //手柄: JoyBtn0~5为按钮(A,B,X,Y,LB,RB), 其他为输入轴名
        public bool bJoy;       //手柄键可以自定义
        public float dir;       //在输入轴上的方向

        public KeyCfg(KeyCode key, string joy, bool bJoy, float dir)
        {
            this.key = key;
            this.joy = joy;
            this.bJoy = bJoy;
            this.dir = dir;
        }
    }

    //手柄输入轴
    private const string AxisDPadX = "手柄十字横向";
    private const string AxisDPadY = "手柄十字纵向";
    private const string AxisTrigger = "手柄扳机";     //左扳机为正, 右扳机为负
    private const KeyCode KeyDaZuo = KeyCode.R;

    //默认方案, 按Key的顺序
    public static readonly KeyCfg[] Default = new KeyCfg[]
    {
        new KeyCfg(KeyCode.None, "", false, 0),
        new KeyCfg(KeyCode.J, "JoyBtn2", true, 1),              //普攻
        new KeyCfg(KeyCode.K, "JoyBtn0", true, 1),              //翻滚
        new KeyCfg(KeyCode.U, "JoyBtn3", true, 1),              //技能1
        new KeyCfg(KeyCode.I, "JoyBtn1", true, 1),              //技能2
        new KeyCfg(KeyCode.O, "JoyBtn5", true, 1),              //法宝技
        new KeyCfg(KeyCode.L, "JoyBtn4", true, 1),              //协战技
        new KeyCfg(KeyCode.M, AxisTrigger, false, 1),           //地图
        new KeyCfg(KeyCode.Alpha1, AxisDPadY, false, 1),        //物品1
        new KeyCfg(KeyCode.Alpha2, AxisDPadY, false, -1),       //物品2
        new KeyCfg(KeyCode.Alpha3, AxisDPadX, false, 1),        //物品3
        new KeyCfg(KeyCode.Alpha4, AxisDPadX, false, -1),       //物品4
        new KeyCfg(KeyCode.W, "Vertical", false, 1),            //MoveU
        new KeyCfg(KeyCode.S, "Vertical", false, -1),           //MoveD
        new KeyCfg(KeyCode.A, "Horizontal", false, -1),         //MoveL
        new KeyCfg(KeyCode.D, "Horizontal", false, 1),          //MoveR
        new KeyCfg(KeyCode.UpArrow, "Mouse Y", false, 1),       //CamU
        new KeyCfg(KeyCode.DownArrow, "Mouse Y", false, -1),    //CamD
        new KeyCfg(KeyCode.LeftArrow, "Mouse X", false, -1),    //CamL
        new KeyCfg(KeyCode.RightArrow, "Mouse X", false, 1),    //CamR
    };

    //自定义方案, 保存在PlayerPrefs
    public static Dictionary<Key, KeyCfg> diyKeys = LoadDiyKeys();

    //只响应这个键(剧情教学)
    public static Key onlyKey = Key.None;

    //等待任意键: 屏蔽按键, 直到那次按键松开
    public static bool anyKey
    {
        get { return _anyKey; }
        // Setting the flag either way clears _anyKeyHit, so a new wait needs a fresh press; Locked
        // sets the flag back to false once that press is fully released.
        set { _anyKey = value; _anyKeyHit = false; }
    }
    private static bool _anyKey;
    private static bool _anyKeyHit;

    private class Sample
    {
        /// <summary>
        /// A frame of -1 means never sampled, so the first Track fills last and cur with the same
        /// value and reports no edge.
        /// </summary>
        public int frame = -1;
        public float last;
        public float cur;
    }
    /// <summary>
    /// Samples are keyed by input name and shared by every key on that name; e.g. 物品1 and 物品2 both
    /// read one AxisDPadY sample, each in its own direction.
    /// </summary>
    private static Dictionary<string, Sample> _samples = new Dictionary<string, Sample>();

    public static void Init()
    {
        // The custom plan is used only when the stored plan equals JOYPLAN_DIY.
        ResMgr.joyCfgDIY = PlayerPrefs.GetInt(Const.JoyPlan, Const.JOYPLAN_DEFUALT) == Const.JOYPLAN_DIY;
        diyKeys = LoadDiyKeys();
        onlyKey = Key.None;
        anyKey = false;
        // Clearing samples means no input name can report an edge on its first frame after Init.
        _samples.Clear();
    }

    static Dictionary<Key, KeyCfg> LoadDiyKeys()
    {
        var keys = new Dictionary<Key, KeyCfg>();
        // Every Key, None included, gets an entry, so diyKeys[k] finds each defined Key.
        for (int i = 0; i < Default.Length; i++)
        {
            Key k = (Key)i;
            KeyCfg d = Default[i];
            // The keyboard key is always read from "Key_<name>", falling back to the default key.
            KeyCode key = (KeyCode)PlayerPrefs.GetInt(KeyName(k), (int)d.key);
            // The gamepad name is read from prefs only for keys marked bJoy; axis bindings always
            // keep their default names.
            string joy = d.bJoy ? PlayerPrefs.GetString(JoyName(k), d.joy) : d.joy;
            keys.Add(k, new KeyCfg(key, joy, d.bJoy, d.dir));
        }
        return keys;
    }

    public static string JoyName(Key k)
    {
        // E.g. Key.技能1 gives "Joy_技能1", since the enum's name is concatenated.
        return "Joy_" + k;
    }

    public static string KeyName(Key k)
    {
        return "Key_" + k;
    }

    static KeyCfg Cfg(Key k)
    {
        return ResMgr.joyCfgDIY ? diyKeys[k] : Default[(int)k];
    }

    public static string Trans2Joy(Key k)
    {
        return Cfg(k).joy;
    }

    public static KeyCode Trans2Key(Key k)
    {
        return Cfg(k).key;
    }

    //摄像机输入(CinemachineCore.GetInputAxis)
    public static float GetAxis(string axisName)
    {
        // Camera axes read 0 whenever ResMgr.camCtrl is false.
        return ResMgr.camCtrl ? AxisWithKeys(axisName) : 0f;
    }

    //移动输入(摇杆面板): 手柄的"Horizontal"/"Vertical"轴与当前方案的移动键, 在[-1,1]内
    public static float GetMoveAxis(string axisName)
    {
        // E.g. stick at 0.8 plus held D (+1) gives 1.8, clamped to 1.
        return Mathf.Clamp(AxisWithKeys(axisName), -1f, 1f);
    }

    //输入轴的值, 加上当前方案里映射到这个轴的按键
    static float AxisWithKeys(string axisName)
    {
        float v = Input.GetAxis(axisName);
        // Starts at 1 to skip None; a key adds its dir when its gamepad name equals axisName and
        // it is held, so with the default plan W adds +1 and S adds -1 to "Vertical", and holding
        // both cancels out.
        for (int i = 1; i < Default.Length; i++)
        {
            KeyCfg c = Cfg((Key)i);
            if (c.joy == axisName && Input.GetKey(c.key))
                v += c.dir;
        }
        return v;
    }

    public static bool GetButtonDown(Key k)
    {
        if (Locked(k))
            return false;

        KeyCfg c = Cfg(k);
        // A button press is a keyboard press or the gamepad value rising through 0.5 in the
        // positive direction.
        return Input.GetKeyDown(c.key) || JoyDown(c.joy, 1f);
    }

    public static bool GetButtonUp(Key k)
    {
        if (Locked(k))
            return false;

        KeyCfg c = Cfg(k);
        return Input.GetKeyUp(c.key) || JoyUp(c.joy, 1f);
    }

    public static bool GetAxisDown(Key k, float dir)
    {
        if (Locked(k))
            return false;

        KeyCfg c = Cfg(k);
        // The direction comes from the caller; e.g. dir -1 on 物品2 fires when DPad Y drops from
        // above -0.5 to -0.5 or below.
        return Input.GetKeyDown(c.key) || JoyDown(c.joy, dir);
    }

    public static bool GetAxisDown(string axisName, float dir)
    {
        // The string overloads skip Locked, so they still answer during the onlyKey or any-key
        // block.
        return JoyDown(axisName, dir);
    }

    public static bool AxisPosClicked(string axisName)
    {
        return JoyDown(axisName, 1f);
    }

    public static bool AxisNegClicked(string axisName)
    {
        return JoyDown(axisName, -1f);
    }

    //打坐: 键盘R, 手柄右扳机
    public static bool GetDaZuo()
    {
        // Locked(Key.None) is locked whenever onlyKey is set, so meditating is blocked during a
        // tutorial key restriction as well as during the any-key wait.
        if (Locked(Key.None))
            return false;

        // The right trigger reads negative on the trigger axis, hence direction -1.
        return Input.GetKeyDown(KeyDaZuo) || JoyDown(AxisTrigger, -1f);
    }

    static bool Locked(Key k)
    {
        if (_anyKey)
        {
            // The any-key wait advances only while some key query calls Locked: a press marks the
            // hit, and the first call with no key held afterwards ends the wait.
            if (Input.anyKeyDown)
                _anyKeyHit = true;
            else if (_anyKeyHit && !Input.anyKey)
                anyKey = false;
        }
        // E.g. with onlyKey 翻滚, queries for 普攻 are locked while 翻滚 is not.
        return _anyKey || (onlyKey != Key.None && k != onlyKey);
    }

    static float JoyValue(string joy)
    {
        // An empty name, as Key.None has by default, always reads 0 and never fires.
        if (joy.Length == 0)
            return 0f;

        // Axis names use GetAxisRaw here, unlike the smoothed GetAxis in AxisWithKeys.
        if (!joy.StartsWith("JoyBtn"))
            return Input.GetAxisRaw(joy);

        GamePadState state = GamePad.GetState(PlayerIndex.One);
        ButtonState bs = ButtonState.Released;
        // JoyBtn names other than 0 to 5 stay Released and read 0.
        switch (joy)
        {
            case "JoyBtn0": bs = state.Buttons.A; break;
            case "JoyBtn1": bs = state.Buttons.B; break;
            case "JoyBtn2": bs = state.Buttons.X; break;
            case "JoyBtn3": bs = state.Buttons.Y; break;
            case "JoyBtn4": bs = state.Buttons.LeftShoulder; break;
            case "JoyBtn5": bs = state.Buttons.RightShoulder; break;
        }
        return bs == ButtonState.Pressed ? 1f : 0f;
    }

    //每帧记录一次, 与上一帧比较; 中断过的记录不算按下
    static Sample Track(string joy)
    {
        Sample s;
        if (!_samples.TryGetValue(joy, out s))
        {
            s = new Sample();
            _samples.Add(joy, s);
        }
        // Only the first call per frame samples; later calls in the same frame reuse it, so
        // several queries agree.
        if (s.frame != Time.frameCount)
        {
            float v = JoyValue(joy);
            // last takes the previous cur only if that was sampled on the frame just before; e.g.
            // samples on frames 10 and 15 with the button newly held give last = cur = 1 and no
            // press.
            s.last = (s.frame == Time.frameCount - 1) ? s.cur : v;
            s.cur = v;
            s.frame = Time.frameCount;
        }
        return s;
    }

    static bool JoyDown(string joy, float dir)
    {
        Sample s = Track(joy);
        // E.g. dir 1 with last 0.3 and cur 0.6 is a press; dir -1 with cur -0.7 gives 0.7 ≥ 0.5.
        return s.cur * dir >= 0.5f && s.last * dir < 0.5f;
    }

    static bool JoyUp(string joy, float dir)
    {
        Sample s = Track(joy);
        // The mirror of JoyDown: the value falls from at least 0.5 along dir to below it.
        return s.last * dir >= 0.5f && s.cur * dir < 0.5f;
    }
}
