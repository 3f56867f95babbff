/*
 * Every test calls Player() to boot a fresh game, spawns prefabs from Resources, then advances the
 * simulation with Engine.Run or Engine.RunUntil and checks AI FSM state names, positions, yaws and
 * hit points. Scene behaviour comes from Run, which wraps the given actions in a throwaway
 * PlayMakerFSM. An action that never finishes leaves that FSM in its S state, and one that sends T
 * or Done jumps straight there. Keys come from Input.SetKey, Input.Press and Hold. Log output is
 * caught by setting Debug.logMessageReceived inside try/finally, and the handler is cleared again
 * before the asserts.
 */
using System.Collections.Generic;
using System.IO;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

// Monsters, NPCs and friends live by their AI FSMs: the monster notices the player, pursues and arrives to attack;
// a boss tells its AI of a broken part; the villager gives way; the friend closes to the player; scene FSMs start and
// stop the AI, wake monsters at their spawn points and move, turn and back actors off.
public class AiTests {
	/// <summary>
	/// Boots the game with its data in a fixed temp folder and starts a new game named Normal. The
	/// hit-point and damage figures in the tests are worked out for that game. The player object is
	/// read from Team afterwards.
	/// </summary>
	static GameObject Player() {
		Host.Boot(Path.Combine(Path.GetTempPath(), "mujian-test-ai"));
		Host.NewGame("Normal");
		return Team.Get.player.gameObject;
	}

	/// <summary>
	/// Clones the prefab at the Resources path and moves it to pos; callers step frames afterwards
	/// before reading its AI.
	/// </summary>
	static GameObject Spawn(string path, Vector3 pos) {
		var go = Object.Instantiate(Resources.Load<GameObject>(path));
		go.transform.position = pos;
		return go;
	}

	// A scene FSM running the actions one after another; the event T goes to the state T.
	static PlayMakerFSM Run(GameObject owner, params FsmStateAction[] actions) {
		// With no owner the FSM goes on a new empty GameObject. With an owner, Self() in the
		// actions resolves to that owner.
		var fsm = (owner ?? new GameObject("SceneFsm")).AddComponent<PlayMakerFSM>();
		// Action i sits alone in state Si, and FINISHED leads from Si to Si+1, the last to Done;
		// three actions give S0 → S1 → S2 → Done.
		for(int i = 0; i < actions.Length; i++) fsm.Fsm.AddState("S" + i, actions[i]).AddTransition("FINISHED", i + 1 < actions.Length ? "S" + (i + 1) : "Done");
		// Done and T get global transitions named after themselves, so an action sending the event
		// Done or T jumps there from any state, as the skill node in the pursuit test does with
		// Done.
		foreach(var s in new[] { "Done", "T" }) { fsm.Fsm.AddState(s); fsm.Fsm.AddGlobalTransition(s, s); }
		// Two frames let the FSM start and pass through any actions that finish at once; callers
		// read ActiveStateName afterwards, where Sn means action n is still running.
		Engine.Run(2);
		return fsm;
	}
	/// <summary>
	/// Wraps a GameObject for an action's FsmGameObject field.
	/// </summary>
	static FsmGameObject Go(GameObject go) { return new FsmGameObject { Value = go }; }
	/// <summary>
	/// A default FsmOwnerDefault, which points the action at the FSM's own GameObject.
	/// </summary>
	static FsmOwnerDefault Self() { return new FsmOwnerDefault(); }
	/// <summary>
	/// Distance on the ground: both y are zeroed on the by-value copies, so (0,5,3) and (4,0,0)
	/// give 5.
	/// </summary>
	static float Flat(Vector3 a, Vector3 b) { a.y = b.y = 0; return Vector3.Distance(a, b); }

	// the way the camera looks, along the ground: the move key W runs the player this way
	static Vector3 Ahead() { return Vector3.Cross(Camera.main.transform.right, Vector3.up); }
	/// <summary>
	/// Presses the key for the given frames, then releases it and runs one more frame so the
	/// release is seen; Hold(KeyCode.S, 90) takes 91 frames in all.
	/// </summary>
	static void Hold(KeyCode key, int frames) { Input.SetKey(key, true); Engine.Run(frames); Input.SetKey(key, false); Engine.Run(1); }

