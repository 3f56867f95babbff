/*
 * Checks the story dialogue actions and their panels by placing each action in the first state of
 * a small FSM and driving input frame by frame. Start boots into a temporary save folder, begins a
 * Normal game, calls OnGetCtrl and runs two frames. Run names that first state Say, sends FINISHED
 * to Next and adds one state per extra event, so the active state name tells which way the action
 * ended. Panel text is read under the ResMgr UI roots. The frame counts given to Engine.Run are
 * chosen as 60 for each second of the durations the actions are given.
 */
using System.IO;
using System.Linq;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Dialogue (RPG_Talk / RPG_TalkMenu / RPG_TalkClose), story text and tip panels in the first scene after the start.
public class DialogueTests {
	/// <summary>
	/// OnGetCtrl(0.5f) and two frames run before any dialogue action is created.
	/// </summary>
	static void Start() {
		Host.Boot(Path.Combine(Path.GetTempPath(), "mujian-test-dialogue"));
		Host.NewGame("Normal");
		Team.Get.OnGetCtrl(0.5f);
		Engine.Run(2);
	}

	/// <summary>
	/// Two frames are enough to enter Say and start the action. With the events "A" and "B", Say
	/// gets the transitions A to A and B to B besides FINISHED to Next.
	/// </summary>
	static PlayMakerFSM Run(FsmStateAction action, params string[] events) {
		var fsm = new GameObject("StoryFsm").AddComponent<PlayMakerFSM>();
		var say = fsm.Fsm.AddState("Say", action).AddTransition("FINISHED", "Next");
		fsm.Fsm.AddState("Next");
		foreach (var e in events) { say.AddTransition(e, e); fsm.Fsm.AddState(e); }
		Engine.Run(2);
		return fsm;
	}

	/// <summary>
	/// Finds the child by its path under the panel and returns the text of its Text component.
	/// </summary>
	static string Text(Component panel, string path) { return panel.transform.Find(path).GetComponent<Text>().text; }

	static void Press(string button) { Input.Press(button); Engine.Run(2); }

	/// <summary>
	/// The axis is set for one frame and then reset to 0, so each call moves the selection by one
	/// choice.
	/// </summary>
	static void Down() { Input.SetAxis("Vertical", -1); Engine.Run(1); Input.SetAxis("Vertical", 0); Engine.Run(1); }

	static FsmEvent[] Events(params string[] names) { return names.Select(FsmEvent.GetFsmEvent).ToArray(); }

	static FsmString[] Strings(params string[] s) { return s.Select(x => new FsmString { Value = x }).ToArray(); }

	/// <summary>
	/// Returns null when no AudioSource holds a clip of that name, which the first test uses to
	/// check that the voice is gone after the panel closes.
	/// </summary>
	static AudioSource Voice(string clip) { return Object.FindObjectsOfType<AudioSource>().FirstOrDefault(a => a.clip && a.clip.name == clip); }

	[Fact]
	public void TalkTypesTheCsvLineWithItsVoiceAKeyFinishesTheTypingTheNextGoesOn() {
		Start();
		// Talk id 1002 comes from the CSV. The name shows at once, while the info line starts
		// empty and is typed out: three characters after 20 frames, with its voice playing.
		var fsm = Run(new RPG_Talk { id = 1002 });
		var panel = ResMgr.UI_TalkLeftBottom;
		Assert.True(panel.gameObject.activeSelf);
		Assert.Equal("小慧", Text(panel, "NoHead/Name"));
		Assert.Equal("", Text(panel, "NoHead/Info"));
		Engine.Run(20);
		Assert.Equal("李朔哥", Text(panel, "NoHead/Info"));
		Assert.True(Voice("main_1002").isPlaying);
		// The first interact press only finishes typing the whole line; the FSM stays in Say.
		Press("交互");
		Assert.Equal("李朔哥哥，你也要下山吗？", Text(panel, "NoHead/Info"));
		Assert.Equal("Say", fsm.ActiveStateName);
		// Once typing has ended and 30 frames have passed, the OPTips prompt shows. The second
		// press closes the panel, removes the voice source and lets the FSM reach Next.
		Engine.Run(30);
		Assert.True(panel.transform.Find("NoHead/Info/OPTips").gameObject.activeSelf);
		Press("交互");
		Assert.False(panel.gameObject.activeSelf);
		Assert.Null(Voice("main_1002"));
		Assert.Equal("Next", fsm.ActiveStateName);
	}

