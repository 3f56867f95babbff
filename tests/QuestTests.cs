/*
 * Runs quest, counter, event, loop and interaction actions through throwaway PlayMaker FSMs in a
 * freshly started normal game, then checks the shared state they change: the ResMgr event and
 * counter lists, the team's quest lists, the interaction list and the quest page's texts. xUnit
 * makes a new instance for every test, so the constructor wipes the save folder, boots and starts
 * a new game each time, and hooks the Unity log so the actions' error messages can be asserted.
 * The Run helpers build an FSM whose start state runs the given actions and whose named events
 * each lead to a state of the same name. After a couple of frames, the active state's name tells
 * which event an action sent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ActionSP;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Quests, counters, game events and interaction marks, run by scene FSMs in the first game scene.
public class QuestTests : IDisposable {
	/// <summary>
	/// Error-level messages logged during this test. Assertions match them exactly, as with the
	/// duplicate-quest and counter-prefix messages.
	/// </summary>
	readonly List<string> _errors = new List<string>();
	/// <summary>
	/// Kept in a field so Dispose removes the very delegate that was added; a new lambda would not
	/// match, and the handler would go on filling this list in later tests.
	/// </summary>
	readonly Action<LogType, string> _log;

	public QuestTests() {
		// Only LogType.Error is recorded; warnings and other log types pass by.
		_log = (t, s) => { if(t == LogType.Error) _errors.Add(s); };
		Debug.logMessageReceived += _log;
		var save = Path.Combine(Path.GetTempPath(), "mujian-test-quest");
		// Deleting the folder first means no record written by an earlier test is there when the
		// load test reads slot 0.
		if(Directory.Exists(save)) Directory.Delete(save, true);
		Host.Boot(save);
		Host.NewGame("Normal");
	}
	public void Dispose() { Debug.logMessageReceived -= _log; }

	static FsmEvent E(string name) { return FsmEvent.GetFsmEvent(name); }

	// A scene FSM on go: state "S" runs the actions; each named event leads to a state of that name.
	static PlayMakerFSM Run(GameObject go, FsmStateAction[] actions, params string[] events) {
		// Each call adds a new FSM component, so several FSMs on one object run side by side.
		var fsm = go.AddComponent<PlayMakerFSM>();
		// When the actions finish without sending a named event, FINISHED leads to "Done", which
		// tells "no event sent" apart from "T" or "F".
		var s = fsm.Fsm.AddState("S", actions).AddTransition("FINISHED", "Done");
		// The event name doubles as the target state's name. For example, a check that sends "EQ"
		// leaves ActiveStateName == "EQ".
		foreach(var e in events) { s.AddTransition(e, e); fsm.Fsm.AddState(e); }
		fsm.Fsm.AddState("Done");
		// Two frames let the start state enter and its actions run before the caller reads the
		// state.
		Engine.Run(2);
		return fsm;
	}
	/// <summary>
	/// Gives every call a fresh object and the events "T" and "F", so a check action's outcome
	/// comes back as "T", "F" or "Done".
	/// </summary>
	static string Run(params FsmStateAction[] actions) { return Run(new GameObject("SceneFsm"), actions, "T", "F").ActiveStateName; }

	/// <summary>
	/// Joins every Text under the panel in hierarchy order with "|", so one assertion covers the
	/// tab labels, the list, the detail and the buttons in order.
	/// </summary>
	static string Texts(Component panel) { return string.Join("|", panel.GetComponentsInChildren<Text>().Select(t => t.text)); }

	[Fact]
	public void SceneFsmQuestsShowOnTheQuestPage() {
		Run(new RPG_AddQuest { type = QuestType.主线, id = 1, dir = "青隐镇", title = "寻找师父", content = "去镇上找师父" },
			new RPG_AddQuest { type = QuestType.主线, id = 2, dir = "青隐镇", title = "打败山贼", content = "山贼在镇外" },
			new RPG_AddQuest { type = QuestType.支线, id = 3, dir = "", title = "买馒头", content = "去买馒头" });
		// The history entry marks main quest 1 finished. The page then shows "(已完成)" after its
		// title, and its detail shows the history line in place of the quest's content.
		Run(new RPG_AddHistory { type = QuestType.主线, id = 1, content = "找到了师父" });

		Input.Press("UI菜单");
		Engine.Run(2);
		Host.Click(Host.Panel<UIF_MainPanel>().transform.Find("Menu/任务").gameObject);
		Engine.Run(2);
		var page = Host.Panel<UIF_MainQuestPanel>();
		Assert.Equal("主线|支线|寻找师父(已完成)|打败山贼|寻找师父|找到了师父\n\n青隐镇|返回|关闭", Texts(page));
		// Setting the axis and then zeroing it over two frames moves the selection by exactly one
		// entry.
		Input.SetAxis("Vertical", -1);
		Engine.Run(1);
		Input.SetAxis("Vertical", 0);
		Engine.Run(1);
		Assert.Contains("打败山贼|山贼在镇外\n\n青隐镇", Texts(page));
		// The next page is the 支线 list. The quest's dir is empty, so its detail ends at the
		// content with no "\n\n" and place line.
		Input.Press("UI后一页");
		Engine.Run(2);
		Assert.Equal("主线|支线|买馒头|买馒头|去买馒头|返回|关闭", Texts(page));
	}

	/// <summary>
	/// Waits one frame, then loads the first record node. Record.LoadView() is read only at that
	/// moment, so it sees the autosave made earlier in the test.
	/// </summary>
	static IEnumerator LoadNextFrame() { yield return null; Record.Load(0, Record.LoadView().m_Nodes[0]); }

	[Fact]
	public void SavedEventsCountersAndQuestsComeBackOnLoad() {
		// This is the state the autosave captures: event 1001, Counter2 = 7, side quest 5 and one
		// registered interaction.
		Run(new RPG_EventSet { eventID = 1001 }, new RPG_SetCounter { counterID = "Counter2", intValue = 7 },
			new RPG_AddQuest { type = QuestType.支线, id = 5, dir = "", title = "买馒头", content = "去买馒头" }, new RPG_InteractionObjectReg());
		Run(new RPG_AutoSave { showTip = false });
		// Every change here comes after the save, so the load must undo all of them.
		Run(new RPG_EventClear { eventID = 1001 }, new RPG_EventSet { eventID = 1002 }, new RPG_CounterInc { counterID = "Counter2" },
			new RPG_AddHistory { type = QuestType.支线, id = 5, content = "" });
		// the game loads from a menu's click, inside a frame: the load ends with that frame
		Singleton<CoroutineMgr>.Get.StartCoroutine(LoadNextFrame());
		// The load and the scene reload it brings take many frames; 120 are run before any state
		// is read.
		Engine.Run(120);
		Assert.Contains(1001, ResMgr.gevent);
		Assert.DoesNotContain(1002, ResMgr.gevent);
		// Counter2 lives at index 1 and the list grows to length 2, with the unset first counter
		// left at 0.
		Assert.Equal(new[] { 0, 7 }, ResMgr.gcounter);
		Assert.False(Assert.Single(Team.Get.quest.storySide).finished);
		// Interaction registrations do not come back with the record; the list is empty after the
		// load.
		Assert.Empty(ResMgr.jiaohu);
	}

	[Fact]
	public void QuestListsRefuseDuplicatesAndCountFinishes() {
		var q = Team.Get.quest;
		// One id may appear in both the main and the side list.
		Run(new RPG_AddQuest { type = QuestType.主线, id = 1, dir = "", title = "甲", content = "a" },
			new RPG_AddQuest { type = QuestType.支线, id = 1, dir = "", title = "乙", content = "b" });
		// A second main quest with id 1 is refused. The error names the id and the new content,
		// and the first quest keeps its place.
		Run(new RPG_AddQuest { type = QuestType.主线, id = 1, dir = "", title = "丙", content = "c" });
		Assert.Contains("任务已存在[1]c", _errors);
		Assert.Equal("甲", Assert.Single(q.storyLine).title);
		// A history entry with empty content still marks the quest finished, and the quest keeps
		// its content "b".
		Run(new RPG_AddHistory { type = QuestType.支线, id = 1, content = "" });
		Assert.True(q.storySide[0].finished);
		Assert.Equal("b", q.storySide[0].content);
		Assert.False(q.storyLine[0].finished);
		// removing looks in the main list first, whatever the type says
		Run(new RPG_RemoveQuest { type = QuestType.支线, id = 1 });
		Assert.Empty(q.storyLine);
		Assert.Single(q.storySide);
		// Both the history entry and the removal add to finishCount, giving 2.
		Assert.Equal(2, q.finishCount);
	}

	[Theory]
	[InlineData("Counter3", 6, 3)]
	[InlineData("Counter0", int.MinValue, 0)]
	[InlineData("Count3", int.MinValue, 0)]
	public void CountersAreNumberedFromOne(string id, int stored, int length) {
		var fsm = new GameObject("SceneFsm");
		var result = new FsmInt("result");
		// For "Counter3": set 5, add 1 twice, take 1 once, giving 6. The list grows to 3 slots
		// because Counter3 is the third. "Counter0" and "Count3" store nothing, leave the list
		// empty and read back int.MinValue.
		Run(fsm, new FsmStateAction[] {
			new RPG_SetCounter { counterID = id, intValue = 5 }, new RPG_CounterInc { counterID = id },
			new RPG_CounterInc { counterID = id }, new RPG_CounterDec { counterID = id },
			new RPG_GetCounter { counterID = id, storeResult = result } });
		Assert.Equal(stored, result.Value);
		Assert.Equal(length, ResMgr.gcounter.Count);
		// Each of the five actions logs the prefix error for "Count3" once. "Counter0" has the
		// right prefix and logs none.
		Assert.Equal(id.StartsWith("Counter") ? 0 : 5, _errors.Count(e => e == "使用Counter变量，前缀错误."));
	}

	[Theory]
	[InlineData(0, "GT", "LT")]
	[InlineData(1, "EQ", "LT")]
	[InlineData(2, "LT", "LT")]
	public void MemCountersBelongToTheirObject(int value, string spider, string other) {
		var a = new GameObject("Spider");
		var b = new GameObject("Other");
		// Two increments and one decrement leave the Spider object's own counter at 1.
		Run(a, new FsmStateAction[] { new RPG_MemCounterInc(), new RPG_MemCounterInc(), new RPG_MemCounterDec() });
		// The comparison is stored value against intValue. For Spider (1): 0 gives GT, 1 gives EQ
		// and 2 gives LT.
		FsmStateAction Cmp() { return new RPG_MemCounterCmp { intValue = value, equal = E("EQ"), lessThan = E("LT"), greaterThan = E("GT") }; }
		Assert.Equal(spider, Run(a, new[] { Cmp() }, "EQ", "LT", "GT").ActiveStateName);
		// Other never counted, and it reports LT even against 0, so one object's count is not seen
		// on another.
		Assert.Equal(other, Run(b, new[] { Cmp() }, "EQ", "LT", "GT").ActiveStateName);
	}

	[Theory]
	[InlineData(new[] { 1001, 1002 }, InteEvent.None, "T")]
	[InlineData(new[] { 1001, 1003 }, InteEvent.None, "F")]
	[InlineData(new[] { 1003 }, InteEvent.罗盘, "T")]
	[InlineData(new[] { 1001 }, InteEvent.禁止存档, "F")]
	public void EventCheckNeedsEveryEventInEitherSet(int[] and, InteEvent fun, string result) {
		// 1002 goes to the memory set, not gevent. With funEventID set, the InteEvent value (2
		// here) is stored in place of eventID 1004, which the descending list [1001, 2] shows.
		Run(new RPG_EventSet { eventID = 1001 }, new RPG_EventSet { eventID = 1002, setToMemory = true },
			new RPG_EventSet { funEventID = InteEvent.罗盘, eventID = 1004 });
		Assert.Equal(new[] { 1001, 2 }, ResMgr.gevent.OrderByDescending(e => e));
		// With funEventID None, every listed event must be in gevent or in the memory set: {1001,
		// 1002} passes, {1001, 1003} fails. Otherwise only the InteEvent counts: 罗盘 was set, so
		// {1003} gives T; 禁止存档 was not, so {1001} gives F.
		Assert.Equal(result, Run(new RPG_EventCheck { funEventID = fun, andEvents = and.Select(e => (FsmInt)e).ToArray(),
			trueEvent = E("T"), falseEvent = E("F") }));
	}

	[Fact]
	public void EventSetTakesTheSceneObjectsEventOrLogsItsLack() {
		var door = new GameObject("Door");
		var sp = door.AddComponent<SP_Event>();
		sp.m_Event = 2001;
		// selfSPEvent takes the id from the owner's SP_Event, so 2001 is set.
		Run(door, new FsmStateAction[] { new RPG_EventSet { selfSPEvent = true } });
		Assert.Contains(2001, ResMgr.gevent);
		var got = new FsmInt("got");
		Run(new GameObject("SceneFsm"), new FsmStateAction[] { new RPG_EventGet {
			gameObject = new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = door }, eventVar = got } });
		Assert.Equal(2001, got.Value);
		// With m_bSet false, the same action removes the object's event instead of adding it.
		sp.m_bSet = false;
		Run(door, new FsmStateAction[] { new RPG_EventSet { selfSPEvent = true } });
		Assert.DoesNotContain(2001, ResMgr.gevent);
		// Neither action has an event to use. The one with ignoreError stays silent, so the error
		// is logged exactly once.
		Run(new RPG_EventSet { ignoreError = true }, new RPG_EventSet());
		Assert.Single(_errors, "没有有效的事件配置");
		Assert.Empty(ResMgr.gevent);
	}

	[Fact]
	public void EventWaitGoesOnWhenItsConditionalEventIsSet() {
		var wait = new GameObject("Gate").AddComponent<PlayMakerFSM>();
		wait.Fsm.AddState("Wait", new RPG_EventWait { andEvents = new FsmInt[] { 3001 }, finishEvent = E("OPEN") }).AddTransition("OPEN", "Open");
		wait.Fsm.AddState("Open");
		// 3001 is set only when 3000 is already set, so this first call leaves the gate waiting.
		Run(new RPG_EventSetEx { eventID = 3001, conditionEvent = 3000 });
		Engine.Run(3);
		Assert.Equal("Wait", wait.ActiveStateName);
		// Once 3000 is set earlier in the same state, the conditional set goes through and the
		// waiting FSM moves within one frame.
		Run(new RPG_EventSet { eventID = 3000 }, new RPG_EventSetEx { eventID = 3001, conditionEvent = 3000 });
		Engine.Run(1);
		Assert.Equal("Open", wait.ActiveStateName);
		// Clearing reaches the memory set too: 3002 vanishes from mevent, and 3001 leaves gevent
		// with only 3000.
		Run(new RPG_EventSet { eventID = 3002, setToMemory = true }, new RPG_EventClear { eventID = 3002 }, new RPG_EventClear { eventID = 3001 });
		Assert.Equal(new[] { 3000 }, ResMgr.gevent);
		Assert.Empty(ResMgr.mevent);
	}

	[Fact]
	public void SoleEventsOutliveANewGame() {
		Assert.Equal("F", Run(new RPG_SoleEventCheck { eventID = 4001, trueEvent = E("T"), falseEvent = E("F") }));
		// The ordinary event 4001 is set too, so the new game's empty gevent shows that only the
		// sole event carries over.
		Run(new RPG_SoleEventSet { eventID = 4001 }, new RPG_EventSet { eventID = 4001 });
		// Boot and NewGame clear gevent, yet 4001 still checks true; 4002 was never set and stays
		// F.
		Host.Boot(Application.persistentDataPath);
		Host.NewGame("Normal");
		Assert.Empty(ResMgr.gevent);
		Assert.Equal("T", Run(new RPG_SoleEventCheck { eventID = 4001, trueEvent = E("T"), falseEvent = E("F") }));
		Assert.Equal("F", Run(new RPG_SoleEventCheck { eventID = 4002, trueEvent = E("T"), falseEvent = E("F") }));
	}

	[Theory]
	[InlineData(new[] { 0, 1, 2, 3, 0, 1, 2, 3, 0, 1, 2, 3, 3, 2, 1, 0, 3, 2, 1, 0, 3, 2, 1, 0 }, 23)]
	[InlineData(new[] { 5, 2, 3, 0, 1, 2, 3, 0, 1, 2, 3, 0, 1, 2, 3, 2, 1, 0, 3, 2, 1, 0, 3, 2, 1, 0 }, 25)]
	[InlineData(new[] { 0, 1, 2, 3, 0, 1, 2, 3, 0, 1, 2, 3, 0, 1, 2, 3, 0, 1, 2, 3, 0, 1, 2, 3 }, -1)]
	[InlineData(new[] { 3, 2, 1, 0, 3, 2, 1, 0, 3, 2, 1, 0, 0, 1, 2, 3, 0, 1, 2, 3, 0, 1, 2, 3 }, -1)]
	public void ThreeTurnsEachWayMakeALoop(int[] quadrants, int at) {
		var fsm = new GameObject("Stick").AddComponent<PlayMakerFSM>();
		var quad = new FsmInt("quad");
		fsm.Fsm.Variables.Add(quad);
		// RPG_LoopCls runs once as the FSM starts, so every case begins with no turns counted.
		fsm.Fsm.AddState("Start", new RPG_LoopCls()).AddTransition("FINISHED", "Idle");
		fsm.Fsm.AddState("Idle");
		// Each TURN enters this state. RPG_LoopAdd either sends LOOP, which jumps to "Loop", or
		// finishes back to "Idle" to wait for the next quadrant.
		fsm.Fsm.AddState("Turn", new RPG_LoopAdd { id = new FsmInt("quad"), finishEvent = E("LOOP") }).AddTransition("FINISHED", "Idle");
		fsm.Fsm.AddState("Loop");
		fsm.Fsm.AddGlobalTransition("TURN", "Turn");
		fsm.Fsm.AddGlobalTransition("LOOP", "Loop");
		Engine.Run(1);
		int found = -1;
		// Stops at the first step that reaches "Loop". In the first case, three turns through 0..3
		// (indices 0–11) and then three back through 3..0 end at index 23. Six turns the same way,
		// or back-turns before forward ones, never loop.
		for(int i = 0; i < quadrants.Length && found < 0; i++) {
			quad.Value = quadrants[i];
			fsm.SendEvent("TURN");
			// Read right after SendEvent, with no frame run, so the transition must happen inside
			// the call.
			if(fsm.ActiveStateName == "Loop") found = i;
		}
		Assert.Equal(at, found);
	}

	[Fact]
	public void InteractionMarksLeadThePlayersActionToTheObject() {
		var chest = new GameObject("Chest");
		var fsm = chest.AddComponent<PlayMakerFSM>();
		// Two registrations in one state still leave the chest in the list only once.
		fsm.Fsm.AddState("Reg", new RPG_InteractionObjectReg(), new RPG_InteractionObjectReg());
		fsm.Fsm.AddState("Open", new RPG_InteractionObjectRemove());
		fsm.Fsm.AddGlobalTransition("PLAYER_JIAOHU", "Open");
		Engine.Run(1);
		Assert.Equal(new[] { chest }, ResMgr.jiaohu);
		// The interact key sends PLAYER_JIAOHU to the registered chest. Its Open state removes the
		// mark, so afterwards the player has nothing to interact with.
		Input.Press("交互");
		Engine.Run(1);
		Assert.Equal("Open", fsm.ActiveStateName);
		Assert.Empty(ResMgr.jiaohu);
		Assert.False(Team.Get.player.OnJiaoHu());
	}

	[Theory]
	[InlineData(false, "T")]
	[InlineData(true, "F")]
	public void InteractCheckMatchesWithoutALimit(bool limited, string result) {
		// With no limit material the player matches and gives T; setting a material gives F.
		Assert.Equal(result, Run(new RPG_InteractCheck { gameObject = Team.Get.player.gameObject,
			limitMat = limited ? new Material() : null, equalEvent = E("T"), notEqualEvent = E("F") }));
	}
}