	[Fact]
	public void AMonsterNoticesThePlayerPursuesBitesHimAndPursuesAgainWhenHeRunsAway() {
		var player = Player();
		var p = player.GetComponent<Player>();
		// The near dog at 5 m is inside the default alert radius of 6 read in the alert-radius
		// test; the far one at 30 m is not.
		var near = Spawn("AI/YeGou", player.transform.position + Ahead() * 5f).GetComponent<Monster>();
		var far = Spawn("AI/YeGou", player.transform.position + Ahead() * 30f).GetComponent<Monster>();
		var farAt = far.transform.position;
		Engine.Run(2);
		Assert.Equal("Pursue", near.aiFsm.ActiveStateName);
		Assert.Equal("Patrol", far.aiFsm.ActiveStateName);
		Assert.Equal(player, near.aiFsm.FsmVariables.GetFsmGameObject("v_target").Value);
		var d = Flat(near.transform.position, player.transform.position);
		Engine.Run(10);
		Assert.InRange(d - Flat(near.transform.position, player.transform.position), 0.6f, 0.7f); // 4 m/s for 10 frames
		Assert.True(Engine.RunUntil(() => p.curHP < 100, 60));
		Assert.Equal("Attack", near.aiFsm.ActiveStateName);
		// 2 × 0.707 ≈ 1.41 m is the attack distance, v_AttakDis, checked in the hit-point test.
		Assert.True(Flat(near.transform.position, player.transform.position) < 2f * 0.707f);
		Assert.Equal(100 - 2, p.curHP); // (12 + 1) strength - (10 + 1) defence, x1 on Normal
		Assert.True(Engine.RunUntil(() => p.curHP < 98, 90)); // the bite ends and the next follows
		// Still patrolling, the far dog has not moved from its spawn point.
		Assert.Equal(farAt, far.transform.position);
		// mid-bite, not reeling from it, he runs away, faster than the dog
		Assert.True(Engine.RunUntil(() => p.astate == AState.Idle && near.astate == AState.Cast && near.ani.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.1f, 600));
		// hp is taken while the bite is under way and the player stands idle, so the checks after
		// Hold show that backing off escaped this bite.
		int hp = p.curHP;
		Hold(KeyCode.S, 90);
		Assert.Equal("Pursue", near.aiFsm.ActiveStateName);
		Assert.True(Flat(near.transform.position, player.transform.position) > 3f);
		Assert.Equal(hp, p.curHP);
		// Within 150 more frames the dog has caught up and bitten again.
		Assert.True(Engine.RunUntil(() => p.curHP < hp, 150));
		// Kills the dog with its death played; after 30 frames its AI sits in Dead and it has not
		// moved.
		Run(null, new RPG_KillActor { targetObject = near.gameObject, playDeath = true });
		var at = near.transform.position;
		Engine.Run(30);
		Assert.Equal("Dead", near.aiFsm.ActiveStateName);
		Assert.Equal(at, near.transform.position);
	}

	// a 野狗 off the navmesh, its AI off, pursued by a scene FSM: in reach of its bite it arrives where it stands; a skill in reach goes first
	[Fact]
	public void APursuerOffTheNavMeshArrivesWhereItStandsAndASkillInReachGoesFirst() {
		var player = Player();
		var dog = Spawn("AI/YeGou", player.transform.position + Ahead() * 1f).GetComponent<Monster>();
		// The override keeps the dog's AI FSM off, so only the scene FSMs below move it.
		dog.m_OverData = new ActorData.OverData { m_OverAI = true, m_AIActive = false };
		dog.agent.m_Mode = Walker.Mode.美术跑场景;
		Engine.Run(2);
		var at = dog.transform.position;
		// The dog stands 1 m ahead, inside attackDis 2, so the pursuit sends T at once and the dog
		// is not moved.
		var f = Run(dog.gameObject, new RPG_Pursue { gameObject = Self(), targetObject = Go(player), pursueSpeed = 4f, attackDis = 2f, getEvent = FsmEvent.GetFsmEvent("T") });
		Assert.Equal("T", f.ActiveStateName);
		Assert.Equal(at, dog.transform.position);
		// The same pursuit with one skill node at rate 100 and reach 2 m: the skill's event Done
		// is taken instead of T.
		f = Run(dog.gameObject, new RPG_Pursue { gameObject = Self(), targetObject = Go(player), pursueSpeed = 4f, attackDis = 2f, getEvent = FsmEvent.GetFsmEvent("T"),
			skNodes = new[] { new RPG_Pursue.Node { skRate = 100f, skDis = 2f, skGetEvent = FsmEvent.GetFsmEvent("Done") } } });
		Assert.Equal("Done", f.ActiveStateName);
	}

	// 李朔 strikes the 山君 with J: its horn takes the first stroke, breaks and is hidden, and the next strokes meet its body
	[Fact]
	public void JStrokesBreakTheBosssHornWhichIsHiddenAndThenHurtItsBody() {
		var p = Player().GetComponent<Player>();
		// No critical hits, so each stroke does the plain damage the asserts expect.
		p.m_CurAttr.rateCritical = 0;
		var errors = new List<string>();
		// Errors logged while the boss spawns and sets up are collected; the finally clears the
		// handler even if spawning throws.
		Debug.logMessageReceived = (t, s) => { if(t == LogType.Error) errors.Add(s); };
		Boss boss;
		try {
			boss = Spawn("AI/ShanJun", p.transform.position + Ahead() * 1.92f).GetComponent<Boss>();
			Engine.Run(2);
		} finally { Debug.logMessageReceived = null; }
		Assert.Empty(errors); // its AI has every variable its data writes
		Assert.Equal(1440, boss.maxHP); // 1200 x 1.2 on Normal
		Run(null, new RPG_AIStart { targetObject = Go(boss.gameObject) }); // as a scene starts it: its walker is off the navmesh, its controller stays off
		var horn = boss.transform.Find("Horn").gameObject;
		// Presses J every 10 frames, up to 20 times, until the boss loses any HP.
		for(int i = 0; i < 20 && boss.curHP == 1440; i++) { Input.Press(KeyCode.J); Engine.Run(10); }
		Assert.Equal(1440 - 2, boss.curHP); // the pugong's 1 x5 on the horn, but no more than its 2 hp
		Assert.False(horn.activeSelf);
		Assert.False(horn.transform.Find("Mesh").gameObject.activeSelf);
		Assert.Contains(boss.aiFsm.ActiveStateName, new[] { "Pursue", "AttackL", "AttackR" }); // back to the fight
		// Strokes again until HP drops below 1438.
		for(int i = 0; i < 40 && boss.curHP == 1438; i++) { Input.Press(KeyCode.J); Engine.Run(10); }
		Assert.Equal(1438 - 3, boss.curHP); // x3 on the body
	}