	/// <summary>
	/// With a head image of its own, the Head group replaces NoHead. 自适应 turns the head by corner:
	/// 180 degrees on the left and 0 on the right. 正向 on the left gives 0 and 反向 on the right gives
	/// 180, the opposite of what the corner alone would give.
	/// </summary>
	[Theory]
	[InlineData(RPG_Talk.Type.LeftBottom, RPG_Talk.HeadFace.自适应, 180f)]
	[InlineData(RPG_Talk.Type.RightBottom, RPG_Talk.HeadFace.自适应, 0f)]
	[InlineData(RPG_Talk.Type.LeftBottom, RPG_Talk.HeadFace.正向, 0f)]
	[InlineData(RPG_Talk.Type.RightBottom, RPG_Talk.HeadFace.反向, 180f)]
	public void OwnLineWithAHeadFacesByCornerUnlessSet(RPG_Talk.Type corner, RPG_Talk.HeadFace face, float turn) {
		Start();
		Run(new RPG_Talk { panelType = corner, headDir = face, headImage = new Sprite { name = "XiaoHui" }, actorName = "小慧", context = "等等我！" });
		var panel = corner == RPG_Talk.Type.LeftBottom ? ResMgr.UI_TalkLeftBottom : ResMgr.UI_TalkRightBottom;
		Assert.False(panel.transform.Find("NoHead").gameObject.activeSelf);
		var head = panel.transform.Find("Head/Head");
		Assert.Equal("XiaoHui", head.GetComponent<Image>().sprite.name);
		// The y rotation is compared to one decimal place, because Euler angles read back as
		// floats.
		Assert.Equal(turn, head.localEulerAngles.y, 1);
		Assert.Equal("小慧", Text(panel, "Head/Name"));
		Engine.Run(60);
		Assert.Equal("等等我！", Text(panel, "Head/Info"));
	}

	[Fact]
	public void FinishAtOnceWaitForAndNoAutoCloseChangeWhenTheFsmGoesOn() {
		Start();
		// isFinishImm moves the FSM to Next at once, while the panel still needs its two presses:
		// one to finish typing, one to close.
		var imm = Run(new RPG_Talk { id = 1001, isFinishImm = true });
		Assert.Equal("Next", imm.ActiveStateName);
		Press("交互"); Press("交互");
		Assert.False(ResMgr.UI_TalkLeftBottom.gameObject.activeSelf);
		// waitFor 1f closes the panel on the presses but keeps the FSM in Say until a second's
		// worth of frames has passed.
		var wait = Run(new RPG_Talk { id = 1001, waitFor = 1f });
		Press("交互"); Press("交互");
		Assert.False(ResMgr.UI_TalkLeftBottom.gameObject.activeSelf);
		Assert.Equal("Say", wait.ActiveStateName);
		Engine.Run(60);
		Assert.Equal("Next", wait.ActiveStateName);
		// With autoClose false, the presses move the FSM on but the panel stays open until
		// RPG_TalkClose with Type.All hides it.
		var stay = Run(new RPG_Talk { id = 1001, autoClose = false });
		Press("交互"); Press("交互");
		Assert.Equal("Next", stay.ActiveStateName);
		Assert.True(ResMgr.UI_TalkLeftBottom.gameObject.activeSelf);
		Assert.Equal("Next", Run(new RPG_TalkClose { panelType = RPG_TalkClose.Type.All }).ActiveStateName);
		Assert.False(ResMgr.UI_TalkLeftBottom.gameObject.activeSelf);
	}

