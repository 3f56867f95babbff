/*
 * Checks the debug console and related game actions by booting a fresh game for each test and
 * driving it with simulated input, one frame at a time. Start clears the save folder, sets whether
 * a Steam client runs, then boots and begins a new game. Most cheat keys only work after Unlock
 * has pressed Insert and typed the debug key. Run chains actions into FSM states that each move on
 * when FINISHED, so reaching the last, empty state proves every action ended. Static state such as
 * the Steam client flag, PlayerPrefs and the screen resolution is set inside tests and, where
 * later tests depend on it, put back in the same test.
 */
using System.IO;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using Steamworks;
using UnityEngine;
using Xunit;

// The debug console (DbgRoot's keys, GMDbg), the achievement actions and the progress marks, in the first game scene.
public class DebugTests {
	/// <summary>
	/// The Steam flag is set before Host.Boot because the game reads it only once, at its start.
	/// Deleting the folder makes every test begin with no save slots.
	/// </summary>
	static void Start(string difficulty = "Normal", bool steamClient = false) {
		SteamAPI.ClientRunning = steamClient;
		var save = Path.Combine(Path.GetTempPath(), "mujian-test-debug");
		if(Directory.Exists(save)) Directory.Delete(save, true);
		Host.Boot(save);
		Host.NewGame(difficulty);
	}
	/// <summary>
	/// One Tick after the press lets the game see the key in exactly one frame.
	/// </summary>
	static void Key(KeyCode k) { Input.Press(k); Engine.Tick(); }
	/// <summary>
	/// The whole string arrives in a single frame; the theory below shows that a key split over two
	/// frames does not unlock.
	/// </summary>
	static void Type(string s) { Input.SetInputString(s); Engine.Tick(); }
	static void Unlock() { Key(KeyCode.Insert); Type(Const.dbgKey); }
	/// <summary>
	/// States S0 to Sn-1 hold one action each, and FINISHED leads to the next. Sn is empty, so with
	/// two actions the FSM must stand in S2 after two frames.
	/// </summary>
	static void Run(params FsmStateAction[] actions) {
		var fsm = new GameObject("DbgFsm").AddComponent<PlayMakerFSM>();
		for(int i = 0; i < actions.Length; i++) fsm.Fsm.AddState("S" + i, actions[i]).AddTransition("FINISHED", "S" + (i + 1));
		fsm.Fsm.AddState("S" + actions.Length);
		Engine.Run(2);
		Assert.Equal("S" + actions.Length, fsm.ActiveStateName);
	}
	static bool Achieved(SteamEmbed.Achievement a) { SteamUserStats.GetAchievement(a.ToString(), out bool got); return got; }

	[Fact]
	public void CheatKeysWorkOnlyAfterTheDebugKey() {
		Start();
		// Before Unlock the money key is ignored. After it, each Alpha6 adds 10000, so two presses
		// give 20000.
		Key(KeyCode.Alpha6);
		Assert.Equal(0, Team.Get.bag.money);
		Unlock();
		Key(KeyCode.Alpha6);
		Key(KeyCode.Alpha6);
		Assert.Equal(20000, Team.Get.bag.money);
		// Equals raises Normal to Hard; the 60 frames leave time for the tip text to appear on
		// screen.
		Key(KeyCode.Equals);
		Engine.Run(60);
		Assert.Equal(DC.Hard, ResMgr.difficulty);
		Assert.Contains("增加难度: Hard", Host.Screen());
		PlayerPrefs.SetInt("DisplayResolution", 0); // as the display page saves it
		// With that saved choice, Alpha5 applies a resolution 960 pixels wide.
		Key(KeyCode.Alpha5);
		Assert.Equal(960, Screen.width);
		Screen.SetResolution(1920, 1080, true); // the window as the other tests find it
	}

	[Fact]
	public void RefillKeysRestoreThePlayer() {
		Start();
		Unlock();
		var p = Team.Get.player;
		var a = p.m_CurAttr;
		a.curHp = 10; a.curVitality = 0;
		// The three keys together refill hp, vitality and the talent's SP to their maxima from the
		// lowered values.
		Key(KeyCode.Alpha9); Key(KeyCode.Alpha0); Key(KeyCode.Alpha8);
		Assert.Equal(a.maxHp, a.curHp);
		Assert.Equal(a.maxVitality, a.curVitality);
		Assert.Equal(p.m_JYTalent.SPMax, p.m_JYTalent.SP);
		int qi = a.curQi;
		// Alpha7 adds 10000 qi and shows a QiRoll panel with the new total.
		Key(KeyCode.Alpha7);
		Assert.Equal(qi + 10000, a.curQi);
		Assert.Contains("[QiRoll(Clone)] " + (qi + 10000), Host.Screen());
	}