	// the 山君 notices the player, comes to him and strikes with its left paw, then its right
	[Fact]
	public void TheBossComesToThePlayerAndStrikesHimWithItsLeftPawThenItsRight() {
		var p = Player().GetComponent<Player>();
		var boss = Spawn("AI/ShanJun", p.transform.position + Ahead() * 6f).GetComponent<Boss>();
		Engine.Run(2);
		// 6 m ahead is within its alert range: it pursues at once.
		Assert.Equal("Pursue", boss.aiFsm.ActiveStateName);
		// Within 120 frames the first paw lands.
		Assert.True(Engine.RunUntil(() => p.curHP < 100, 120));
		Assert.Equal("左爪", boss.curSkill.m_SkillName);
		Assert.Equal(100 - 20, p.curHP); // (30 + 1) strength - (10 + 1) defence
		Assert.True(Engine.RunUntil(() => p.curHP < 80, 120));
		Assert.Equal("右爪", boss.curSkill.m_SkillName);
	}

	// the 野狗 pursues the player, who runs away faster; beyond its lost distance it gives up and stands on patrol
	[Fact]
	public void AMonsterOutrunBeyondItsLostDistanceGoesBackToPatrol() {
		var player = Player();
		var dog = Spawn("AI/YeGou", player.transform.position + Ahead() * 5f).GetComponent<Monster>();
		Engine.Run(2);
		Assert.Equal("Pursue", dog.aiFsm.ActiveStateName);
		// S stays held while RunUntil runs and is released only once the dog is back on patrol.
		Input.SetKey(KeyCode.S, true);
		Assert.True(Engine.RunUntil(() => dog.aiFsm.ActiveStateName == "Patrol", 600));
		Input.SetKey(KeyCode.S, false);
		Assert.InRange(Flat(dog.transform.position, player.transform.position), 10f, 10.2f); // v_LostDis
		var at = dog.transform.position;
		Engine.Run(30);
		// On patrol it then stays put for 30 frames.
		Assert.Equal(at, dog.transform.position);
	}

	/// <summary>
	/// The player at the origin faces +z. The villager at (1,0,2), about 2.24 m away, gives way.
	/// The one at (-10,0,0) stays Idle and does not move.
	/// </summary>
	[Fact]
	public void AVillagerNearThePlayerGivesWayToHisSide() {
		var player = Player();
		player.transform.position = Vector3.zero;
		player.transform.rotation = Quaternion.identity;
		var npc = Spawn("AI/CunMin", new Vector3(1f, 0f, 2f)).GetComponent<Npc>();
		var far = Spawn("AI/CunMin", new Vector3(-10f, 0f, 0f)).GetComponent<Npc>();
		Engine.Run(3);
		Assert.Equal("GiveWay", npc.aiFsm.ActiveStateName);
		// After 180 frames the villager stands 3 m from the player.
		Engine.Run(180);
		Assert.Equal("Stand", npc.aiFsm.ActiveStateName);
		var p = npc.transform.position;
		Assert.InRange(Flat(p, Vector3.zero), 2.95f, 3.05f);
		// Atan2(x, z) is the bearing from +z toward +x; the start (1,0,2) lies at about 26.6°, so
		// 30°–60° shows it moved further to his right.
		Assert.InRange((float)System.Math.Atan2(p.x, p.z) * Mathf.Rad2Deg, 29.9f, 60.1f); // to his right
		Assert.Equal("Idle", far.aiFsm.ActiveStateName);
		Assert.Equal(new Vector3(-10f, 0f, 0f), far.transform.position);
	}

	/// <summary>
	/// A dog with its type, HP factor and AI overridden gets maxHP from the type and the
	/// difficulty; for example 精英 on Normal gives 240 × 1.5 = 360.
	/// </summary>
	[Theory]
	[InlineData(ActorData.MonType.普通, DC.Easy, 1f, 80)]        // 80 x1 on Easy
	[InlineData(ActorData.MonType.小怪, DC.Hard, 1f, 160)]       // the same type by its other name: 80 x2 on Hard
	[InlineData(ActorData.MonType.精英, DC.Normal, 1f, 360)]     // 240 x 1.5
	[InlineData(ActorData.MonType.Boss, DC.Normal, 2f, 2880)]    // 1200 x 1.2 x the scene's factor 2
	[InlineData(ActorData.MonType.精英, DC.Easy, 1f, 240)]
	public void AMonstersHpComesFromItsTypeTableAndTheDifficulty(ActorData.MonType type, DC dc, float factor, int hp) {
		Player();
		// The difficulty is set after Player() and before the frames in which the monster reads
		// its HP.
		ResMgr.difficulty = dc;
		var go = Object.Instantiate(Resources.Load<GameObject>("AI/YeGou"));
		var m = go.GetComponent<Monster>();
		// m_OverAI with m_AIActive false leaves the AI FSM disabled, as the assert below checks.
		m.m_OverData = new ActorData.OverData { m_OverMonType = true, m_MonType = type, m_HpFactor = factor, m_OverAI = true, m_AIActive = false };
		Engine.Run(2);
		Assert.Equal(hp, m.maxHP);
		Assert.False(m.aiFsm.enabled);
		// The attack distance is 2 × 0.707 ≈ 1.414 whatever the type, compared to 4 decimals.
		Assert.Equal(2f * 0.707f, m.aiFsm.FsmVariables.GetFsmFloat("v_AttakDis").Value, 4);
	}