	[Fact]
	public void TalkIdThatCsvMgrDoesNotHoldShowsAnEmptyLineAndIsLeftOutOfGetString() {
		Start();
		// An id missing from CsvMgr.talks shows an empty name and text, and one press ends it
		// because there is nothing to type.
		Assert.False(CsvMgr.talks.ContainsKey(9999));
		var fsm = Run(new RPG_Talk { id = 9999 });
		var panel = ResMgr.UI_TalkLeftBottom;
		Assert.Equal("", Text(panel, "NoHead/Name"));
		Assert.Equal("", Text(panel, "NoHead/Info"));
		Press("交互");
		Assert.Equal("Next", fsm.ActiveStateName);
		var s = new FsmString("s");
		// GetString joins the lines it finds with a newline and skips ids that CsvMgr lacks. So
		// 1001, 9999, 2002 gives two lines, and 9999 alone gives an empty string.
		Run(new RPG_GetString { ids = new FsmInt[] { 1001, 9999, 2002 }, content = s });
		Assert.Equal("师父让我下山历练，先去村里看看吧。\n刀剑、药材、杂货，应有尽有！", s.Value);
		Run(new RPG_GetString { ids = new FsmInt[] { 9999 }, content = s });
		Assert.Equal("", s.Value);
	}

	// ↓ moves the selection along the choices' navigation; 交互 is the menu's own key, Submit (the pad's A) reaches the selected choice.
	[Theory]
	[InlineData(0, "OK", null, "A")]
	[InlineData(0, null, "Menu2", "B")]
	[InlineData(1, "交互", null, "B")]
	[InlineData(1, "Submit", null, "B")]
	public void TalkMenuShowsTheChoicesAndTheChosenOneFiresItsEvent(int down, string key, string click, string fired) {
		// Choices that are CSV ids, such as 1003, show that line, while 9999, which is not held,
		// and plain text show as written. The first choice starts selected, so OK with no ↓ fires
		// A, and the menu is destroyed once a choice fires.
		Start();
		var fsm = Run(new RPG_TalkMenu { menu = Strings("1003", "9999", "走吧"), menuEvent = Events("A", "B", "C"), headImage = new FsmObject() }, "A", "B", "C");
		var menu = ResMgr.UIRoot.GetComponentInChildren<UIF_TalkMenu>();
		Assert.Equal("李朔", Text(menu, "Name"));
		Assert.Equal(new[] { "是啊，等我回来，给你带山下的糖人。", "9999", "走吧" }, new[] { "Menu1", "Menu2", "Menu3" }.Select(m => Text(menu, m)));
		for (int i = 0; i < down; i++) Down();
		if (key != null) Press(key); else { Host.Click(menu.transform.Find(click).gameObject); Engine.Run(1); }
		Assert.Equal(fired, fsm.ActiveStateName);
		Assert.False(menu);
	}

	// a second talk menu (the first made the selection's event system): its third choice, taken by Submit, opens a box;
	// the box has the selection, ↓ Submit takes its second line
	[Fact]
	public void TalkMenuChoiceBySubmitThatOpensABoxLeavesTheBoxSelected() {
		Start();
		var fsm = new GameObject("StoryFsm").AddComponent<PlayMakerFSM>();
		// The local function builds a fresh menu action for each state, so Ask and Again do not
		// share one action instance.
		RPG_TalkMenu Talk() { return new RPG_TalkMenu { menu = Strings("1003", "9999", "走吧"), menuEvent = Events("A", "B", "C"), headImage = new FsmObject() }; }
		fsm.Fsm.AddState("Ask", Talk()).AddTransition("A", "Again");
		fsm.Fsm.AddState("Again", Talk()).AddTransition("C", "Box");
		var box = fsm.Fsm.AddState("Box", new RPG_MenuBox { menu = Strings("1004", "问路", "离开"), menuEvent = Events("A", "B", "C") });
		foreach (var e in new[] { "A", "B", "C" }) { box.AddTransition(e, e); fsm.Fsm.AddState(e); }
		Engine.Run(2);
		// Ask's first choice starts selected, so the interact key alone fires A and moves the FSM
		// to Again.
		Press("交互");
		Down(); Down(); Press("Submit");
		Assert.True(ResMgr.UIRoot.GetComponentInChildren<UIF_MenuBox>());
		Down(); Press("Submit");
		Assert.Equal("B", fsm.ActiveStateName);
	}

