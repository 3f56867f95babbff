// Stand-in for UnityEngine.Input (Unity engine): a state that the driver sets; Down/Up hold for the next frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public static class Input {
		static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>(), _keysDown = new HashSet<KeyCode>(), _keysUp = new HashSet<KeyCode>();
		static readonly HashSet<string> _buttons = new HashSet<string>(), _buttonsDown = new HashSet<string>(), _buttonsUp = new HashSet<string>();
		static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
		static string[] _joysticks = new string[0];

		public static string inputString { get; private set; } = "";
		public static Vector3 mousePosition;

		// ---- the driver's side ----
		public static void SetKey(KeyCode key, bool down) { Set(_keys, _keysDown, _keysUp, key, down); }
		public static void SetButton(string button, bool down) { Set(_buttons, _buttonsDown, _buttonsUp, button, down); }
		public static void SetAxis(string axis, float value) { _axes[axis] = value; }
		public static void SetInputString(string s) { inputString = s ?? ""; }
		public static void SetJoystickNames(params string[] names) { _joysticks = names; }
		/// Presses a key or button for one frame: down now, released after the next Engine.Tick.
		public static void Press(KeyCode key) { SetKey(key, true); _releaseKeys.Add(key); }
		public static void Press(string button) { SetButton(button, true); _releaseButtons.Add(button); }
		static readonly List<KeyCode> _releaseKeys = new List<KeyCode>();
		static readonly List<string> _releaseButtons = new List<string>();

		static void Set<T>(HashSet<T> held, HashSet<T> down, HashSet<T> up, T k, bool on) {
			if(on && held.Add(k)) down.Add(k);
			else if(!on && held.Remove(k)) up.Add(k);
		}

		internal static void EndFrame() {
			_keysDown.Clear(); _keysUp.Clear(); _buttonsDown.Clear(); _buttonsUp.Clear();
			inputString = "";
			foreach(var k in _releaseKeys) SetKey(k, false);
			foreach(var b in _releaseButtons) SetButton(b, false);
			_releaseKeys.Clear(); _releaseButtons.Clear();
		}
		internal static void Reset() {
			_keys.Clear(); _buttons.Clear(); _axes.Clear(); _releaseKeys.Clear(); _releaseButtons.Clear();
			EndFrame(); _keysUp.Clear(); _buttonsUp.Clear();
		}

		// ---- the scripts' side ----
		public static bool GetKey(KeyCode key) { return _keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return _keysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return _keysUp.Contains(key); }
		public static bool GetKey(string name) { return GetKey(KeyName(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(KeyName(name)); }
		public static bool GetKeyUp(string name) { return GetKeyUp(KeyName(name)); }
		/// <summary>
		/// An unknown button name just reads as not held. Unity throws an ArgumentException for a
		/// button that is not set up in its input settings.
		/// </summary>
		public static bool GetButton(string name) { return _buttons.Contains(name); }
		public static bool GetButtonDown(string name) { return _buttonsDown.Contains(name); }
		public static bool GetButtonUp(string name) { return _buttonsUp.Contains(name); }
		/// <summary>
		/// The value the driver set is returned as it is, with no smoothing. An axis that was never
		/// set gives 0, where Unity throws for an axis that is not set up.
		/// </summary>
		public static float GetAxis(string name) { return _axes.TryGetValue(name, out var v) ? v : 0f; }
		/// <summary>
		/// Only the sign of the set value survives, so 0.3 reads as 1. In Unity, a joystick's raw
		/// axis gives the unsmoothed fractional value.
		/// </summary>
		public static float GetAxisRaw(string name) { var v = GetAxis(name); return v > 0 ? 1f : v < 0 ? -1f : 0f; }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		public static bool anyKey { get { return _keys.Count > 0 || _buttons.Count > 0; } }
		public static bool anyKeyDown { get { return _keysDown.Count > 0 || _buttonsDown.Count > 0; } }
		public static string[] GetJoystickNames() { return _joysticks.ToArray(); }

		static KeyCode KeyName(string name) {
			if(name.Length == 1 && char.IsLetterOrDigit(name[0])) return (KeyCode)char.ToLowerInvariant(name[0]);
			switch(name) {
				case "space": return KeyCode.Space;
				case "escape": return KeyCode.Escape;
				case "return": case "enter": return KeyCode.Return;
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
				case "left shift": return KeyCode.LeftShift;
				case "tab": return KeyCode.Tab;
			}
			// A name that matches nothing gives KeyCode.None, so the query reads false. Unity
			// throws an ArgumentException for an unknown key name.
			return System.Enum.TryParse(name, true, out KeyCode k) ? k : KeyCode.None;
		}
	}

	public enum KeyCode {
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Exclaim = 33, DoubleQuote = 34, Hash = 35, Dollar = 36, Ampersand = 38, Quote = 39, LeftParen = 40, RightParen = 41,
		Asterisk = 42, Plus = 43, Comma = 44, Minus = 45, Period = 46, Slash = 47,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Colon = 58, Semicolon = 59, Less = 60, Equals = 61, Greater = 62, Question = 63, At = 64,
		LeftBracket = 91, Backslash = 92, RightBracket = 93, Caret = 94, Underscore = 95, BackQuote = 96,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
		Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
		JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
		JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11,
		JoystickButton12, JoystickButton13, JoystickButton14, JoystickButton15, JoystickButton16, JoystickButton17,
		JoystickButton18, JoystickButton19
	}
}
