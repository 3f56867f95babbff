/*
 * Drives the team through a booted game: each test wipes its save folder, boots, starts a Normal
 * game, then builds throwaway PlayMaker FSMs whose states run RPG actions in order and checks
 * Team.Get, role components, screen text and UI panels afterwards. Run and RunAt share one FSM
 * layout: states S0 onward, a final Done, global states T, F and DEAD, and the variables v, cur,
 * near and w that the actions store into. Member builds a role from its show prefab and Join wraps
 * it in an RPG_PlayerJoin, so most tests join members before acting on them. Input presses and
 * Engine.Run frame counts pace the UI steps.
 */
using System.Collections.Generic;
using System.IO;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The team and its members: scene FSMs bring roles in and out, change team attributes, kill and relive;
// the team page (menu key, then 队伍) shows the members and sends a friend to battle or to rest.
public class TeamTests {
	/// <summary>
	/// The folder is deleted before Host.Boot so each test starts with no record left by an earlier
	/// run; NewGame then needs the booted host.
	/// </summary>
	static void Start() {
		var save = Path.Combine(Path.GetTempPath(), "mujian-test-team");
		if(Directory.Exists(save)) Directory.Delete(save, true);
		Host.Boot(save);
		Host.NewGame("Normal");
	}

	// A role of the scene, made from its show prefab in PlayerMgr (2 小慧, 3 灵悟寺, 4 灵儿).
	static GameObject Member(int showId, string name) {
		var go = Object.Instantiate(ResMgr.QueryPlayerShow(showId));
		go.name = name;
		return go;
	}

	// An FSM whose states run the actions one after another; the events T, F and DEAD go to the states of those names.
	static PlayMakerFSM Run(params FsmStateAction[] actions) { return RunAt(Vector3.zero, actions); }
	/// <summary>
	/// The position lets actions that work at their owner use a chosen spot, as RPG_Relive does at
	/// (20, 0, 0) further down.
	/// </summary>
	static PlayMakerFSM RunAt(Vector3 pos, params FsmStateAction[] actions) {
		var fsm = new GameObject("SceneFsm").AddComponent<PlayMakerFSM>();
		fsm.transform.position = pos;
		// The names match the FsmInt and FsmGameObject names the tests pass to actions, and the
		// tests read the results back through FsmVariables by these names.
		foreach(var n in new[] { "v", "cur", "near", "w" }) fsm.Fsm.Variables.Add(n == "v" ? new FsmInt(n) : new FsmGameObject(n));
		// Each FINISHED leads to the next state and the last one to Done; with three actions the
		// path is S0, S1, S2, Done.
		for(int i = 0; i < actions.Length; i++) fsm.Fsm.AddState("S" + i, actions[i]).AddTransition("FINISHED", i + 1 < actions.Length ? "S" + (i + 1) : "Done");
		// Global transitions let a T, F or DEAD event sent from any state jump to the state of
		// that name, so ActiveStateName shows which event was sent.
		foreach(var s in new[] { "Done", "T", "F", "DEAD" }) { fsm.Fsm.AddState(s); fsm.Fsm.AddGlobalTransition(s, s); }
		// Three frames let the chain run; tests needing longer waits call Engine.Run themselves.
		Engine.Run(3);
		return fsm;
	}
	/// <summary>
	/// A null attr becomes a fresh CurAttr; the store name is the global variable the joined object
	/// is later found under, as GetGlobalGameObject("g_XiaoHui") checks.
	/// </summary>
	static RPG_PlayerJoin Join(GameObject go, string store, Role.CurAttr attr = null) {
		return new RPG_PlayerJoin { gameObject = new FsmGameObject { Value = go }, m_Attr = attr ?? new Role.CurAttr(), storeObject = new FsmGameObject(store) };
	}
	static FsmEvent Ev(string name) { return FsmEvent.GetFsmEvent(name); }
	static string Text(Transform tr, string path) { return tr.Find(path).GetComponent<Text>().text; }

