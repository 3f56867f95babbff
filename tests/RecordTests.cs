/*
 * Drives the record system the way a player does: the menu's 进度 page and the login menu for slots,
 * plus autosave, death, the ending and New Game+ through their FSM actions, with input simulated
 * frame by frame. Start boots into one temp folder, empties the record folder so every slot begins
 * blank, and starts a normal game. RecordPage, Down and Press walk the menus; Slot reads one slot
 * line back as texts joined by "|". Tests change the team after saving, then check that loading
 * brings back the saved values, the scene and the control.
 */
using System.IO;
using System.Linq;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Records: the system menu's 进度 page saves to and loads from slots, autosave, death and reload, the ending, New Game+.
public class RecordTests {
	// The start: the scene's FSM names the scene and hands the control to the player.
	// A loaded record already holds the team: the scene's opening (joining a fresh 李朔) is left out then.
	static void Start() {
		Host.Boot(Path.Combine(Path.GetTempPath(), "mujian-test-record"));
		// With the record folder gone, each test sees empty slots, and a death finds no record
		// unless this test saved one.
		if(Directory.Exists(Record.RecordDir)) Directory.Delete(Record.RecordDir, true);
		Host.NewGame("Normal");
		// Sixty frames let the scene's FSM name the scene and hand control to the player before
		// the test acts.
		Engine.Run(60);
	}