	[Fact]
	public void TalkMenuWithMoreThanThreeChoicesLogsAnError() {
		Start();
		string error = null;
		// The log handler is static, so finally clears it. The handler keeps the last error
		// message, which must name the limit of three choices.
		Debug.logMessageReceived = (t, s) => { if (t == LogType.Error) error = s; };
		try { Run(new RPG_TalkMenu { menu = Strings("a", "b", "c", "d"), menuEvent = Events("A", "B", "C", "D"), headImage = new FsmObject(), panelType = RPG_TalkMenu.Type.RightBottom }); }
		finally { Debug.logMessageReceived = null; }
		Assert.Equal("超过最多支持选项个数3", error);
	}

	/// <summary>
	/// With bRollOut the text appears a character at a time, two characters after 45 frames;
	/// without it the whole text shows at once. isFinishImm false keeps the FSM in Say for the
	/// 2-second duration, and the tip object is destroyed within another 60 frames.
	/// </summary>
	[Theory]
	[InlineData(true, 45, "第一")]
	[InlineData(false, 1, "第一章")]
	public void CenterTipRollsOrShowsItsTextAndGoesAwayAfterItsDuration(bool roll, int frames, string shown) {
		Start();
		var store = new FsmGameObject("tip");
		var fsm = Run(new RPG_CenterTip { content = "第一章", bRollOut = roll, duration = 2f, isFinishImm = false, storeObject = store });
		var tip = store.Value;
		Engine.Run(frames);
		Assert.Equal(shown, tip.transform.Find("Text").GetComponent<Text>().text);
		Assert.Equal("Say", fsm.ActiveStateName);
		Engine.Run(120);
		Assert.Equal("Next", fsm.ActiveStateName);
		Engine.Run(60);
		Assert.False(tip);
	}

	[Theory]
	[InlineData(0, null, "Menu 0(Clone)", "B")]
	[InlineData(0, "Cancel", null, "C")]
	[InlineData(2, "Submit", null, "C")]
	public void MenuBoxChoiceByButtonEscapeOrKeysFiresItsEvent(int down, string key, string click, string fired) {
		Start();
		var fsm = Run(new RPG_MenuBox { menu = Strings("1004", "问路", "离开"), menuEvent = Events("A", "B", "C") }, "A", "B", "C");
		var box = ResMgr.UIRoot.GetComponentInChildren<UIF_MenuBox>();
		var items = box.transform.Find("Frame").Cast<Transform>().ToArray();
		Assert.Equal(new[] { "后山最近不太平，年轻人小心些。", "问路", "离开" }, items.Select(t => Text(t, "Text")));
		for (int i = 0; i < down; i++) Down();
		if (key != null) Press(key); else { Host.Click(items.First(t => t.name == click).gameObject); Engine.Run(1); }
		Assert.Equal(fired, fsm.ActiveStateName);
		Assert.False(box);
		Assert.Empty(ResMgr.escStack);
	}

	[Theory]
	[InlineData("OK", "ok")]
	[InlineData("Cancel", "cancel")]
	public void MsgBoxAnswersOkOrCancelAndCloses(string key, string answer) {
		Start();
		string got = null;
		// The first callback answers OK and the second answers Cancel; either key also destroys
		// the box.
		var box = ResMgr.MsgBox("是否要覆盖现有存档？", () => got = "ok", () => got = "cancel");
		Assert.Equal("是否要覆盖现有存档？", Text(box, "Text"));
		Press(key);
		Assert.Equal(answer, got);
		Assert.False(box);
	}

	[Fact]
	public void InputPanelHandsTheTypedNameToTheFsm() {
		Start();
		var name = new FsmString("name");
		var fsm = Run(new RPG_Input { stringVariable = name });
		// A trailing newline submits the typed name, which is stored without the newline. The
		// input string is cleared after that frame, and the panel is gone within 70 more frames.
		Input.SetInputString("李朔\n");
		Engine.Run(1);
		Input.SetInputString("");
		Assert.Equal("李朔", name.Value);
		Assert.Equal("Next", fsm.ActiveStateName);
		Engine.Run(70);
		Assert.False(ResMgr.UIRoot.GetComponentInChildren<UIF_Input>());
	}

