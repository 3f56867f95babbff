/*
 * Walks the settings page with simulated axis and button input, opened either from the in-game
 * main menu or from the login menu, then checks what each choice changed. The checks cover the
 * shown values, Unity's Screen and QualitySettings, the audio mixer, PlayerPrefs and ResMgr flags.
 * Boot(true) deletes the save folder, and those tests find the defaults (极高画质, master volume 0.8).
 * Boot(false) keeps the folder, so a second boot shows what was stored. Tests that change the
 * resolution set it back to 1920x1080 at the end.
 */
using System.IO;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.UI;
using XInputDotNetPure;
using Xunit;

// The system page (menu key, then 系统; or 设置 on the login menu): display, sound, input and other settings,
// kept in PlayerPrefs and applied at once and at the next start.
public class SettingsTests {
	static readonly string Save = Path.Combine(Path.GetTempPath(), "mujian-test-settings");
	static void Boot(bool fresh) {
		if(fresh && Directory.Exists(Save)) Directory.Delete(Save, true);
		// No joystick names means no pad, so the page works in keyboard mode; the pad test sets a
		// name and clears it again.
		Input.SetJoystickNames();
		ResMgr.escStack.Clear();                  // a new run of the program: no panel of the last test open
		Host.Boot(Save);
	}
	// the first game scene with control given, the system page opened from the main menu
	static Transform OpenInGame(bool fresh = true) {
		Boot(fresh);
		Host.NewGame("Normal");
		Engine.Run(3);
		Button("UI菜单");
		// Five steps down from 队伍 reach 系统, the sixth entry.
		for(int i = 0; i < 5; i++) Axis("Vertical", -1);
		Button("Submit");
		return Host.Panel<UIF_MainSysPanel>().transform;
	}
	static void Axis(string name, float v, int times = 1) {
		// Single ticks, not Engine.Run, so one set-and-zero pair counts as exactly one step.
		for(int i = 0; i < times; i++) { Input.SetAxis(name, v); Engine.Tick(); Input.SetAxis(name, 0); Engine.Tick(); }
	}
	static void Button(string name, int times = 1) { for(int i = 0; i < times; i++) { Input.Press(name); Engine.Run(2); } }
	static string Value(Transform sys, string item) { return sys.Find(item + "/Value/Text").GetComponent<Text>().text; }
	/// <summary>
	/// Reads an exposed mixer parameter in decibels; the names are spelled as the mixer has them.
	/// </summary>
	static float Mixer(string name) { ResMgr.soundMgr.mainMixer.audioMixer.GetFloat(name, out float v); return v; }

	[Fact]
	public void TheSystemPageAppliesSettingsAtOnceAndAtTheNextStart() {
		var sys = OpenInGame();
		// While the page is open, it is the only panel on the escape stack.
		Assert.Equal(1, ResMgr.escStack.Count);
		Button("UI后一页");                       // 显示
		Axis("Horizontal", -1);                   // 极高画质 -> 高画质
		Assert.Equal("高画质", Value(sys, "Display/List/Viewport/Content/Plan"));
		Assert.Equal("1600x900", Value(sys, "Display/List/Viewport/Content/Resolution"));
		// The 高画质 preset brings shadow distance 80, antialiasing 2 and a 1600-wide screen with it.
		Assert.Equal(80f, QualitySettings.shadowDistance);
		Assert.Equal(2, QualitySettings.antiAliasing);
		Assert.Equal(1600, Screen.width);
		// Three pages on from 显示 is 其他; the page order is 进度, 显示, 声音, 输入, 其他.
		Button("UI后一页", 3);                    // 其他
		Axis("Vertical", -1, 2);                  // 手柄震动
		Axis("Horizontal", -1);
		Assert.Equal("关闭", Value(sys, "Other/List/Viewport/Content/JoyVibration"));
		Assert.False(ResMgr.joyVibration);
		Button("UI前一页", 2);                    // 声音, 主音量
		Axis("Horizontal", -1);
		// One step left takes master volume from 0.8 down by 0.0618. The mixer holds that amount
		// converted by Float2DB, compared to three decimals.
		Assert.Equal(BaseFun.Float2DB(0.8f - 0.0618f), Mixer("MasterVolue"), 3);
		Button("Cancel");
		Assert.False(sys);
		Assert.Empty(ResMgr.escStack);
		// Closing the page leaves Time.timeScale at 1.
		Assert.Equal(1f, Time.timeScale);

		ResMgr.joyVibration = true;               // a new run of the program: the mixer and flags as the game starts them
		// These values are set back as a new program run would have them, so the reopened page
		// must bring the stored ones back.
		ResMgr.soundMgr.mainMixer.audioMixer.SetFloat("MasterVolue", 0f);
		sys = OpenInGame(false);
		Assert.False(ResMgr.joyVibration);
		Assert.Equal(BaseFun.Float2DB(0.8f - 0.0618f), Mixer("MasterVolue"), 3);
		Button("UI后一页");
		Assert.Equal("高画质", Value(sys, "Display/List/Viewport/Content/Plan"));
		Screen.SetResolution(1920, 1080, true);  // the window as the other tests find it
	}