	[Fact]
	public void JoinedFriendsShowOnTheTeamPageThatSendsThemToBattleOrRest() {
		Start();
		var xh = Member(2, "XiaoHui"); var lws = Member(3, "LingWuSi");
		Run(Join(xh, "g_XiaoHui"), Join(lws, "g_LingWuSi"), new RPG_GetControl());
		Assert.Contains("<color=red>小慧</color>　加入队伍", Host.Screen());
		Assert.Equal(xh, BaseFun.GetGlobalGameObject("g_XiaoHui"));
		Input.Press("UI菜单"); Engine.Run(2);
		// Submit right after the menu opens brings up the team page, as the UIF_MainTeamPanel
		// lookup shows.
		Input.Press("Submit"); Engine.Run(2);
		var page = Host.Panel<UIF_MainTeamPanel>().transform;
		Assert.StartsWith("等级：1\n生命：<color=white>100</color>/100\n武术：20", Text(page, "RoleView/Role1/Attr"));
		Assert.Equal("金丹门弟子，奉师命下山历练。", Text(page, "BiographyView/Biography"));
		Input.Press("UI切换角色"); Engine.Run(2);
		Assert.Equal("青隐镇的姑娘，李朔的青梅竹马。", Text(page, "BiographyView/Biography"));
		Assert.Equal("休息", Text(page, "FriendTip/KeyTip/Tip3/Text"));
		// Submit on the battle friend sends her to rest: the team has no friend, her object is
		// inactive and her portrait plays Bench.
		Input.Press("Submit"); Engine.Run(2);
		Assert.Null(Team.Get.friend);
		Assert.False(xh.activeSelf);
		Assert.True(page.Find("RoleView/Role2").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Bench"));
		Input.Press("UI切换角色"); Engine.Run(2);
		Assert.Equal("出战", Text(page, "FriendTip/KeyTip/Tip3/Text"));
		// The second switch selects 灵悟寺 on the bench, so the key tip reads 出战 and Submit makes her
		// the battle friend.
		Input.Press("Submit"); Engine.Run(2);
		Assert.Equal(lws.GetComponent<Friend>(), Team.Get.friend);
	}

	// 小慧 sent to rest and back to battle on the team page: a trap's hit puts her in the fight, which she leaves 8 s later.
	[Fact]
	public void AFriendBackFromRestLeavesTheFightAfterAWhile() {
		Start();
		var xh = Member(2, "XiaoHui");
		Run(Join(xh, "g_XiaoHui"), new RPG_GetControl());
		Input.Press("UI菜单"); Engine.Run(2);
		// Submit opens the team page, the switch selects 小慧, two Submits send her to rest and
		// back, then UI返回 and Cancel close the menu; 30 frames per key.
		foreach(var b in new[] { "Submit", "UI切换角色", "Submit", "Submit", "UI返回", "Cancel" }) { Input.Press(b); Engine.Run(30); }
		var f = xh.GetComponent<Friend>();
		Assert.Equal(f, Team.Get.friend);
		Run(new RPG_ApplyTrapDamage { gameObject = new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = xh }, damageHp = 1 });
		Assert.True(f.IsFighting);
		// 8 * 60 + 10 frames is 8 s at 60 frames a second plus a 10-frame margin.
		Engine.Run(8 * 60 + 10);
		Assert.False(f.IsFighting);
	}

	[Fact]
	public void JoiningAnObjectWithoutPlayerOrFriendLogsAndJoinsNothing() {
		Start();
		var errors = new List<string>();
		Debug.logMessageReceived = (t, s) => { if(t == LogType.Error) errors.Add(s); };
		// finally clears the handler even if Run throws, so later tests do not keep collecting
		// into this list.
		try {
			Run(Join(new GameObject("Stone"), "g_Stone"));
		} finally { Debug.logMessageReceived = null; }
		// Comparing the whole list requires exactly one error and no other.
		Assert.Equal(new[] { "不存在Player脚本" }, errors);
		// Only the player is left in the team.
		Assert.Single(Team.Get.QueryAllRoles());
		Assert.Null(Team.Get.friend);
	}