	[Fact]
	public void TheScenesAiParamsWidenTheAlertRadiusAndAMisspeltOneIsReported() {
		var player = Player();
		player.transform.position = Vector3.zero;
		// Each dog gets an SP_SetAIParam writing 12 into the named AI variable. The dogs stand 10
		// m ahead of the player, beyond the default radius of 6 but within 12.
		GameObject Posted(float x, string varName) {
			var go = Object.Instantiate(Resources.Load<GameObject>("AI/YeGou"));
			go.transform.position = new Vector3(x, 0f, 10f);
			var sp = go.AddComponent<ActionSP.SP_SetAIParam>();
			sp.m_VarName = varName;
			sp.m_Value = 12f;
			return go;
		}
		var errors = new List<string>();
		Debug.logMessageReceived = (t, s) => { if(t == LogType.Error) errors.Add(s); };
		Monster wide, wrong;
		try {
			wide = Posted(0f, FsmLocVar.AI_AlertRadius).GetComponent<Monster>();
			// The misspelt name leaves this dog's radius at 6, so at about 10.05 m it keeps
			// patrolling.
			wrong = Posted(1f, "v_AlertRadiu").GetComponent<Monster>();
			Engine.Run(3);
		} finally { Debug.logMessageReceived = null; }
		// The bad name is reported exactly once, with this exact text.
		Assert.Equal(new[] { "MonsterAI 变量不存在:v_AlertRadiu" }, errors);
		Assert.Equal(12f, wide.aiFsm.FsmVariables.GetFsmFloat("v_AlertRadius").Value);
		Assert.Equal("Pursue", wide.aiFsm.ActiveStateName);
		Assert.Equal(6f, wrong.aiFsm.FsmVariables.GetFsmFloat("v_AlertRadius").Value);
		Assert.Equal("Patrol", wrong.aiFsm.ActiveStateName);
	}

	[Fact]
	public void SpawnPointsWakeTheirMonstersNearThePlayersCameraAndPutThemToSleepFarAway() {
		var player = Player();
		var holder = new GameObject("MonsterSpawnMgr");
		// The manager is added while its holder is inactive, so m_forwardRadius is 20 before the
		// component first wakes on SetActive(true).
		holder.SetActive(false);
		holder.AddComponent<MonsterSpawnMgr>().m_forwardRadius = 20f;
		holder.SetActive(true);
		// Each dog is a child of an empty spawn point at (0,0,z). After a frame, a scene FSM on
		// that point registers it with RegMonsterSpawn.
		Monster Point(float z) {
			var p = new GameObject("Spawn" + z);
			p.transform.position = new Vector3(0f, 0f, z);
			var m = Object.Instantiate(Resources.Load<GameObject>("AI/YeGou"), p.transform);
			Engine.Run(1);
			Run(p, new RegMonsterSpawn { gameObject = Self() });
			return m.GetComponent<Monster>();
		}
		// The near point at 5 m is inside the 20 m radius and the far one at 60 m is outside;
		// moving the player to z = 60 swaps them.
		var near = Point(5f); var far = Point(60f);
		player.transform.position = Vector3.zero;
		Engine.Run(2);
		Assert.True(near.gameObject.activeSelf);
		Assert.False(far.gameObject.activeSelf);
		player.transform.position = new Vector3(0f, 0f, 60f);
		Engine.Run(2);
		Assert.False(near.gameObject.activeSelf);
		Assert.True(far.gameObject.activeSelf);
		// The woken monster's AI runs again.
		Assert.True(far.aiFsm.enabled);
	}

	[Fact]
	public void StoppedMonsterAiStaysOffUntilStartedAndSetOnATarget() {
		var player = Player();
		var a = Spawn("AI/YeGou", new Vector3(0f, 0f, 4f)).GetComponent<Monster>();
		// Stops monster AI by tag once a exists; b and c, spawned afterwards, still come up with
		// their AI off, and ResMgr.monAI stays false.
		Run(null, new RPG_AIStop { tag = "Monster", charactorControllerSet = true });
		var b = Spawn("AI/YeGou", new Vector3(0f, 0f, -4f)).GetComponent<Monster>();
		var c = Spawn("AI/YeGou", new Vector3(8f, 0f, 0f)).GetComponent<Monster>(); // within its lost distance
		Engine.Run(30);
		Assert.False(ResMgr.monAI);
		Assert.False(a.aiFsm.enabled);
		Assert.False(b.aiFsm.enabled);
		Assert.Equal(new Vector3(0f, 0f, -4f), b.transform.position);
		// Starts c's AI alone and sets the player as its target: c pursues while the global flag
		// stays false.
		Run(null, new RPG_AIStart { targetObject = Go(c.gameObject) }, new RPG_AIAttack { gameObject = new[] { Go(c.gameObject) }, targetObject = Go(player) });
		Engine.Run(5);
		Assert.False(ResMgr.monAI);
		Assert.Equal("Pursue", c.aiFsm.ActiveStateName);
		Assert.Equal(player, c.aiFsm.FsmVariables.GetFsmGameObject("v_target").Value);
		// c has moved in from its spawn at x = 8.
		Assert.True(c.transform.position.x < 8f);
		// Starting by tag sets the flag and wakes b too.
		Run(null, new RPG_AIStart { tag = "Monster" });
		Engine.Run(2);
		Assert.True(ResMgr.monAI);
		Assert.Equal("Pursue", b.aiFsm.ActiveStateName);
	}

