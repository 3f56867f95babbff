/*
 * Checks the general FSM actions that show, bind, create and query scene objects and FSM
 * variables. Each test starts a new game at a given difficulty and gets the player object. Run
 * then adds an FSM to an owner, adds the named variables the actions write, and runs two frames.
 * Results are read back from the returned variables, the active state of the owner's FSM and the
 * scene objects, with Near allowing 1e-4 for positions. Static registries such as
 * ResMgr.triggerTransportObj and the global FSM variables are changed inside tests and read by the
 * actions.
 */
using System.IO;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

// The general GameObject and variable actions, run by FSMs on scene objects in the first game scene after the start.
public class GeneralActionsTests {
	static GameObject Start(string difficulty = "Normal") {
		Host.Boot(Path.Combine(Path.GetTempPath(), "mujian-test-general"));
		Host.NewGame(difficulty);
		return Team.Get.player.gameObject;
	}

	// State S runs the actions; FINISHED goes to Done, the events T, F and L to the states of those names.
	static FsmVariables Run(GameObject owner, NamedVariable[] vars, params FsmStateAction[] actions) {
		// The actions are given new variables of the same names, and the results are read from the
		// variables added here, so the name is what links them.
		var fsm = owner.AddComponent<PlayMakerFSM>();
		foreach(var v in vars) fsm.Fsm.Variables.Add(v);
		fsm.Fsm.AddState("S", actions).AddTransition("FINISHED", "Done");
		// Global transitions let an action's T, F or L event reach its state from anywhere. An S
		// with no actions finishes straight to Done.
		foreach(var s in new[] { "Done", "T", "F", "L" }) { fsm.Fsm.AddState(s); fsm.Fsm.AddGlobalTransition(s, s); }
		Engine.Run(2);
		return fsm.FsmVariables;
	}
	static readonly NamedVariable[] No = new NamedVariable[0];
	static FsmEvent Ev(string name) { return FsmEvent.GetFsmEvent(name); }
	static FsmOwnerDefault Of(GameObject go) { return new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = go }; }
	/// <summary>
	/// SetParent with false keeps the object's local position, rotation and scale; a null parent
	/// leaves the object at the scene root.
	/// </summary>
	static GameObject Go(string name, Transform parent = null) { var go = new GameObject(name); go.transform.SetParent(parent, false); return go; }
	static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 1e-4f, expected + " != " + actual); }
	static string State(GameObject owner) { return owner.GetComponent<PlayMakerFSM>().ActiveStateName; }

	[Fact]
	public void CutsceneShowsItsActorAndTheSkipButtonHidesIt() {
		Start();
		var npc = Go("StoryNpc"); npc.SetActive(false);
		var fsm = new GameObject("Cutscene").AddComponent<PlayMakerFSM>();
		// Play shows the actor and puts the skip panel under the UI root fetched by RPG_GetUIRoot.
		// Clicking its SkipBtn sends the skip event, whose global transition runs Skip and hides
		// the actor again.
		fsm.Fsm.AddState("Play", new RPG_GetUIRoot { uiroot = new FsmGameObject("ui") }, new RPG_ActiveObject { gameObject = npc, active = true },
			new RPG_CreatePanel { linkObject = new FsmOwnerDefault(), prefab = Resources.Load<GameObject>("Panels/SkipPanel"), storeObject = new FsmGameObject("panel") });
		fsm.Fsm.AddState("Skip", new RPG_ActiveObject { gameObject = npc, active = false });
		fsm.Fsm.AddGlobalTransition(PlayerEvent.SkipStory, "Skip");
		fsm.Fsm.Variables.Add(new FsmGameObject("panel"));
		fsm.Fsm.Variables.Add(new FsmGameObject("ui"));
		Engine.Run(2);
		var panel = fsm.FsmVariables.GetFsmGameObject("panel").Value.transform;
		Assert.True(npc.activeSelf);
		Assert.Equal(fsm.FsmVariables.GetFsmGameObject("ui").Value.transform, panel.parent);
		Host.Click(panel.Find("SkipBtn").gameObject);
		Engine.Run(1);
		Assert.Equal("Skip", fsm.ActiveStateName);
		Assert.False(npc.activeSelf);
	}

	/// <summary>
	/// DCValue stores 1, 2 or 4 for Easy, Normal or Inferno. DCLevel compares the difficulty with
	/// Normal and sends L, T or F for less, equal or greater.
	/// </summary>
	[Theory]
	[InlineData("Easy", "L", 1f)]
	[InlineData("Normal", "T", 2f)]
	[InlineData("Inferno", "F", 4f)]
	public void DifficultyActionsFollowTheChosenDifficulty(string difficulty, string state, float value) {
		Start(difficulty);
		var go = Go("Dc");
		var v = Run(go, new[] { new FsmFloat("v") }, new RPG_DCValue { restore = new FsmFloat("v") },
			new RPG_DCLevel { checkValue = DC.Normal, equal = Ev("T"), greaterThan = Ev("F"), lessThan = Ev("L") });
		Assert.Equal(state, State(go));
		Assert.Equal(value, v.GetFsmFloat("v").Value);
	}

	[Fact]
	public void ActiveObjectSwitchesChildrenAndAI() {
		var player = Start();
		var guard = Go("Guard"); var lamp = Go("Lamp", guard.transform);
		// This gives the guard an FSM of its own, which the next action can switch off.
		Run(guard, No);
		// aiActive false disables the guard's FSM at once, and the player's controller two frames
		// later.
		Run(Go("F"), No, new RPG_ActiveObject { gameObject = guard, gameObjects = new[] { player, new FsmGameObject() }, aiActive = false });
		Assert.False(guard.GetComponent<PlayMakerFSM>().enabled);
		Engine.Run(2);
		Assert.False(Team.Get.player.cc.enabled);
		// includeChild with active false deactivates the child Lamp as well as the guard.
		Run(Go("F"), No, new RPG_ActiveObject { gameObject = guard, active = false, includeChild = true });
		Assert.False(guard.activeSelf || lamp.activeSelf);
	}

	[Fact]
	public void HierarchyActionsReadAndChangeChildren() {
		Start();
		var root = Go("Props"); var a = Go("A", root.transform); var b = Go("B", root.transform); Go("Leaf", Go("Bag", b.transform).transform);
		var go = Go("F");
		// GetChild with index 1 gives B, and -1 gives the root itself. ClearChild empties Bag even
		// though Bag lies under B and not directly under the root. ActiveOneChild keeps exactly
		// one child active, and GOIsVisable stores whether B is active and sends T or F to match.
		var v = Run(go, new NamedVariable[] { new FsmGameObject("c"), new FsmGameObject("me"), new FsmBool("vis") { Value = true } },
			new RPG_GetChild { gameObject = Of(root), index = 1, child = new FsmGameObject("c") },
			new RPG_GetChild { gameObject = Of(root), index = -1, child = new FsmGameObject("me") },
			new RPG_ClearChild { gameObject = Of(root), childPath = "Bag" }, new RPG_ClearChild { gameObject = Of(root), childPath = "None" },
			new RPG_ActiveOneChild { parent = Of(root) },
			new RPG_GOIsVisable { gameObject = Of(b), storeResult = new FsmBool("vis"), trueEvent = Ev("T"), falseEvent = Ev("F") });
		Assert.Equal(b, v.GetFsmGameObject("c").Value);
		Assert.Equal(root, v.GetFsmGameObject("me").Value);
		Assert.Equal(0, b.transform.Find("Bag").childCount);
		Assert.True(a.activeSelf != b.activeSelf);
		Assert.Equal(b.activeSelf ? "T" : "F", State(go));
		Assert.Equal(b.activeSelf, v.GetFsmBool("vis").Value);
		// The pick is random, so up to 20 fresh runs are made until B is the active child.
		for(int i = 0; i < 20 && !b.activeSelf; i++) Run(Go("F"), No, new RPG_ActiveOneChild { parent = Of(root) });
		Assert.True(b.activeSelf); // the last child is picked too
	}

	// a crowd bows together: each child plays the action and goes back to idle, and the finish event comes once
	[Fact]
	public void AGroupActionPlaysOnEachChildAndFinishesOnce() {
		Start();
		var crowd = Go("Crowd"); var a = Go("A", crowd.transform).AddComponent<Animator>(); var b = Go("B", crowd.transform).AddComponent<Animator>();
		var fsm = Go("F").AddComponent<PlayMakerFSM>();
		fsm.Fsm.Variables.Add(new FsmInt("n") { Value = 1 });
		// n starts at 1 and state T doubles it on entry. A second finish event would re-enter T
		// and give 4, so 2 proves the event came once.
		fsm.Fsm.AddState("S", new RPG_DoAction { gameObject = Of(crowd), action = "bow", isGroup = true, finishEvent = Ev("T") });
		fsm.Fsm.AddState("T", new RPG_IntMultiply { intVariable = new FsmInt("n"), multiplyBy = 2f });
		fsm.Fsm.AddGlobalTransition("T", "T");
		Engine.Run(2);
		Assert.True(a.GetCurrentAnimatorStateInfo(0).IsName("bow") && b.GetCurrentAnimatorStateInfo(0).IsName("bow"));
		Engine.Run(120);
		Assert.True(a.GetCurrentAnimatorStateInfo(0).IsName("idle") && b.GetCurrentAnimatorStateInfo(0).IsName("idle"));
		Assert.Equal(2, fsm.FsmVariables.GetFsmInt("n").Value);
	}

	/// <summary>
	/// With BP_Buff, the effect sits under that bind point, 1 unit above the player. The BP_Head
	/// row expects the player itself as the parent, at offset 0. delayDestroy 1 removes the effect
	/// within 61 frames.
	/// </summary>
	[Theory]
	[InlineData(BindPoint.BP_Buff, "BP_Buff", 1f)]
	[InlineData(BindPoint.BP_Head, "Player", 0f)]
	public void CreateObjPutsTheEffectAtTheBindPointOrTheParent(BindPoint bp, string parent, float y) {
		var player = Start();
		var v = Run(Go("F"), new[] { new FsmGameObject("fx") }, new RPG_CreateObj { gameObject = Resources.Load<GameObject>("Fx/GeneralActionsFx"),
			parent = player, bindPoint = bp, resetLocalScale = true, delayDestroy = 1f, storeObject = new FsmGameObject("fx") });
		var fx = v.GetFsmGameObject("fx").Value.transform;
		Assert.Equal(parent, fx.parent.name);
		Near(player.transform.position + Vector3.up * y, fx.position);
		Assert.Equal(Vector3.one, fx.localScale);
		Engine.Run(61);
		Assert.False(fx);
	}

	[Fact]
	public void DetachedAndScreenEffectsGoToTheirRoots() {
		var player = Start();
		// detachAtEnd with bpEx BP_Pos parents the effect under DbgRoot.myTr, yet the effect still
		// follows the player's move on the next frame. The UI effect goes under FullScrEffectBP.
		var v = Run(Go("F"), new[] { new FsmGameObject("fx"), new FsmGameObject("ui") },
			new RPG_CreateObj { gameObject = Resources.Load<GameObject>("Fx/GeneralActionsFx"), parent = player,
				bpEx = new FsmEnum { Value = BindPoint.BP_Pos }, detachAtEnd = true, storeObject = new FsmGameObject("fx") },
			new RPG_CreateUIEffect { gameObject = Resources.Load<GameObject>("Fx/GeneralActionsUIFx"), storeObject = new FsmGameObject("ui") });
		var fx = v.GetFsmGameObject("fx").Value.transform;
		Assert.Equal(DbgRoot.myTr, fx.parent);
		Assert.Equal(ResMgr.UIRoot.Find("FullScrEffectBP"), v.GetFsmGameObject("ui").Value.transform.parent);
		player.transform.position = new Vector3(3, 0, 4);
		Engine.Run(1);
		Near(player.transform.position, fx.position);
	}

	[Fact]
	public void BindActionsAttachToBindPointsAndHideWithTheActor() {
		var player = Start();
		var follower = Go("Follower"); var lantern = Go("Lantern"); var mark = Go("Mark"); var lost = Go("Lost");
		var mesh = lantern.AddComponent<MeshRenderer>();
		lantern.transform.localScale = Vector3.one * 3;
		// BindPos keeps the follower at the player's position plus forward. BindToBP puts the
		// lantern 2.1 up at BP_Top and resets its scale from 3 to 1. BindPosToBP keeps the mark 1
		// up at BP_Buff, while BP_AITarget adds no SP_BindPos. Hiding the player disables the
		// lantern's renderer, and the RPG_Hide with no target leaves it disabled.
		Run(Go("F"), No, new RPG_BindPos { gameObject = Of(follower), targetObject = player, offset = Vector3.forward },
			new RPG_BindToBP { gameObject = Of(lantern), targetObject = player, bp = BindPoint.BP_Top },
			new RPG_BindPosToBP { gameObject = Of(mark), targetObject = player, bp = BindPoint.BP_Buff },
			new RPG_BindPosToBP { gameObject = Of(lost), targetObject = player, bp = BindPoint.BP_AITarget },
			new RPG_Hide { targetObject = player, isHide = true }, new RPG_Hide { isHide = false });
		player.transform.position = new Vector3(1, 0, 2);
		Engine.Run(1);
		Near(player.transform.position + Vector3.forward, follower.transform.position);
		Near(player.transform.position + Vector3.up * 2.1f, lantern.transform.position);
		Near(player.transform.position + Vector3.up, mark.transform.position);
		Assert.Equal(Vector3.one, lantern.transform.localScale);
		Assert.Null(lost.GetComponent<ActionSP.SP_BindPos>());
		Assert.False(mesh.enabled);
		// ResetLocal with bSetPosition zeroes the local position but keeps the scale of 2; showing
		// the player enables the renderer again.
		lantern.transform.localPosition = lantern.transform.localScale = Vector3.one * 2;
		Run(Go("F"), No, new RPG_ResetLocal { gameObject = Of(lantern), bSetPosition = true }, new RPG_Hide { targetObject = player, isHide = false });
		Assert.Equal(Vector3.zero, lantern.transform.localPosition);
		Assert.Equal(Vector3.one * 2, lantern.transform.localScale);
		Assert.True(mesh.enabled);
	}

	[Fact]
	public void NumberActionsCompareScaleAndRotate() {
		Start();
		// 3 < 5 sets lt and clears eq. 5 × 1.5 is 7.5 and ends as 7, so the fraction is dropped.
		// randSign gives a value from 2 to 3 with either sign. Turning forward by 90 degrees about
		// y gives right.
		var v = Run(Go("F"), new NamedVariable[] { new FsmBool("lt"), new FsmBool("eq"), new FsmInt("n") { Value = 5 }, new FsmFloat("r"), new FsmVector3("v") { Value = Vector3.forward } },
			new RPG_IntCompare { integer1 = 3, integer2 = 5, lessThan = new FsmBool("lt"), equal = new FsmBool("eq") },
			new RPG_IntMultiply { intVariable = new FsmInt("n"), multiplyBy = 1.5f },
			new RPG_RandFloat { min = 2, max = 3, storeResult = new FsmFloat("r"), randSign = true },
			new RPG_V3Rotate { vector3Variable = new FsmVector3("v"), quat = Quaternion.Euler(0, 90, 0) });
		Assert.True(v.GetFsmBool("lt").Value && !v.GetFsmBool("eq").Value);
		Assert.Equal(7, v.GetFsmInt("n").Value);
		Assert.InRange(Mathf.Abs(v.GetFsmFloat("r").Value), 2f, 3f);
		Near(Vector3.right, ((FsmVector3)v.GetVariable("v")).Value);
	}

	/// <summary>
	/// RollOver copies the variable given as oldVar (from, which holds New) into the one given as
	/// newVar (to, which holds Old). Without forceCover, a live target keeps Old, while a destroyed
	/// one counts as empty and is filled. forceCover overwrites a live target.
	/// </summary>
	[Theory]
	[InlineData(false, false, "Old")]
	[InlineData(false, true, "New")]
	[InlineData(true, false, "New")]
	public void RollOverFillsOnlyAnEmptyTargetUnlessForced(bool force, bool destroyOld, string expected) {
		Start();
		var old = Go("Old");
		if(destroyOld) Object.DestroyImmediate(old);
		var v = Run(Go("F"), new[] { new FsmGameObject("from") { Value = Go("New") }, new FsmGameObject("to") { Value = old } },
			new RPG_RollOver { oldVar = new FsmVar(new FsmGameObject("from")), newVar = new FsmVar(new FsmGameObject("to")), forceCover = force });
		Assert.Equal(expected, v.GetFsmGameObject("to").Value.name);
	}

	/// <summary>
	/// collideTag must match, and isMustCurPlayer accepts the current player or an object listed in
	/// ResMgr.triggerTransportObj. An unregistered object tagged Player leaves the FSM in S, and so
	/// does a registered Monster.
	/// </summary>
	[Theory]
	[InlineData("Player", true, false, "T")]
	[InlineData("Player", false, false, "S")]
	[InlineData("Player", false, true, "T")]
	[InlineData("Monster", false, true, "S")]
	public void TriggerEventFiresForTheCurrentPlayerOrARegisteredObject(string tag, bool isPlayer, bool registered, string state) {
		Start();
		var other = Go("Other"); other.tag = tag;
		if(registered) ResMgr.triggerTransportObj.Add(other);
		var area = Go("Area"); area.AddComponent<BoxCollider>().isTrigger = true;
		// the player stands in the area; else a body lies in it, far from him
		Collider who = isPlayer ? Team.Get.player.cc : other.AddComponent<BoxCollider>();
		// The kinematic Rigidbody lets the box collider raise trigger events with the area, since
		// Unity only reports triggers where one side has a rigidbody or character controller.
		if(!isPlayer) other.AddComponent<Rigidbody>().isKinematic = true;
		area.transform.position = other.transform.position = isPlayer ? Team.Get.player.transform.position : new Vector3(50f, 0f, 50f);
		var v = Run(area, new[] { new FsmGameObject("who") }, new RPG_TriggerEvent { trigger = TriggerType.OnTriggerEnter, collideTag = "Player",
			isMustCurPlayer = true, sendEvent = Ev("T"), storeCollider = new FsmGameObject("who") });
		// The object is taken off the static list right after Run so that later tests do not find
		// it there.
		ResMgr.triggerTransportObj.Remove(other);
		Assert.Equal(state, State(area));
		// storeCollider holds the entering object only when the event fired; otherwise it stays
		// null.
		Assert.Equal(state == "T" ? who.gameObject : null, v.GetFsmGameObject("who").Value);
	}

	[Fact]
	public void StayUntilHideSendsItsEventWhenAllItsObjectsAreHidden() {
		Start();
		GameObject a = Go("A"), b = Go("B"), owner = Go("Waiter");
		// The event waits until every listed object is hidden: with one hidden the FSM stays in S,
		// and with both hidden it reaches T.
		Run(owner, No, new RPG_StayUntilHide { targetObject = new FsmGameObject[] { a, b }, finishEvent = Ev("T") });
		a.SetActive(false);
		Engine.Run(2);
		Assert.Equal("S", State(owner));
		b.SetActive(false);
		Engine.Run(2);
		Assert.Equal("T", State(owner));
	}

	[Fact]
	public void PlayerAndSceneQueriesComeFromTheGame() {
		var player = Start();
		// Layer 9 and the cleared globals are set first, so the asserts prove that RestoreLayer
		// set layer 0 and RefrashVar filled both globals with the player.
		player.layer = 9;
		foreach(var g in new[] { "g_CurPlayer", "g_LiShuo" }) FsmVariables.GlobalVariables.GetFsmGameObject(g).Value = null;
		var go = Go("F");
		var v = Run(go, new NamedVariable[] { new FsmGameObject("cam"), new FsmString("name"), new FsmInt("n") { Value = 4 } },
			new RPG_RestoreLayer { gameObject = Of(player) }, new RPG_RefrashVar(),
			new RPG_GetUICamera { storeGameObject = new FsmGameObject("cam") }, new RPG_GetFsmName { fsmName = new FsmString("name") },
			new RPG_DebugLog { outVar = new FsmVar(new FsmInt("n")) }, new RPG_DebugLog { outVar = new FsmVar() });
		Assert.Equal(0, player.layer);
		Assert.Equal(player, FsmVariables.GlobalVariables.GetFsmGameObject("g_CurPlayer").Value);
		Assert.Equal(player, FsmVariables.GlobalVariables.GetFsmGameObject("g_LiShuo").Value);
		Assert.Equal(ResMgr.UICam.gameObject, v.GetFsmGameObject("cam").Value);
		// The PlayMakerFSM component's FSM carries the name FSM, which also appears in the
		// Info-level log line. The DebugLog with an empty FsmVar adds no line.
		Assert.Equal("FSM", v.GetFsmString("name").Value);
		Assert.Equal(new[] { "Info: FSM : S : 4" }, go.GetComponent<PlayMakerFSM>().Fsm.MyLog);
	}
}