	[Theory]
	[InlineData(2, true)]   // the battle friend leaves, comes back to battle
	[InlineData(3, false)]  // a friend on the bench leaves, comes back to the bench
	public void AFriendWhoLeftIsResumedWhereSheWas(int leaver, bool battle) {
		Start();
		var xh = Member(2, "XiaoHui"); var lws = Member(3, "LingWuSi");
		var go = leaver == 2 ? xh : lws;
		var f = Run(Join(xh, "g_XiaoHui"), Join(lws, "g_LingWuSi"),
			new RPG_FriendLeave { gameObject = new FsmGameObject { Value = go }, bCenterTip = true },
			new RPG_GetCurFriend { storeObject = new FsmGameObject("cur") });
		Assert.Contains("<color=red>" + go.GetComponent<Friend>().data.Name + "</color>　离开队伍", Host.Screen());
		Assert.False(go.activeSelf);
		// After the battle friend leaves there is no current friend; after a bench friend leaves,
		// 小慧 is still the current one.
		Assert.Equal(battle ? null : xh, f.FsmVariables.GetFsmGameObject("cur").Value);
		Assert.DoesNotContain(go.GetComponent<Role>(), Team.Get.QueryAllActiveRoles());
		// QueryRole still finds her by id, which the rejoin below relies on to put her back where
		// she was.
		Assert.Equal(go.GetComponent<Role>(), Team.Get.QueryRole(leaver));
		f = Run(Join(go, "g_Back"), new RPG_IsActiveFriend { friend = (ItemData.iStatus)leaver, trueEvent = Ev("T"), falseEvent = Ev("F") });
		Assert.Equal(battle ? "T" : "F", f.ActiveStateName);
		Assert.Equal(battle, go.activeSelf);
		// Three counts the player and both friends again after the rejoin.
		Assert.Equal(3, Team.Get.QueryOrderedBattle().Count);
		Assert.Equal(xh.GetComponent<Friend>(), Team.Get.friend);
	}

	[Theory]
	[InlineData(Team.TeamAttrType.智慧, 3, "智慧<size=24>+3</size>", true)]
	[InlineData(Team.TeamAttrType.仁慈, 2, "善良<size=24>+2</size>", true)]
	[InlineData(Team.TeamAttrType.能工巧匠, -1, "能工巧匠<size=24>-1</size>", false)]
	public void TeamAttributesAddUpAndRollTheirChange(Team.TeamAttrType type, int value, string tip, bool increase) {
		Start();
		var f = Run(new RPG_ModifyTeamAttr { attrType = type, attrValue = value }, new RPG_ModifyTeamAttr { attrType = type, attrValue = value },
			new RPG_GetTeamAttr { attrType = type, intValue = new FsmInt("v") });
		// Two adds of the same value sum: 3 and 3 give 6, -1 and -1 give -2.
		Assert.Equal(2 * value, f.FsmVariables.GetFsmInt("v").Value);
		var roll = Host.Panel<UIF_AttrRollTip>().transform;
		// The Increase label carries the tip text in all three cases; only which of Increase and
		// Decrease is active changes with the sign.
		Assert.Equal(tip, Text(roll, "Increase"));
		Assert.Equal(increase, roll.Find("Increase").gameObject.activeSelf);
		Assert.Equal(!increase, roll.Find("Decrease").gameObject.activeSelf);
	}

	[Fact]
	public void TrueSightShowsTheSpiritLayerAndTheMonstersTrueBody() {
		Start();
		var mon = Object.Instantiate(Resources.Load<GameObject>("Team/ZhenShenMonster")).GetComponent<Monster>();
		Engine.Run(1);
		var f = Run(new RPG_ModifyTeamAttr { attrType = Team.TeamAttrType.真瞳, attrValue = 1 }, new RPG_GetTeamAttr { attrType = Team.TeamAttrType.真瞳, intValue = new FsmInt("v") });
		Assert.Equal(1, f.FsmVariables.GetFsmInt("v").Value);
		// A non-zero AND means the spirit layer's bit is set in the camera's culling mask.
		Assert.NotEqual(0, Camera.main.cullingMask & LayerDef.mSpirit);
		Assert.NotNull(mon.m_Buffer.BuffRunTimeData(ResMgr.solidData.zhenshen.ID));
		Run(new RPG_ModifyTeamAttr { attrType = Team.TeamAttrType.真瞳, attrValue = 0 });
		Assert.Equal(0, Camera.main.cullingMask & LayerDef.mSpirit);
		Assert.Null(mon.m_Buffer.BuffRunTimeData(ResMgr.solidData.zhenshen.ID));
	}