	[Theory]
	[InlineData(-2, "中画质", 1280, 40f, ShadowQuality.HardOnly)]
	[InlineData(-5, "低画质", 960, 15f, ShadowQuality.Disable)]   // held at the lowest
	public void ADisplayPlanSetsItsPresetAndQuality(int steps, string plan, int width, float shadowDist, ShadowQuality shadows) {
		var sys = OpenInGame();
		Button("UI后一页");
		// Each step left moves one plan down from 极高画质: two steps reach 中画质. Five steps overshoot
		// the four plans, and the extra steps stay on 低画质.
		Axis("Horizontal", steps < 0 ? -1 : 1, System.Math.Abs(steps));
		Engine.Run(2);
		Assert.Equal(plan, Value(sys, "Display/List/Viewport/Content/Plan"));
		Assert.Equal(width, Screen.width);
		Assert.Equal(shadowDist, QualitySettings.shadowDistance);
		Assert.Equal(shadows, QualitySettings.shadows);
		Screen.SetResolution(1920, 1080, true);
	}

	// a row's own choice outlives going back to the plan row; 后期效果 is applied at once
	[Fact]
	public void ARowsChoiceOutlivesThePlanRowAndAfterEffectsApply() {
		var sys = OpenInGame();
		Button("UI后一页");
		Axis("Vertical", -1);                     // 分辨率
		Axis("Horizontal", -1);                   // 自动 -> 1920x1080
		// Six more steps down reach 后期效果, seven rows below the plan row.
		Axis("Vertical", -1, 6);                  // 后期效果
		Axis("Horizontal", -1);
		Assert.Equal(("关闭", false), (Value(sys, "Display/List/Viewport/Content/AE"), ResMgr.isAfterEffects));
		Axis("Horizontal", 1);
		Assert.True(ResMgr.isAfterEffects);
		Axis("Vertical", 1, 7);                   // back to the plan
		Button("UI前一页");
		Button("UI后一页");
		// Passing back over the plan row and turning the page does not reset the chosen 1920x1080.
		Assert.Equal("1920x1080", Value(sys, "Display/List/Viewport/Content/Resolution"));
		Screen.SetResolution(1920, 1080, true);
	}

	[Fact]
	public void DisplaySettingsAreAppliedAtTheNextStartBeforeThePageOpens() {
		Boot(true);
		Engine.Run(60);
		Host.Click(Host.Panel<UIF_Login>().transform.Find("Menu/Setting").gameObject);
		Engine.Run(2);
		// Three steps left reach 低画质 (960x540); the resolution row then overrides it with
		// 1600x900.
		Axis("Horizontal", -1, 3);                // 极高画质 -> 低画质 (960x540)
		Axis("Vertical", -1);                     // 分辨率
		Axis("Horizontal", 1, 2);                 // 1600x900
		Button("UI返回");
		Screen.SetResolution(1920, 1080, true);   // a new run of the program: the engine's own settings
		// These engine values are overwritten before the second boot, so the asserts show that the
		// boot itself applies the stored settings.
		QualitySettings.shadowDistance = 150f;
		QualitySettings.pixelLightCount = 4;
		QualitySettings.lodBias = 2f;
		Boot(false);
		Host.NewGame("Normal");
		// The stored display settings are in force once the game starts, before any settings page
		// opens: windowed 1600x900 and the low plan's quality values.
		Assert.Equal((1600, 900, false), (Screen.width, Screen.height, Screen.fullScreen));
		Assert.Equal((15f, 0, 0.3f), (QualitySettings.shadowDistance, QualitySettings.pixelLightCount, QualitySettings.lodBias));
		Screen.SetResolution(1920, 1080, true);
	}