	[Fact]
	public void HpKeyLeavesTheDeadAndF10RevivesThem() {
		Start();
		Unlock();
		var a = Team.Get.player.m_CurAttr;
		// A negative hp marks the player as dead: Alpha9 leaves it untouched, while F10 revives
		// the player to full hp.
		a.curHp = -1;
		Key(KeyCode.Alpha9);
		Assert.Equal(-1, a.curHp);
		Key(KeyCode.F10);
		Assert.Equal(a.maxHp, a.curHp);
	}

	[Fact]
	public void F11LocksHpUntilPressedAgain() {
		Start();
		Unlock();
		var a = Team.Get.player.m_CurAttr;
		// F11 turns on a lock that refills hp and spirituality on the next frame. The second press
		// turns the lock off, so hp lowered to 10 then stays at 10.
		Key(KeyCode.F11);
		a.curHp = 10; a.curSpirituality = 0;
		Engine.Tick();
		Assert.Equal(a.maxHp, a.curHp);
		Assert.Equal(a.maxSpirituality, a.curSpirituality);
		Key(KeyCode.F11);
		a.curHp = 10;
		Engine.Tick();
		Assert.Equal(10, a.curHp);
	}

	/// <summary>
	/// ResMgr.dbgLock must stay true unless Insert was pressed exactly once and the key then
	/// arrived whole in one frame.
	/// </summary>
	[Theory]
	[InlineData(1, new[] { "GGJDBX" }, true)]               // a wrong key of that length
	[InlineData(0, new[] { "GGJDBG" }, true)]               // typed without Insert
	[InlineData(2, new[] { "GGJDBG" }, true)]               // Insert pressed twice turns the listening off
	[InlineData(1, new[] { "GGJ", "DBG" }, false)]          // typed over two frames
	[InlineData(1, new[] { "GGJDBX", "G", "GGJDBG" }, false)] // one key more resets the input, then the key works
	public void TheDebugKeyUnlocksOnlyWhenTypedWhole(int inserts, string[] typed, bool locked) {
		Start();
		for(int i = 0; i < inserts; i++) Key(KeyCode.Insert);
		foreach(var s in typed) Type(s);
		Assert.Equal(locked, ResMgr.dbgLock);
	}

	/// <summary>
	/// Each row is a key sequence and the time scale it must leave behind. The last row relies on X
	/// giving 2, as the first row shows, and on F3 then bringing the scale down to 1.
	/// </summary>
	[Theory]
	[InlineData(new[] { KeyCode.X }, 2f)]
	[InlineData(new[] { KeyCode.X, KeyCode.X }, 1f)]
	[InlineData(new[] { KeyCode.F2, KeyCode.F2, KeyCode.F3 }, 0.5f)]
	[InlineData(new[] { KeyCode.X, KeyCode.F3 }, 1f)]          // F3 never goes above 1
	public void TimeScaleKeys(KeyCode[] keys, float scale) {
		Start();
		Unlock();
		foreach(var k in keys) Key(k);
		Assert.Equal(scale, Time.timeScale);
	}

	/// <summary>
	/// The difficulty keys clamp at both ends: Equals at Inferno and Minus at Easy leave the
	/// difficulty unchanged but still show the tip. Minus at Hard steps down one, to Normal.
	/// </summary>
	[Theory]
	[InlineData("Inferno", KeyCode.Equals, DC.Inferno, "增加难度: Inferno")]
	[InlineData("Easy", KeyCode.Minus, DC.Easy, "降低难度: Easy")]
	[InlineData("Hard", KeyCode.Minus, DC.Normal, "降低难度: Normal")]
	public void DifficultyKeysStayInRange(string difficulty, KeyCode key, DC expected, string tip) {
		Start(difficulty);
		Unlock();
		Key(key);
		Engine.Run(60);
		Assert.Equal(expected, ResMgr.difficulty);
		Assert.Contains(tip, Host.Screen());
	}

	[Fact]
	public void AchievementsUnlockThroughSteamAndGMDbgResetsThem() {
		// The Steam client flag is static, so finally clears it whatever the asserts do. ACH_02 is
		// checked to prove that only the requested achievements are set.
		Start(steamClient: true);
		try {
			Run(new RPG_UnlockAchievement { achievementID = SteamEmbed.Achievement.ACH_01 },
				new RPG_UnlockAchievement { achievementID = SteamEmbed.Achievement.ACH_03 });
			Assert.True(Achieved(SteamEmbed.Achievement.ACH_01));
			Assert.True(Achieved(SteamEmbed.Achievement.ACH_03));
			Assert.False(Achieved(SteamEmbed.Achievement.ACH_02));
			Unlock();
			// F5 opens the GMDbg window, and setting the clicked label makes the next Tick act as
			// a click on its reset entry, which clears both achievements. A second F5 closes the
			// window.
			Key(KeyCode.F5);
			GUI.clickedLabel = "清空成就";
			Engine.Tick();
			Assert.False(Achieved(SteamEmbed.Achievement.ACH_01));
			Assert.False(Achieved(SteamEmbed.Achievement.ACH_03));
			Key(KeyCode.F5);
			Engine.Tick();
			Assert.False(Object.FindObjectOfType<GMDbg>());
		} finally { SteamAPI.ClientRunning = false; }
	}