	[Fact]
	public void CloseToEndsAtOnceWhenTheWalkerIsOffAndWalksToTheTargetWhenOn() {
		var player = Player();
		var xh = Object.Instantiate(ResMgr.QueryPlayerShow(2));
		Run(null, new RPG_PlayerJoin { gameObject = Go(xh), m_Attr = new Role.CurAttr(), storeObject = new FsmGameObject("g_XiaoHui"), bShowTip = false }, new RPG_AIStop { targetObject = Go(xh) }); // her own AI off: only the FSM below moves her
		xh.transform.position = new Vector3(8f, 0f, 0f);
		// With the agent disabled, CloseTo finishes at once, so the FSM is in Done within Run's
		// two frames and she is still at (8,0,0).
		var f = Run(xh, new RPG_AgentDisable { gameObject = Go(xh) }, new RPG_CloseTo { gameObject = Self(), targetObject = Go(player), closeSpeed = 5f, everyFrame = false });
		Assert.Equal("Done", f.ActiveStateName);
		Assert.Equal(new Vector3(8f, 0f, 0f), xh.transform.position);
		f = Run(xh, new RPG_AgentEnable { gameObject = Go(xh) }, new RPG_CloseTo { gameObject = Self(), targetObject = Go(player), closeSpeed = 5f, everyFrame = false });
		// With the agent enabled, CloseTo is still running in S1 after the enable in S0 has
		// finished.
		Assert.Equal("S1", f.ActiveStateName);
		Engine.Run(120);
		Assert.Equal("Done", f.ActiveStateName);
		Assert.InRange(Flat(xh.transform.position, player.transform.position), 0f, 1f);
		var g = new GameObject("Walker"); // no actor: its transform walks
		g.transform.position = new Vector3(8f, 0f, 20f);
		var mark = new GameObject("Mark");
		mark.transform.position = new Vector3(0f, 0f, 20f);
		Run(g, new RPG_CloseTo { gameObject = Self(), targetObject = Go(mark), closeSpeed = 5f, everyFrame = false });
		Engine.Run(30);
		// At 60 frames a second, as the 4 m/s over 10 frames check implies, 30 frames at 5 m/s
		// cover 2.5 m, taking x from 8 to about 5.5.
		Assert.InRange(g.transform.position.x, 0f, 6f);
	}

	// 小慧 joins; the player goes 10 m off and she follows him, and a monster near him she pursues and strikes
	[Fact]
	public void AFriendFollowsThePlayerAndStrikesAMonsterNearHim() {
		var player = Player();
		var xh = Object.Instantiate(ResMgr.QueryPlayerShow(2));
		Run(null, new RPG_PlayerJoin { gameObject = Go(xh), m_Attr = new Role.CurAttr(), storeObject = new FsmGameObject("g_XiaoHui"), bShowTip = false });
		// No critical hits, so her stroke does the plain damage expected below.
		xh.GetComponent<Friend>().m_CurAttr.rateCritical = 0;
		Hold(KeyCode.W, 120); // 10 m at 5 m/s
		Assert.True(Flat(xh.transform.position, player.transform.position) > 4f);
		Assert.True(Engine.RunUntil(() => Flat(xh.transform.position, player.transform.position) < 1.5f, 120)); // she stops beside him
		// The ShanXiao stands about 2.83 m from the player, 2 m along x and 2 m along z.
		var m = Spawn("Monsters/ShanXiao", player.transform.position + new Vector3(2f, 0f, 2f)).GetComponent<Monster>();
		Assert.True(Engine.RunUntil(() => m.curHP < m.maxHP, 120));
		Assert.Equal(120 - 12, m.curHP); // (18 + 1) strength - (6 + 1) defence
	}

	/// <summary>
	/// A dog walking 10 m to a mark is stunned mid-walk for 30 frames. The break mode decides
	/// whether it finishes the walk or stops where the stun caught it.
	/// </summary>
	[Theory]
	[InlineData(Walker.BMode.重置路径, false)]  // the stun drops the path: the walk ends where it stopped
	[InlineData(Walker.BMode.暂停走路, true)]   // the walk waits for the stun to pass
	[InlineData(Walker.BMode.无视, true)]
	public void AStunStopsTheWalkerAndItsBreakModeSaysWhetherTheWalkGoesOn(Walker.BMode mode, bool arrives) {
		Player();
		var m = Spawn("AI/YeGou", new Vector3(20f, 0f, 0f)).GetComponent<Monster>();
		var mark = new GameObject("Mark");
		mark.transform.position = new Vector3(20f, 0f, 10f);
		m.agent.m_BreakMode = mode;
		var f = Run(m.gameObject, new RPG_CloseTo { gameObject = Self(), targetObject = Go(mark), closeSpeed = 5f, everyFrame = false });
		// After 30 frames, about 2.5 m at 5 m/s, the walk is under way.
		Engine.Run(30);
		m.astate = AState.Stun;
		var at = m.transform.position;
		Engine.Run(30);
		// Stunned, it does not move in any break mode.
		Assert.Equal(at, m.transform.position);
		m.astate = AState.Idle;
		// 150 frames is 2.5 s, more than the 1.5 s needed for the remaining 7.5 m; when it does
		// not arrive, the z range below collapses to the stop point.
		Engine.Run(150);
		Assert.Equal("Done", f.ActiveStateName);
		Assert.InRange(m.transform.position.z, arrives ? 9.4f : at.z, arrives ? 9.5f : at.z); // half a metre short of the mark
		var end = m.transform.position;   // a walker standing still, paused by a stun, stays where it stands
		m.agent.m_BreakMode = Walker.BMode.暂停走路;
		m.astate = AState.Stun; Engine.Run(2);
		m.astate = AState.Idle; Engine.Run(60);
		Assert.Equal(end, m.transform.position);
	}