	[Fact]
	public void ScrollTextScrollsUpAndThenLetsTheFsmGoOn() {
		Start();
		// The text starts below its anchor, with y under 0, and rises over ten frames. After seven
		// seconds' worth of frames, the FSM has reached Next and the text object is destroyed.
		var fsm = Run(new RPG_ScrollText { content = "很久以前", rate = 60f, hgt = 20f, storeObject = new FsmGameObject("st") });
		var text = ResMgr.UIRoot.GetComponentInChildren<UIF_ScrollText>().GetComponentInChildren<Text>();
		float y = text.rectTransform.anchoredPosition.y;
		Engine.Run(10);
		Assert.True(y < 0 && text.rectTransform.anchoredPosition.y > y);
		Engine.Run(60 * 7);
		Assert.Equal("Next", fsm.ActiveStateName);
		Assert.False(text);
	}

	[Fact]
	public void ScenePoemAndPersonPoemTypeTheirLinesThenFadeAway() {
		Start();
		// The scene poem shows its name at once and types its poem, which is complete after its
		// 3-second duration. The person poem shows its line by then and is gone two seconds later;
		// the scene poem goes three seconds after that.
		Run(new RPG_ScenePoem { name = "青阴镇", poem = "山下人家", duration = 3f });
		ResMgr.PersonPoem("李朔", "少年", 0f, 1f, 2f);
		var scene = ResMgr.UIRoot.GetComponentInChildren<UIF_ScenePoem>();
		var person = ResMgr.UIRoot.GetComponentInChildren<UIF_PersonPoem>();
		Assert.Equal("青阴镇", Text(scene, "Name/Text"));
		Assert.Equal("", Text(scene, "Content"));
		Engine.Run(60 * 3);
		Assert.Equal("山下人家", Text(scene, "Content"));
		Assert.Equal("少年", Text(person, "Content"));
		Engine.Run(60 * 2);
		Assert.False(person);
		Engine.Run(60 * 3);
		Assert.False(scene);
	}