	[Theory]
	[InlineData(5, 1f)]       // clamped at full
	[InlineData(-17, 0f)]     // clamped at silence
	public void AVolumeMovesByStepsWithinZeroAndOne(int steps, float volume) {
		var sys = OpenInGame();
		Button("UI后一页", 2);                    // 声音
		Axis("Vertical", -1);                     // 音乐
		// Five steps up or seventeen down overshoot either end. The stored value, the fill bar and
		// the mixer all hold the clamped 1 or 0.
		Axis("Horizontal", steps < 0 ? -1 : 1, System.Math.Abs(steps));
		Assert.Equal(volume, PlayerPrefs.GetFloat("BMGVolue"), 4);
		Assert.Equal(volume, sys.Find("Sound/List/Viewport/Content/BGM/Value/Fill").GetComponent<Image>().fillAmount, 4);
		Assert.Equal(BaseFun.Float2DB(volume), Mixer("BMGVolue"), 3);
	}

	[Theory]
	[InlineData(KeyCode.Q, "Q", "自定义")]
	[InlineData(KeyCode.Backspace, "A", "默认")]   // backspace cancels
	public void AKeyboardKeyIsRebound(KeyCode press, string shown, string plan) {
		var sys = OpenInGame();
		Button("UI后一页", 3);                    // 输入
		Axis("Vertical", -1);                     // 向左
		// Submit on a keyboard row opens the prompt; the next key pressed is taken as the new
		// binding.
		Button("Submit");
		Engine.Run(20);
		Assert.StartsWith("请按下要设置的键盘按键", sys.Find("InputTip/Text").GetComponent<Text>().text);
		// Q becomes the 向左 key and the plan turns to 自定义. Backspace only closes the prompt,
		// leaving A and 默认.
		Input.Press(press); Engine.Run(30);
		Assert.False(sys.Find("InputTip").gameObject.activeSelf);
		Assert.Equal(shown, sys.Find("Joy/List/Viewport/Content/Left/Cfg/KeyTip").GetComponent<Text>().text);
		Assert.Equal(plan, Value(sys, "Joy/List/Viewport/Content/Plan"));
		Assert.Equal(shown, JoyHelper.Trans2Key(JoyHelper.Key.MoveL).ToString());
	}

	[Fact]
	public void WithAPadOnlyThePadButtonsMayBeRebound() {
		var sys = OpenInGame();
		Input.SetJoystickNames("XInput Pad");
		Button("UI后一页", 3);
		// With a pad connected, the 向左 row is an axis: Submit shows "该按键不可更改." and opens no
		// prompt.
		Axis("Vertical", -1);                     // 向左: an axis, not to be changed
		Button("Submit");
		Assert.Contains("该按键不可更改.", Host.Screen());
		Assert.False(sys.Find("InputTip").gameObject.activeSelf);
		// Eight more steps down reach 普攻, a pad button row.
		Axis("Vertical", -1, 8);                  // 普攻
		Button("Submit");
		Engine.Run(20);
		// One pad button is held for thirty frames and then released; the test expects it stored
		// as "JoyBtn1" and the pad bindings marked as custom.
		GamePad.SetState(PlayerIndex.One, new GamePadState(new GamePadButtons(false, true, false, false, false, false)));
		Engine.Run(30);
		GamePad.SetState(PlayerIndex.One, new GamePadState());
		Input.SetJoystickNames();
		Assert.Equal("JoyBtn1", PlayerPrefs.GetString("Joy_普攻"));
		Assert.Equal("JoyBtn1", JoyHelper.Trans2Joy(JoyHelper.Key.普攻));
		Assert.True(ResMgr.joyCfgDIY);
	}

	[Fact]
	public void FromTheLoginMenuTheRecordPageIsLeftOutAndBackReturnsToTheLogin() {
		Boot(true);
		Engine.Run(60);
		Host.Click(Host.Panel<UIF_Login>().transform.Find("Menu/Setting").gameObject);
		Engine.Run(2);
		var sys = Host.Panel<UIF_MainSysPanel>().transform;
		// From the login menu, the first tab is hidden and the page opens on 显示; UI前一页 stays there
		// instead of going to the record page.
		Assert.False(sys.Find("Pages/Page1").gameObject.activeSelf);
		Assert.True(sys.Find("Display").gameObject.activeSelf);
		Button("UI前一页");
		Assert.True(sys.Find("Display").gameObject.activeSelf);
		Assert.False(sys.Find("Record").gameObject.activeSelf);
		Button("UI后一页");
		Assert.True(sys.Find("Sound").gameObject.activeSelf);
		Button("UI返回");
		Assert.False(sys);
		Assert.Empty(ResMgr.escStack);
		// Closing returns the UI focus to the login menu's Setting button.
		Assert.Equal(Host.Panel<UIF_Login>().transform.Find("Menu/Setting").gameObject, BaseFun.GetActiveGO());
	}
}