	// a walker that turns before it steps turns round to a mark behind it, then walks there
	[Fact]
	public void AWalkerTurningBeforeItStepsTurnsThenWalks() {
		Player();
		var m = Spawn("AI/YeGou", new Vector3(20f, 0f, 0f)).GetComponent<Monster>();
		var mark = new GameObject("Mark");
		mark.transform.position = new Vector3(20f, 0f, -10f);
		// With rotateInStep false the walker turns to face the mark before it steps.
		m.agent.rotateInStep = false;
		Run(m.gameObject, new RPG_CloseTo { gameObject = Self(), targetObject = Go(mark), closeSpeed = 5f, everyFrame = true });
		Engine.Run(150);
		// Facing −z is a yaw of 180°, compared to 1 decimal.
		Assert.Equal(180f, m.transform.eulerAngles.y, 1);
		Assert.True(m.transform.position.z < -9f);
	}

	[Fact]
	public void ThePlayerFacingABoxCloseByPushesItOutOfReach() {
		var player = Player();
		player.transform.position = Vector3.zero;
		player.transform.rotation = Quaternion.identity;
		GameObject Box(float x, float z) {
			var b = new GameObject("Box");
			b.transform.position = new Vector3(x, 0f, z);
			b.AddComponent<BoxCollider>();
			b.AddComponent<PushBox>();
			return b;
		}
		// The player faces +z, so the box at z 1.2 is ahead and close. The box at x 1.2 is beside
		// him, and the one at z 5 is out of reach.
		var ahead = Box(0f, 1.2f); var beside = Box(1.2f, 0f); var far = Box(0f, 5f);
		Engine.Run(30);
		Assert.InRange(ahead.transform.position.z, 1.43f, 1.47f); // out of reach: half its diagonal 0.87 + the player's 0.3 + 0.3
		Assert.Equal(new Vector3(1.2f, 0f, 0f), beside.transform.position);
		Assert.Equal(new Vector3(0f, 0f, 5f), far.transform.position);
	}

	[Fact]
	public void AnActorMovedAlongAPathRunsItsCourseFacingAheadAndStandsAtItsEnd() {
		Player();
		var npc = Spawn("AI/CunMin", new Vector3(30f, 0f, 30f));
		// A CameraPathBezier with its animator, whose child transforms in order are the path's
		// points.
		var path = new GameObject("Path", typeof(CameraPathBezier), typeof(CameraPathBezierAnimator));
		foreach(var p in new[] { new Vector3(10f, 0f, 0f), new Vector3(10f, 0f, 10f), new Vector3(20f, 2f, 10f) }) {
			var point = new GameObject("P").transform;
			point.SetParent(path.transform);
			point.position = p;
		}
		var f = Run(npc, new RPG_MoveTo { gameObject = Self(), alongPathObject = Go(path), viewMode = CameraPathBezier.viewmodes.followpath, duration = 1f, isXZReset = true, finishEvent = FsmEvent.GetFsmEvent("T") });
		// 13 frames here plus Run's 2 make the 15 frames the z check counts.
		Engine.Run(13);
		Assert.Equal(10f, npc.transform.position.x, 3);
		Assert.InRange(npc.transform.position.z, 4.9f, 5.2f); // a quarter of the 20.2 m path after 15 frames
		// The first leg runs along +z, yaw 0.
		Assert.Equal(0f, npc.transform.eulerAngles.y, 2);
		Assert.True(npc.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("run"));
		Engine.Run(60);
		Assert.Equal("T", f.ActiveStateName);
		Assert.Equal(new Vector3(20f, 2f, 10f), npc.transform.position);
		// The last leg runs along +x, yaw 90°.
		Assert.Equal(90f, npc.transform.eulerAngles.y, 2);
		Assert.Equal(0f, npc.transform.eulerAngles.x, 2); // the climb's pitch reset
		Assert.True(npc.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("idle"));
	}

	[Fact]
	public void MonstersBackOffFromThePlayerByPathOrStraightBehindThem() {
		var player = Player();
		player.transform.position = Vector3.zero;
		var a = Spawn("AI/YeGou", new Vector3(2f, 0f, 0f)); var b = Spawn("AI/YeGou", new Vector3(0f, 0f, 2f));
		// Their AI is stopped, so only the scene FSMs below move them.
		Run(null, new RPG_AIStop { targetObject = Go(a) }, new RPG_AIStop { targetObject = Go(b) });
		// FarAway backs a off by path; FarAwayDirect backs b straight back along its facing.
		var fa = Run(a, new RPG_FarAway { gameObject = Self(), targetObject = Go(player), moveSpeed = 5f, finishEvent = FsmEvent.GetFsmEvent("T") });
		var fb = Run(b, new RPG_FarAwayDirect { gameObject = Self(), targetObject = Go(player), moveSpeed = 5f, finishEvent = FsmEvent.GetFsmEvent("T") });
		Engine.Run(90);
		Assert.Equal("T", fa.ActiveStateName);
		Assert.Equal("T", fb.ActiveStateName);
		Assert.InRange(Flat(a.transform.position, Vector3.zero), 3.9f, 6.1f);
		Assert.Equal(0f, b.transform.position.x, 3);
		Assert.InRange(b.transform.position.z, 5.9f, 8.1f); // 4 to 6 m on along its facing, away from the player
		var c = Spawn("AI/YeGou", new Vector3(2f, 0f, 0f)); // facing away, it turns to the player and backs off
		c.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
		Run(null, new RPG_AIStop { targetObject = Go(c) });
		var fc = Run(c, new RPG_FarAwayDirect { gameObject = Self(), targetObject = Go(player), moveSpeed = 5f, faceTargetObj = true, finishEvent = FsmEvent.GetFsmEvent("T") });
		Engine.Run(90);
		Assert.Equal("T", fc.ActiveStateName);
		// After turning to face the player, it backs off along +x to 6–8 m.
		Assert.InRange(c.transform.position.x, 5.9f, 8.1f);
	}