	static PlayMakerFSM Run(params FsmStateAction[] actions) {
		var fsm = new GameObject("Fsm").AddComponent<PlayMakerFSM>();
		// Chains the actions in order, so three actions go S0 → S1 → S2 → Done on FINISHED.
		for(int i = 0; i < actions.Length; i++) fsm.Fsm.AddState("S" + i, actions[i]).AddTransition("FINISHED", i + 1 < actions.Length ? "S" + (i + 1) : "Done");
		// Any action that sends "F" jumps to state F through the global transition and stops the
		// chain there; the New Game+ test reads that state.
		fsm.Fsm.AddState("Done"); fsm.Fsm.AddState("F"); fsm.Fsm.AddGlobalTransition("F", "F");
		Engine.Run(3);
		return fsm;
	}
	internal static void Press(string button, int frames = 2) { Input.Press(button); Engine.Run(frames); }
	/// <summary>
	/// Each step sets the axis for one frame and zeroes it for the next, so `times` steps move the
	/// selection exactly that many lines.
	/// </summary>
	internal static void Down(int times = 1) { for(int i = 0; i < times; i++) { Input.SetAxis("UI纵向选择", -1); Engine.Run(1); Input.SetAxis("UI纵向选择", 0); Engine.Run(1); } }
	// menu key, 系统, then the 进度 page's line: 0 读取进度, 1 保存进度, 2 返回标题
	internal static void RecordPage(int line) {
		Press("UI菜单");
		Host.Click(Host.Panel<UIF_MainPanel>().transform.Find("Menu/系统").gameObject);
		Engine.Run(2);
		Down(line);
		Press("Submit");
	}
	/// <summary>
	/// Item i is slot i, so slot 0 is the first line on the page.
	/// </summary>
	internal static string Slot(int i) { return string.Join("|", Host.Panel<UIF_Record>().transform.Find("Scroll View/Viewport/Content/Item" + i).GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text)); }
	static string Scene() { return SceneManager.GetActiveScene().name; }

	[Fact]
	public void ASavedSlotIsLoadedBackFromTheLoginMenu() {
		Start();
		var xh = Object.Instantiate(ResMgr.QueryPlayerShow(2));
		Run(new RPG_PlayerJoin { gameObject = new FsmGameObject { Value = xh }, m_Attr = new Role.CurAttr(), storeObject = new FsmGameObject("g_XiaoHui"), bShowTip = false });
		Team.Get.bag.money = 120;
		RecordPage(1);
		// One line down is slot 1; slot 0 stays empty and takes the autosave in other tests.
		Down();
		Press("Submit");
		Assert.Matches(@"^001\|<color=#E6E673>普通</color>\|\d{4}年  \d\d月\d\d日 \d\d:\d\d  <color=#FFD849>【青隐镇】</color>\|等级:1\|等级:1\|120$", Slot(1));
		Press("UI返回");
		// These changes after the save must all be undone by the load below.
		Team.Get.bag.money = 5;
		Team.Get.player.m_CurAttr.curHp = 40;
		ResMgr.gevent.Add(7);
		RecordPage(2);
		Engine.Run(5);
		Assert.Equal("Login", Scene());
		Host.Click(Host.Panel<UIF_Login>().transform.Find("Menu/Load").gameObject);
		Engine.Run(2);
		// An empty slot shows as "000|||0", and choosing it stays on Login.
		Assert.Equal("000|||0", Slot(0));
		Press("Submit", 60);   // an empty slot: nothing to load
		Assert.Equal("Login", Scene());
		Down();
		Press("Submit", 120);
		Assert.Equal("QingYinZhen", Scene());
		Assert.Equal(120, Team.Get.bag.money);
		// The saved hp (100) comes back, not the 40 set after saving.
		Assert.Equal(100, Team.Get.player.m_CurAttr.curHp);
		Assert.Equal("小慧", Team.Get.friend.data.Name);
		Assert.DoesNotContain(7, ResMgr.gevent);
		Assert.Contains("[SceneName(Clone)] 青隐镇", Host.Screen());
		// After the load, control is in the player's hands.
		Assert.True(ResMgr.manulCtrl);
	}

	// the 法宝 skill 镇妖 that a scene taught is saved with the slot: loaded back, the 法宝 key casts it
	[Fact]
	public void TheFaBaoSkillIsSavedAndLoadedBack() {
		Start();
		var zhenyao = (SkillNode)ResMgr.QuerySkill(5001);
		Run(new RPG_GetSkill { gameObject = Team.Get.player.gameObject, skill = zhenyao, bCenterTip = false });
		RecordPage(1); Down(); Press("Submit"); Press("UI返回");
		RecordPage(0); Down(); Press("Submit", 120);
		var p = Team.Get.player;
		// Assert.Same checks that the cast skill is the very SkillNode queried before the save, so
		// the load resolved it back to the same instance.
		p.m_CurAttr.maxSpirituality = 2; p.m_CurAttr.curSpirituality = 2;
		Input.Press(KeyCode.O); Engine.Run(3);
		Assert.Same(zhenyao, p.curSkill);
	}

	// a record without music stops what plays and its id too: a save made after it keeps no music
	[Fact]
	public void ALoadedRecordWithoutMusicLeavesNoMusicToTheNextSave() {
		Start();
		RecordPage(1); Down(); Press("Submit"); Press("UI返回");   // slot 1: no music
		// The music starts after slot 1 was saved, so loading slot 1 must stop it.
		Run(new RPG_BGMPlay { id = BGMData.ID.青隐镇狗叫, volume = 1f }, new RPG_SEPlay { id = BGMData.ID.BGS_BuXuDao, volume = 1f, loop = true });
		RecordPage(0); Down(); Press("Submit", 120);
		// Slot 2 is saved after that load, so it shows whether the stopped music left an id
		// behind.
		RecordPage(1); Down(2); Press("Submit"); Press("UI返回");
		RecordPage(0); Down(2); Press("Submit", 120);
		var sm = ResMgr.soundMgr;
		Assert.Equal((false, false, BGMData.ID.无, BGMData.ID.无), (sm.bgm.isPlaying, sm.sound.isPlaying, ResMgr.bgmID, ResMgr.seID));
	}

	[Fact]
	public void SavingIsRefusedWhileGameEventOneIsSet() {
		Start();
		// While game event 1 is set, the save line shows a tip and opens no record page. The
		// folder stays empty, so LoadView() returns null.
		ResMgr.gevent.Add(1);
		RecordPage(1);
		Assert.Contains("当前<color=red>禁止存档</color>", Host.Screen());
		Assert.Null(Host.Panel<UIF_Record>());
		Assert.Null(Record.LoadView());
	}

	[Theory]
	[InlineData("Submit", 7)]
	[InlineData("UI返回", 120)]
	public void AnAutosavedSlotAsksBeforeItIsOverwritten(string answer, int money) {
		Start();
		Team.Get.bag.money = 120;
		// The autosave goes to the first slot, the one the next save picks without moving down.
		Run(new RPG_AutoSave { replacementGO = new FsmGameObject(), showDur = 3f });
		Assert.Contains("<color=red>自动存盘</color>完成", Host.Screen());
		Team.Get.bag.money = 7;
		RecordPage(1);
		Press("Submit");
		Assert.Contains("[MsgBox(Clone)] 是否要覆盖现有存档？", Host.Screen());
		// Submit overwrites with 7; UI返回 keeps the autosaved 120. Either way the box closes.
		Press(answer);
		Assert.Null(Host.Panel<UIF_MsgBox>());
		Assert.Equal(money, Record.LoadView().m_Nodes[0].m_Money);
		Assert.EndsWith("|" + money, Slot(0));
		Press("UI返回");
		// The menu key still opens the main menu afterwards, so the box and the record page left
		// nothing behind that blocks input.
		Press("UI菜单");
		Assert.NotNull(Host.Panel<UIF_MainPanel>());
	}

	// dies, waits out the death screen, answers the box that follows with a key
	static void Die(string answer) {
		Team.Get.OnDeath();
		// 130 frames cover the death screen before a key is taken.
		Engine.Run(130);
		Press("Submit");
		if(answer != null) Press(answer, 90);
	}
	static bool Offered() { return Host.Screen().Contains("当前难度似乎太高了，\n是否降低难度挑战？"); }

	[Theory]
	[InlineData(false, null, "Login", 0)]
	[InlineData(true, "UI返回", "Login", 0)]
	[InlineData(true, "Submit", "QingYinZhen", 120)]
	public void DeathOffersTheLastRecordElseReturnsToLogin(bool saved, string answer, string scene, int money) {
		Start();
		Team.Get.bag.money = 120;
		var stand = new GameObject("Stand");   // the player's stand-in: its place is saved
		stand.transform.position = new Vector3(3f, 0f, 4f);
		// The autosave stores the object's place, and accepting the reload puts the player at (3,
		// 0, 4).
		if(saved) Run(new RPG_AutoSave { replacementGO = new FsmGameObject { Value = stand }, showTip = false });
		Team.Get.bag.money = 0;
		Die(null);
		Assert.Equal(saved, Host.Screen().Contains("[MsgBox(Clone)] 是否读取最近的存档？"));
		if(saved) Press(answer, 90);
		if(Offered()) Press("UI返回", 90);   // a third reload in a row (the count runs across games): declined
		Engine.Run(5);
		Assert.Equal(scene, Scene());
		Assert.Equal(money, Team.Get.bag.money);
		if(money > 0) Assert.Equal(new Vector3(3f, 0f, 4f), Team.Get.player.transform.position);
	}

	[Fact]
	public void EveryThirdReloadOffersALowerDifficulty() {
		Start();
		// Two lines down is slot 2; its save becomes the record that death reloads.
		RecordPage(1);   // the last record is slot 2
		Down(2);
		Press("Submit");
		Press("UI返回");
		// Accepts the reload until the lower difficulty is offered, which must happen within three
		// deaths.
		for(int n = 1; !Offered(); n++) { Assert.True(n <= 3); Die("Submit"); }
		Press("UI返回", 90);
		// Declining keeps Normal, and the count starts over: the next two deaths do not offer it,
		// and the third does.
		Assert.Equal(DC.Normal, ResMgr.difficulty);
		Die("Submit"); Assert.False(Offered());
		Die("Submit"); Assert.False(Offered());
		Die("Submit"); Assert.True(Offered());
		Press("Submit", 90);
		Assert.Equal(DC.Easy, ResMgr.difficulty);
		Assert.Contains("降低难度: Easy", Host.Screen());
		Assert.Equal("QingYinZhen", Scene());
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void TheEndingShowsItsTextThenAnyKeyReturnsToLogin(bool qrCode) {
		Start();
		Run(new RPG_FinalPanel { bORCordShow = qrCode, content = "全剧终" });
		var panel = Host.Panel<UIF_Final>().transform;
		Assert.Equal("全剧终", panel.Find("Text").GetComponent<UnityEngine.UI.Text>().text);
		Assert.Equal(qrCode, panel.Find("ORCord").gameObject.activeSelf);
		// The panel takes no key before 130 frames; after that, Submit goes back to Login and the
		// panel is destroyed.
		Engine.Run(130);
		Press("Submit", 5);
		Assert.Equal("Login", Scene());
		Assert.False(panel);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void NewGamePlusBringsBackTheSwordsAndTheGrownAttributes(bool ended) {
		Start();
		var p = Team.Get.player;
		Team.Get.bag.Insert(10251051, 1, Bag.Resean.返包);
		Team.Get.bag.Insert(10251019, 1, Bag.Resean.返包);
		p.m_CurAttr.maxHp += 30; p.m_CurAttr.curStr += 5; p.m_CurAttr.curLucky = 2;
		// Only the ended run writes the many-week data that the next game reads.
		if(ended) Run(new RPG_SaveManyWeekData(), new RPG_ReturnToLogin());
		else Run(new RPG_ReturnToLogin());
		Engine.Run(5);
		Host.NewGame("Normal");
		// Load, check the data, apply the bag, check the growth data, apply the attributes. With
		// no saved data, the first check sends F and nothing is applied.
		var f = Run(new RPG_LoadManyWeekData(), new RPG_CheckManyWeekData { ckType = RPG_CheckManyWeekData.Type.数据有效, trueEvent = FsmEvent.GetFsmEvent("FINISHED"), falseEvent = FsmEvent.GetFsmEvent("F") },
			new RPG_ApplyManyWeekBag(), new RPG_CheckManyWeekData { ckType = RPG_CheckManyWeekData.Type.养成数据, trueEvent = FsmEvent.GetFsmEvent("FINISHED"), falseEvent = FsmEvent.GetFsmEvent("F") },
			new RPG_ApplyManyWeekAttr());
		Engine.Run(30);
		Assert.Equal(ended ? "Done" : "F", f.ActiveStateName);
		var a = Team.Get.player.m_CurAttr;
		// Ended: max hp 100 + 30 = 130, strength 20 + 5 = 25 and luck 2 come back; level and
		// defence stay at their starting 1 and 10.
		Assert.Equal(ended ? new[] { 1, 130, 25, 10, 2 } : new[] { 1, 100, 20, 10, 0 }, new[] { a.level, a.maxHp, a.curStr, a.curDef, a.curLucky });
		Assert.Equal(ended ? 1 : 0, Team.Get.bag.ItemCount(10251051));
		Assert.Equal(ended ? 1 : 0, Team.Get.bag.ItemCount(10251019));
		// Only the applied bag shows the roll tip for the item it returns.
		Assert.Equal(ended, Host.Screen().Contains("[RollTip(Clone)] 九龙韬光佩x1"));
	}
}