	[Fact]
	public void WithoutASteamClientAtTheStartNothingIsUnlocked() {
		Start();
		// The first run happens with no client. Even after the client starts and SteamAPI.Init
		// runs, the second unlock still has no effect.
		Run(new RPG_UnlockAchievement { achievementID = SteamEmbed.Achievement.ACH_05 });
		SteamAPI.ClientRunning = true; // the client comes up later: the game checked it once, at its start
		try {
			SteamAPI.Init();
			Run(new RPG_UnlockAchievement { achievementID = SteamEmbed.Achievement.ACH_05 });
			Assert.False(Achieved(SteamEmbed.Achievement.ACH_05));
		} finally { SteamAPI.ClientRunning = false; SteamAPI.Shutdown(); }
	}

	[Fact]
	public void F4SavesSlotZero() {
		// One Alpha6 gives 10000 money. F4 then writes slot 0, whose money and difficulty are read
		// back from the saved view.
		Start("Hard");
		Unlock();
		Key(KeyCode.Alpha6);
		Key(KeyCode.F4);
		var slot = Record.LoadView().m_Nodes[0];
		Assert.Equal(10000, slot.m_Money);
		Assert.Equal(DC.Hard, slot.m_dc);
	}

	[Fact]
	public void MenuKeyAndEscapeWalkTheEscStack() {
		Start();
		// Opening the main menu pauses the game with time scale 0, and Cancel closes it and
		// restores the scale to 1.
		Input.Press("UI菜单"); Engine.Run(10);
		Assert.Contains("[MainPanel(Clone)]", Host.Screen());
		Assert.Equal(0f, Time.timeScale);
		Input.Press("Cancel"); Engine.Run(10);
		Assert.DoesNotContain("[MainPanel(Clone)]", Host.Screen());
		Assert.Equal(1f, Time.timeScale);
		Input.Press("UI菜单"); Engine.Run(10);
		// Destroying the panel directly leaves its entry on the esc stack. The next Cancel must
		// drop that stale entry and leave the stack empty.
		Object.Destroy(Host.Panel<UIF_MainPanel>().gameObject); // gone without leaving the stack
		Engine.Tick();
		Input.Press("Cancel"); Engine.Tick();
		Assert.Empty(ResMgr.escStack);
	}

	[Fact]
	public void ProgressPointsAreMarkedOncePerId() {
		Start();
		// A DbgPoint writes its id under the key of its own id when that key is unset, so 11 gets
		// 11 while 12 keeps its 0. Using -1 as GetInt's default tells an unset key from a set one.
		PlayerPrefs.SetInt("12", 0); // marked by an earlier run
		Run(new RPG_DbgPoint { id = 11 }, new RPG_DbgPoint { id = 12 });
		Assert.Equal(11, PlayerPrefs.GetInt("11", -1));
		Assert.Equal(0, PlayerPrefs.GetInt("12", -1));
	}

	[Fact]
	public void DebugLogWritesTheVariableAndSkipsNone() {
		Start();
		// The log line joins the level, the FSM name, the state and the variable's value with " :
		// ", so count 7 in state Log gives "Warning: <name> : Log : 7". The empty FsmVar in None
		// adds no line, yet that state still finishes to End.
		var fsm = new GameObject("StoryFsm").AddComponent<PlayMakerFSM>();
		fsm.Fsm.Variables.Add(new FsmInt("count") { Value = 7 });
		fsm.Fsm.AddState("Log", new RPG_DebugLog { logLevel = LogLevel.Warning, outVar = new FsmVar(new FsmInt("count")) }).AddTransition("FINISHED", "None");
		fsm.Fsm.AddState("None", new RPG_DebugLog { outVar = new FsmVar() }).AddTransition("FINISHED", "End");
		fsm.Fsm.AddState("End");
		Engine.Run(2);
		Assert.Equal("End", fsm.ActiveStateName);
		Assert.Equal(new[] { "Warning: " + fsm.Fsm.Name + " : Log : 7" }, fsm.Fsm.MyLog);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void GetAllItemGivesEveryItemOfItemMgr(bool rand) {
		Start();
		// With num 5, every item in itemMgr is given exactly 5 times. With bRand, each count must
		// lie from 1 to 4, so the random amount stays below num.
		Run(new RPG_DbgGetAllItem { num = 5, bRand = rand });
		foreach(var n in ResMgr.itemMgr.m_Items) {
			int count = Team.Get.bag.ItemCount(n.id);
			if(rand) Assert.InRange(count, 1, 4);
			else Assert.Equal(5, count);
		}
	}
}