	[Fact]
	public void ActorsTurnToTheirTargetOverTheDurationAndAMissingTargetIsReported() {
		var player = Player();
		player.transform.position = new Vector3(8f, 3f, 0f); // beyond the alert radius: the AI keeps patrolling
		var m = Spawn("AI/YeGou", Vector3.zero);
		var lost = new GameObject("Lost");
		var errors = new List<string>();
		Debug.logMessageReceived = (t, s) => { if(t == LogType.Error) errors.Add(s); };
		PlayMakerFSM turn, none;
		try {
			turn = Run(m, new RPG_RotateTo { gameObject = Self(), targetObject = Go(player), duration = 0.5f });
			// With an empty target, the action logs the error checked below and stays in S0.
			none = Run(lost, new RPG_RotateTo { gameObject = Self(), targetObject = new FsmGameObject() });
		} finally { Debug.logMessageReceived = null; }
		Assert.Equal("S0", turn.ActiveStateName);
		// Two frames into the half-second turn the yaw lies between its start and 90°.
		Assert.InRange(m.transform.eulerAngles.y, 1f, 89f);
		Engine.Run(30);
		Assert.Equal("Done", turn.ActiveStateName);
		// The player is due +x of the dog, which is a yaw of 90°.
		Assert.Equal(90f, m.transform.eulerAngles.y, 2);
		// The error text is matched exactly.
		Assert.Equal(new[] { "err: look=Lost (UnityEngine.GameObject)target=" }, errors);
		Assert.Equal("S0", none.ActiveStateName);
	}

	/// <summary>
	/// The turner turns to face a mark 5 m out on the target yaw. Two cases are 90° turns and one
	/// is 20°, all done within 70 frames at 90°/s.
	/// </summary>
	[Theory]
	[InlineData(0f, 270f)]   // a left turn across north
	[InlineData(350f, 10f)]  // a right turn across north
	[InlineData(0f, 90f)]    // a right turn
	public void AnActorTurnsAtItsAngularSpeedTheShortWayAndStopsFacingItsTarget(float from, float to) {
		Player();
		var g = new GameObject("Turner");
		g.transform.rotation = Quaternion.Euler(0f, from, 0f);
		var mark = new GameObject("Mark");
		mark.transform.position = Quaternion.Euler(0f, to, 0f) * Vector3.forward * 5f;
		var f = Run(g, new RPG_RotateByAngularSpeed { gameObject = Self(), targetObject = Go(mark), eularYSpeed = 90f, finishImm = false });
		Engine.Run(70); // 90 degrees at 90/s
		Assert.Equal("Done", f.ActiveStateName);
		Assert.Equal(to, g.transform.eulerAngles.y, 1);
	}

	[Theory]
	[InlineData("Monster", "", false, 4f)]   // the dead one counts unless it must be alive
	[InlineData("Monster", "", true, 8f)]
	[InlineData("Untagged", "Mark", false, 3f)] // any active object by its name; the hidden nearer one is not seen
	[InlineData("Untagged", "", true, 8f)]      // any living actor
	public void TheClosestObjectOfATagOrNameIsFound(string tag, string name, bool alive, float dist) {
		// The player at z = 20 is farther than the dogs at 4 and 8 m and the visible Mark at 3 m.
		Player().transform.position = new Vector3(0f, 0f, 20f);
		Run(null, new RPG_AIStop { tag = "Monster" });
		var near = Spawn("AI/YeGou", new Vector3(0f, 0f, 4f)); Spawn("AI/YeGou", new Vector3(0f, 0f, 8f));
		new GameObject("Mark").transform.position = new Vector3(3f, 0f, 0f);
		var hidden = new GameObject("Mark"); hidden.SetActive(false);
		// The near dog is killed, so a search with mustAlive set skips it.
		Run(null, new RPG_KillActor { targetObject = near, playDeath = true });
		var found = new FsmGameObject("found"); var d = new FsmFloat("d");
		Run(new GameObject("Seeker"), new RPG_FindClosest { gameObject = Self(), withTag = tag, ignoreOwner = true, mustBeVisible = true, mustAlive = alive, targetName = name, storeObject = found, storeDistance = d });
		Assert.Equal(dist, d.Value, 3);
		// The seeker stands at the origin, so the found object's distance from the origin must
		// equal the stored distance.
		Assert.Equal(dist, found.Value.transform.position.magnitude, 3);
	}