	[Theory]
	[InlineData(1, 250, 2, 150, 220)]  // one level up, the rest of the experience kept
	[InlineData(1, 0, 1, 1, 100)]      // at least one point
	[InlineData(5, 999, 5, 999, 700)]  // no row for level 6: no level up
	public void FightExperienceRaisesLevelsFromTheStatTable(int level, int exp, int newLevel, int newExp, int upgrade) {
		Start();
		var row = CsvMgr.QueryFtAttr(2, level);
		var xh = Member(2, "XiaoHui");
		// The attributes come from 小慧's stat table row at the given level.
		Run(Join(xh, "g_XiaoHui", new Role.CurAttr(ref row)));
		// For the first case: level 1 with 250 experience rises to level 2 and keeps 150, and that
		// level's row needs 220 for the next one.
		Team.Get.AddExp(exp, ExpType.战斗经验);
		var r = xh.GetComponent<Friend>();
		Assert.Equal(newLevel, r.level);
		Assert.Equal(newExp, r.m_CurAttr.fightExp);
		Assert.Equal(upgrade, r.m_CurAttr.upgradeExp);
		Assert.Equal(CsvMgr.QueryFtAttr(2, newLevel).m_HP, r.maxHP);
		// 炁 goes to every role: the player and the friend each get 7, and the roll panel shows it.
		Team.Get.AddExp(7, ExpType.炁);
		Assert.Equal(7, Team.Get.player.m_CurAttr.curQi);
		Assert.Equal(7, r.m_CurAttr.curQi);
		Assert.Equal("7", Text(Host.Panel<UIF_QiRoll>().transform, "Value"));
	}

	[Theory]
	[InlineData(true, "Dead")]   // the death is followed: the friend's AI hears PLAYER_ONDEAD
	[InlineData(false, "Attack")]  // the waiting FSM keeps the death to itself: her AI goes on striking the monster beside her
	public void AKilledFriendIsWaitedForAndRelivedAtTheSpot(bool followDeath, string aiState) {
		Start();
		var xh = Member(2, "XiaoHui");
		var mon = Object.Instantiate(Resources.Load<GameObject>("Team/ZhenShenMonster"));
		mon.transform.position = new Vector3(0f, 0f, 2f);
		xh.transform.position = new Vector3(0f, 0f, 1f);
		var one = new[] { new FsmGameObject { Value = xh } };
		// The waiting FSM watches a list holding 小慧 and stores the dead object in w when it sends
		// DEAD.
		var w = Run(Join(xh, "g_XiaoHui"), new RPG_WaitForDeath { targetObject = one, followDeath = followDeath, finishEvent = Ev("DEAD"), storeObject = new FsmGameObject("w") });
		// A second FSM kills her and then asks whether she is dead, sending T or F.
		var k = Run(new RPG_KillActor { targetObject = xh }, new RPG_IsDead { targetObject = one, trueEvent = Ev("T"), falseEvent = Ev("F") });
		var f = xh.GetComponent<Friend>();
		Assert.Equal("T", k.ActiveStateName);
		Assert.Equal("DEAD", w.ActiveStateName);
		Assert.Equal(xh, w.FsmVariables.GetFsmGameObject("w").Value);
		Assert.Equal(aiState, f.aiFsm.ActiveStateName);
		// With her dead, the nearest role the monster finds within 10 units is the player, though
		// she stood closer.
		var g = Run(new RPG_GetPlayer { gameObject = new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = mon }, detectDis = 10f, storeObject = new FsmGameObject("near") });
		Assert.Equal(Team.Get.player.gameObject, g.FsmVariables.GetFsmGameObject("near").Value);
		RunAt(new Vector3(20f, 0f, 0f), new RPG_Relive { showEffect = true });
		Assert.InRange(Vector3.Distance(new Vector3(20f, 0f, 0f), xh.transform.position), 0f, 0.5f); // at the spot (a living AI then steps after the player)
		// The state reaches Done only once she is alive again, at full health as checked below.
		var r = Run(new RPG_WaitRelive { gameObject = new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = xh } });
		Assert.Equal("Done", r.ActiveStateName);
		Assert.False(f.IsDead());
		Assert.Equal(f.maxHP, f.curHP);
	}
}