	[Fact]
	public void BubbleAndThoughtShowOverTheHeadForTheirDuration() {
		Start();
		var player = Team.Get.player.gameObject;
		var fsm = new GameObject("NpcFsm").AddComponent<PlayMakerFSM>();
		fsm.Fsm.AddState("Say", new RPG_Bubble { actorObject = new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = player }, id = 2002, storeObject = new FsmGameObject("b") },
			new RPG_XXPopo { actorObject = new FsmOwnerDefault(), content = "嗯？", duration = 4f, storeObject = new FsmGameObject("x") });
		Engine.Run(2);
		var shown = ResMgr.SceneUIRoot.GetComponentsInChildren<UIF_Bubble>().Select(b => b.GetComponentInChildren<Text>().text).ToArray();
		Assert.Equal(new[] { "货郎：刀剑、药材、杂货，应有尽有！", "嗯？" }, shown);
		Engine.Run(60 * 2);
		Assert.Equal(new[] { "嗯？" }, ResMgr.SceneUIRoot.GetComponentsInChildren<UIF_Bubble>().Select(b => b.GetComponentInChildren<Text>().text));
	}

	[Fact]
	public void FaceShowsOverTheActorAndHidesAfterItsDuration() {
		Start();
		var mat = new Material { name = "Face_Smile" };
		var store = new FsmGameObject("face");
		var player = new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = Team.Get.player.gameObject };
		var fsm = Run(new RPG_Face { actorObject = player, faceMat = new FsmMaterial { Value = mat }, duration = 1f, delayFinish = 1.5f, storeObject = store });
		// The face object is stored for reuse. The renderer's material is an instance, so its name
		// only starts with the source name. The face hides after 1 second (60 frames), and the FSM
		// finishes at delayFinish 1.5, 30 frames later.
		var face = store.Value;
		Assert.True(face.activeSelf);
		Assert.StartsWith("Face_Smile", face.GetComponentInChildren<Renderer>().material.name);
		Assert.Equal("Say", fsm.ActiveStateName);
		Engine.Run(60);
		Assert.False(face.activeSelf);
		Engine.Run(30);
		Assert.Equal("Next", fsm.ActiveStateName);
		var can = new Material { name = "Face_Can" };
		var limit = new FsmMaterial("limit");
		// InteractFace on the same actor reuses the stored face, switches it to the match material
		// and stores that material in storeLimitJiaoHu.
		Run(new RPG_InteractFace { actorObject = player, matchMat = new FsmMaterial { Value = can }, unMatchMat = new FsmMaterial(), storeLimitJiaoHu = limit, storeObject = store });
		Assert.Same(can, limit.Value);
		Assert.Same(face, store.Value);
		Assert.True(face.activeSelf);
		Assert.StartsWith("Face_Can", face.GetComponentInChildren<Renderer>().material.name);
		var sign = new GameObject("Sign"); // no actor: a face of its own over it, the match one
		Run(new RPG_InteractFace { actorObject = new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = sign }, matchMat = new FsmMaterial { Value = can }, unMatchMat = new FsmMaterial { Value = mat }, storeLimitJiaoHu = limit, storeObject = store });
		Assert.StartsWith("Face_Can", store.Value.GetComponentInChildren<Renderer>().material.name);
	}

	[Fact]
	public void WaitKeyHearsOnlyItsKeyAndAnyKeyWaitsOutItsDelay() {
		Start();
		// While waiting, JoyHelper.onlyKey holds the awaited key. K does not end the wait, J does,
		// and onlyKey is then reset to None.
		var fsm = Run(new RPG_WaitKey { key = JoyHelper.Key.普攻, finishEvent = FsmEvent.GetFsmEvent("Done") }, "Done");
		Input.Press(KeyCode.K);
		Engine.Run(1);
		Assert.Equal(JoyHelper.Key.普攻, JoyHelper.onlyKey);
		Assert.Equal("Say", fsm.ActiveStateName);
		Input.Press(KeyCode.J);
		Engine.Run(2);
		Assert.Equal("Done", fsm.ActiveStateName);
		Assert.Equal(JoyHelper.Key.None, JoyHelper.onlyKey);
		// AnyKey ignores a press made before its 0.5-second preDelay; after 30 more frames, the
		// same key sends Done.
		var any = Run(new RPG_AnyKey { preDelay = 0.5f, sendEvent = FsmEvent.GetFsmEvent("Done") }, "Done");
		Input.Press(KeyCode.Space);
		Engine.Run(2);
		Assert.Equal("Say", any.ActiveStateName);
		Engine.Run(30);
		Input.Press(KeyCode.Space);
		Engine.Run(2);
		Assert.Equal("Done", any.ActiveStateName);
	}

	[Fact]
	public void EscapeSkipsTheStoryOnceAndTheSceneNameShowsWhereThePlayerIs() {
		Start();
		var fsm = new GameObject("Story").AddComponent<PlayMakerFSM>();
		fsm.Fsm.AddState("Play", new RPG_CreatePanel { linkObject = new FsmOwnerDefault(), prefab = Resources.Load<GameObject>("Panels/SkipPanel"), storeObject = new FsmGameObject("panel") });
		fsm.Fsm.AddState("Skip", new RPG_SceneName { gameObject = new FsmOwnerDefault(), name = "青阴镇", location = "江南", duration = 3f });
		fsm.Fsm.AddGlobalTransition("PLAYER_SKIP", "Skip");
		Engine.Run(2);
		// The skip panel is the only esc stack entry, so Cancel sends PLAYER_SKIP, and the global
		// transition turns that into the Skip state. RPG_SceneName there sets scnName to the
		// location and name joined by a middle dot.
		Assert.Single(ResMgr.escStack);
		Press("Cancel");
		Assert.Equal("Skip", fsm.ActiveStateName);
		Assert.Equal("江南·青阴镇", ResMgr.scnName);
		// Show with a single name fills the NameOnly text.
		ResMgr.UI_SceneName.Show("雾隐村", 3f);
		Assert.Equal("雾隐村", Text(ResMgr.UI_SceneName, "NameOnly"));
	}
}