	[Theory]
	[InlineData(180f, RPG_Detect.Type.Inner, 6f, 0, "T", "T")]
	[InlineData(0f, RPG_Detect.Type.Inner, 6f, 0, "S0", "S0")]   // its back is turned
	[InlineData(180f, RPG_Detect.Type.Inner, 4f, 0, "S0", "S0")] // out of range
	[InlineData(180f, RPG_Detect.Type.Outer, 3f, 5, "S0", "T")]  // beyond 3 m, looked for after 5 frames
	public void AWatcherSeesThePlayerInFrontWithinOrBeyondItsRange(float yaw, RPG_Detect.Type type, float dis, int delay, string first, string later) {
		var player = Player();
		player.transform.position = Vector3.zero;
		var g = new GameObject("Watcher");
		g.transform.position = new Vector3(0f, 0f, 5f);
		// The watcher is 5 m from the player. Yaw 180 faces −z, toward the player; yaw 0 turns its
		// back.
		g.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
		var seen = new FsmGameObject("seen");
		var f = Run(g, new RPG_Detect { gameObject = Self(), targetObject = Go(player), detectType = type, detectDis = dis, angle = 60f, getEvent = FsmEvent.GetFsmEvent("T"), storeObject = seen, delay = delay });
		Assert.Equal(first, f.ActiveStateName);
		Engine.Run(6);
		Assert.Equal(later, f.ActiveStateName);
		// seen holds the player only when the watcher detected him.
		Assert.Equal(later == "T" ? player : null, seen.Value);
	}

	[Fact]
	public void ADartFiresOnlyTheTrapsOfItsKindWithinItsReach() {
		var player = Player();
		// Each trap is built inactive with a Pull state and its type in place before it starts.
		// Trap then keeps the FSM disabled, as the first assert checks.
		GameObject Trap(float x, ActionSP.Trap.ActiveType type) {
			var t = new GameObject("Trap" + x) { tag = "Trap" };
			t.SetActive(false);
			t.transform.position = new Vector3(x, 0f, 10f);
			// Pull drags the player to within 1 m of the trap, checked at the end.
			t.AddComponent<PlayMakerFSM>().Fsm.AddState("Pull", new RPG_Drag { gameObject = new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = Go(player) }, targetObject = Go(t), dragDis = 1f });
			t.AddComponent<ActionSP.Trap>().m_ActiveType = type;
			t.SetActive(true);
			return t;
		}
		// The two near traps stand 0.5 m from the dart, inside its 1 m sphere, and differ in kind;
		// the third is 5 m off.
		var fire = Trap(0.5f, ActionSP.Trap.ActiveType.引火激活); var douse = Trap(-0.5f, ActionSP.Trap.ActiveType.灭火激活); var far = Trap(5f, ActionSP.Trap.ActiveType.引火激活);
		Engine.Run(2);
		Assert.False(fire.GetComponent<PlayMakerFSM>().enabled);
		var dart = new GameObject("Dart");
		dart.transform.position = new Vector3(0f, 0f, 10f);
		dart.AddComponent<SphereCollider>().radius = 1f;
		Run(dart, new RPG_DartActiveTrap { collideTag = "Trap", activeType = ActionSP.Trap.ActiveType.引火激活 });
		Assert.True(fire.GetComponent<PlayMakerFSM>().enabled);
		Assert.False(douse.GetComponent<PlayMakerFSM>().enabled);
		Assert.False(far.GetComponent<PlayMakerFSM>().enabled);
		Assert.InRange(Flat(player.transform.position, fire.transform.position), 0.9f, 1.1f); // pulled in
	}

	[Fact]
	public void ASmartTargetSeekerWithoutAnActorWaitsWithoutErrors() {
		Player();
		var errors = new List<string>();
		// Only exceptions are collected here.
		Debug.logMessageReceived = (t, s) => { if(t == LogType.Exception) errors.Add(s); };
		PlayMakerFSM f;
		try {
			f = Run(new GameObject("Seeker"), new RPG_GetSmartTarget { gameObject = Self(), storeObject = new FsmGameObject("t"), getEvent = FsmEvent.GetFsmEvent("T") });
		} finally { Debug.logMessageReceived = null; }
		Assert.Empty(errors);
		// Without an actor the seeker keeps waiting in S0.
		Assert.Equal("S0", f.ActiveStateName);
	}

	[Fact]
	public void AnApcTargetsTheWeakestMonsterWithinItsRadius() {
		Player();
		var hurt = new List<Monster>();
		// Dogs with 80 HP at x 3, 10 HP at x −3 and 1 HP at x −30; the last is outside the radius
		// 6.
		foreach(var (x, hp) in new[] { (3f, 80f), (-3f, 10f), (-30f, 1f) }) {
			var m = Spawn("AI/YeGou", new Vector3(x, 0f, 0f)).GetComponent<Monster>();
			Engine.Run(1);
			Run(null, new RPG_AIStop { targetObject = Go(m.gameObject) });
			// HP is set after the AI is stopped.
			m.m_curHp = hp;
			hurt.Add(m);
		}
		var g = new GameObject("Apc");
		// The Apc is put together inactive, so its MonsterAI FSM, data and walker are all in place
		// when SetActive(true) starts it.
		g.SetActive(false);
		var fsm = g.AddComponent<PlayMakerFSM>();
		fsm.FsmName = "MonsterAI";
		var target = new FsmGameObject("v_target");
		fsm.Fsm.AddState("Seek", new RPG_GetSmartTarget { gameObject = Self(), radius = 6f, targetType = TarType.smart, storeObject = target, getEvent = FsmEvent.GetFsmEvent("T"), everyFrame = true });
		fsm.Fsm.AddState("T"); fsm.Fsm.AddGlobalTransition("T", "T");
		var apc = g.AddComponent<Apc>();
		apc.m_Data = Resources.Load<MonsterData>("AI/YeGouData"); apc.m_Level = 1;
		g.AddComponent<CharacterController>(); g.AddComponent<Walker>();
		g.SetActive(true);
		Engine.Run(3);
		Assert.Equal("T", fsm.ActiveStateName);
		// The weakest dog within the radius is the one with 10 HP; the dog with 1 HP is 30 m away.
		Assert.Equal(hurt[1].gameObject, target.Value);
	}
}
