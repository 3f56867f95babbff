using System.Collections.Generic;
using System.IO;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The map, scene transport, bonfires, safe areas and scene names: scene FSMs run the actions after the start;
// the map panel shows the scene's map (MapCfg under DbgRoot).
public class MapTests {
	/// <summary>
	/// The scene the transport and load tests go to; its point "Points/FromQYZ" puts the player at
	/// (30, 0, 40).
	/// </summary>
	const string Target = "JinDanMen";

	// The start; the next game scene holds its map and the entry point "Points/FromQYZ".
	static void Start(string difficulty = "Normal") {
		// The save folder is deleted first, so every start boots without saves from an earlier
		// run.
		var save = Path.Combine(Path.GetTempPath(), "mujian-test-map");
		if(Directory.Exists(save)) Directory.Delete(save, true);
		Host.Boot(save);
		if(Directory.Exists(Record.RecordDir)) Directory.Delete(Record.RecordDir, true);   // the first test's folder holds them all
		Host.NewGame(difficulty);
	}

	// An FSM whose states run the actions one after another; the events T and F go to the states of those names.
	static PlayMakerFSM Run(GameObject go, params FsmStateAction[] actions) {
		// The FSM sits on the given object so that actions with a default owner read that object's
		// components, as RPG_TransPort reads the door's SP_TransPort; with null a bare object is
		// made.
		var fsm = (go ?? new GameObject("SceneFsm")).AddComponent<PlayMakerFSM>();
		// Each state passes to the next on FINISHED and the last one to "Done", so an FSM still in
		// "S0" means the first action never finished.
		for(int i = 0; i < actions.Length; i++) fsm.Fsm.AddState("S" + i, actions[i]).AddTransition("FINISHED", i + 1 < actions.Length ? "S" + (i + 1) : "Done");
		// Global transitions let a T or F event leave whichever state is active.
		foreach(var s in new[] { "Done", "T", "F" }) { fsm.Fsm.AddState(s); fsm.Fsm.AddGlobalTransition(s, s); }
		// Three frames let each one-frame action finish in turn; a scene load needs more frames
		// from the caller.
		Engine.Run(3);
		return fsm;
	}
	static FsmEvent Ev(string name) { return FsmEvent.GetFsmEvent(name); }
	static string Text(string path) { return ResMgr.UI_SceneName.transform.Find(path).GetComponent<Text>().text; }

	[Fact]
	public void ThePlayerIsTransportedToTheNextSceneWhereTheCameraFollowsHim() {
		Start();
		var fire = new GameObject("BonFire");
		Object.DontDestroyOnLoad(fire);  // kept, so only the transport's own reset can forget it
		// The same object stands for both the player's and the friend's point.
		var f = Run(null, new RPG_RegBonFire { plaPos = new FsmGameObject { Value = fire }, friPos = new FsmGameObject { Value = fire } },
			new RPG_CheckBonFire { succEvent = Ev("T"), failEvent = Ev("F") });
		Assert.Equal("T", f.ActiveStateName);
		var door = new GameObject("Door");
		var sp = door.AddComponent<ActionSP.SP_TransPort>();
		sp.scnName = Target; sp.roleObjPath = "Points/FromQYZ"; sp.xAxis = 45f; sp.yAxis = 0.3f;
		Run(door, new RPG_TransPort { spObject = new FsmOwnerDefault(), bSameScene = false });
		Assert.Equal(Target, SceneManager.GetActiveScene().name);
		var p = Team.Get.player;
		// The position of Points/FromQYZ in Target, the same as in ScenesAreLoadedByName.
		Assert.Equal(new Vector3(30f, 0f, 40f), p.transform.position);
		var vm = Singleton<CamBinder>.Get.vircam;
		Assert.Equal(p.transform, vm.Follow);
		Assert.Equal(45f, vm.m_XAxis.Value);
		Assert.Equal(135f, vm.transform.eulerAngles.y, 1f);   // 45 from the point's heading (90) as he was placed
		Assert.Equal("金丹门", Text("NameOnly"));
		RecordTests.RecordPage(1);   // a save here records this scene's name: 保存进度, slot 1
		RecordTests.Down(); RecordTests.Press("Submit");
		Assert.Contains("【金丹门】", RecordTests.Slot(1));
		RecordTests.Press("UI返回"); RecordTests.Press("UI返回");
		// The fire object still exists, yet the check fails, so the transport itself cleared the
		// registration.
		f = Run(null, new RPG_CheckBonFire { succEvent = Ev("T"), failEvent = Ev("F") });
		Assert.Equal("F", f.ActiveStateName);
	}

	[Theory]
	[InlineData(true)]   // the scene has a map: it is shown and the game waits until it is closed
	[InlineData(false)]  // no MapCfg under DbgRoot: nothing is shown, the game goes on
	public void TheMapShowsTheScenesMapAndTheCompassTurns(bool hasMap) {
		Start();
		// Removing MapCfg leaves a scene with no map to show.
		if(!hasMap) Object.DestroyImmediate(GameObject.Find("DbgRoot").GetComponentInChildren<MapCfg>().gameObject);
		Run(null, new RPG_LuoPanAngle { angle = 30f });
		var dir = ResMgr.UI_Role.transform.Find("SiXiangYi/Dir");
		// The dial turns to the camera's heading plus the angle, modulo 360: a heading of 350
		// gives (350 + 30) % 360 = 20.
		Assert.Equal((Camera.main.transform.eulerAngles.y + 30f) % 360f, dir.eulerAngles.z, 3);
		ResMgr.UI_Map.Show();
		Engine.Run(2);
		var map = ResMgr.UI_Map;
		// An open map pauses the game and sits on the escape stack; with no map neither happens.
		Assert.Equal(hasMap ? 0f : 1f, Time.timeScale);
		Assert.Equal(hasMap ? 1 : 0, ResMgr.escStack.Count);
		Assert.Equal(hasMap ? "QingYinZhen" : null, map.transform.Find("MapSprite").GetComponent<Image>().sprite?.name);
		// Thirty frames pass before the closed panel is checked.
		Input.Press("UI返回"); Engine.Run(30);
		Assert.False(map.gameObject.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		// Closing hands control back to the player.
		Assert.True(ResMgr.manulCtrl);
	}

	// the mark stands where the player does between the MapCfg's corners (-100..100), on the map image (100×100 at the centre)
	[Fact]
	public void TheMapMarksWhereThePlayerStands() {
		Start();
		// Each mark opens the map, reads MyPos and closes it again, so the next call can open it
		// afresh.
		Vector3 Mark() {
			Input.Press(KeyCode.M); Engine.Run(2);
			var at = Host.Panel<UIF_Map>().transform.Find("MyPos").localPosition;
			Input.Press("UI返回"); Engine.Run(30);
			return at;
		}
		var p = Team.Get.player.transform.position;
		// World x and z map to the image's x and y at half scale: a 200-wide area drawn 100 wide.
		Assert.Equal(new Vector3(p.x / 2f, p.z / 2f, 0f), Mark());
		var point = new GameObject("Here").transform;
		point.position = new Vector3(40f, 0f, -25f);
		Run(null, new RPG_TransPort { bSameScene = true, rolePoint = new FsmGameObject { Value = point.gameObject } });
		// (40, -25) in the world gives (40/2, -25/2) = (20, -12.5) on the map.
		Assert.Equal(new Vector3(20f, -12.5f, 0f), Mark());
	}

	[Theory]
	[InlineData(true, true, "T")]    // both points: the player and the battle friend go back to the fire
	[InlineData(true, false, "T")]   // no friend in battle: the player alone goes back
	[InlineData(false, true, "F")]   // no fire registered in this scene: nobody moves
	public void ReturnTripTakesTheTeamBackToTheBonfire(bool registered, bool friend, string state) {
		Start();
		var pla = new GameObject("PlaPos"); pla.transform.position = new Vector3(5f, 0f, 6f);
		var fri = new GameObject("FriPos"); fri.transform.position = new Vector3(7f, 0f, 6f);
		var xh = Object.Instantiate(ResMgr.QueryPlayerShow(2));
		xh.transform.position = new Vector3(-3f, 0f, 0f);
		var actions = new List<FsmStateAction>();
		if(friend) actions.Add(new RPG_PlayerJoin { gameObject = new FsmGameObject { Value = xh }, m_Attr = new Role.CurAttr(), storeObject = new FsmGameObject("g_XiaoHui") });
		if(registered) actions.Add(new RPG_RegBonFire { plaPos = new FsmGameObject { Value = pla }, friPos = new FsmGameObject { Value = fri } });
		actions.Add(new RPG_ReturnTrip { succEvent = Ev("T"), failEvent = Ev("F") });
		// Taken before the run, so the unregistered case can show the player did not move.
		var p = Team.Get.player.transform.position;
		Assert.Equal(state, Run(null, actions.ToArray()).ActiveStateName);
		Assert.Equal(registered ? pla.transform.position : p, Team.Get.player.transform.position);
		if(registered && friend) Assert.Equal(fri.transform.position, xh.transform.position);
		else Assert.InRange(Vector3.Distance(new Vector3(-3f, 0f, 0f), xh.transform.position), 0f, 0.5f); // left behind (her AI may step after the player)
	}

	[Theory]
	[InlineData(false)]  // in a safe area the roll key does nothing
	[InlineData(true)]   // out of it again, the player rolls
	public void NoMovesInASafeArea(bool leave) {
		Start();
		var actions = new List<FsmStateAction> { new RPG_EnterSafeArea() };
		if(leave) actions.Add(new RPG_LeaveSafeArea());
		Run(null, actions.ToArray());
		// The flag follows the last action: entering sets it and leaving clears it.
		Assert.Equal(!leave, Team.Get.insafearea);
		var p = Team.Get.player;
		Input.Press(KeyCode.K); Engine.Run(2);
		Assert.Equal(leave, p.curSkill == p.skill.roll);
	}

	[Theory]
	[InlineData("青隐镇", "江南", null, "江南·青隐镇", "Name")]  // name and place given to the action
	[InlineData("", "", "金丹门", "金丹门", "NameOnly")]           // both empty: read from the SP_SceneName on the object
	[InlineData("", "", null, null, null)]                         // both empty and no SP_SceneName: nothing shown
	public void TheSceneNameIsShownThenHidden(string name, string loc, string spName, string scnName, string shown) {
		Start();
		var go = new GameObject("SceneNameSP");
		if(spName != null) { var sp = go.AddComponent<ActionSP.SP_SceneName>(); sp.m_SceneName = spName; sp.m_Location = ""; }
		// Cleared so that any name found afterwards was set by this run.
		ResMgr.scnName = null;
		// The panel is hidden before the name action runs, so whatever shows afterwards comes from
		// that action.
		Run(go, new RPG_SceneNameHide(), new RPG_SceneName { gameObject = new FsmOwnerDefault(), name = name, location = loc, duration = 6f });
		Assert.Equal(scnName, ResMgr.scnName);
		var panel = ResMgr.UI_SceneName.transform;
		foreach(var t in new[] { "Name", "Local", "NameOnly" })
			Assert.Equal(t == shown || (shown == "Name" && t == "Local"), panel.Find(t).gameObject.activeInHierarchy && Text(t) != "");
		Run(null, new RPG_SceneNameHide());
		Assert.False(panel.gameObject.activeSelf);
	}

	[Theory]
	[InlineData(false, false, false)]  // only the controlled player triggers the zone
	[InlineData(true, false, true)]    // a registered object triggers it too
	[InlineData(true, true, false)]    // not after it is removed
	public void RegisteredObjectsTriggerTheTransportZone(bool reg, bool remove, bool fires) {
		Start();
		var cart = new GameObject("Cart");
		cart.transform.position = new Vector3(100f, 0f, 100f);
		cart.AddComponent<BoxCollider>();
		// Unity raises trigger events only when one of the two colliders has a Rigidbody; a
		// kinematic one stays where it is put.
		cart.AddComponent<Rigidbody>().isKinematic = true;
		// The actions must act on the cart, not on the object that holds the FSM.
		var own = new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = new FsmGameObject { Value = cart } };
		var actions = new List<FsmStateAction>();
		if(reg) actions.Add(new RPG_RegTriggerTransportObject { gameObject = own });
		if(remove) actions.Add(new RPG_RemoveTriggerTransportObject { gameObject = own });
		Run(null, actions.ToArray());
		var zone = new GameObject("Zone");
		zone.transform.position = new Vector3(100f, 0f, 100f);
		zone.AddComponent<BoxCollider>().isTrigger = true;
		// autoFinished false keeps the FSM in "S0" until something enters; the cart carries the
		// default tag.
		var f = Run(zone, new RPG_TriggerEvent { trigger = TriggerType.OnTriggerEnter, collideTag = "Untagged", isMustCurPlayer = true,
			autoFinished = false, sendEvent = Ev("T"), storeCollider = new FsmGameObject("c") });
		Assert.Equal(fires ? "T" : "S0", f.ActiveStateName);
	}

	[Theory]
	[InlineData("same")]  // RPG_TransPort within the scene: the player stands at the point
	[InlineData("ex")]    // RPG_LoadSceneEx: the next scene, the player at the named point, the game goes on
	[InlineData("new")]   // RPG_LoadScene: the next scene as a new game of Normal difficulty
	public void ScenesAreLoadedByName(string way) {
		// Hard difficulty and event 7 differ from a new game's state, so each can show whether it
		// was kept or reset.
		Start("Hard");
		ResMgr.gevent.Add(7);
		var point = new GameObject("Here").transform;
		point.position = new Vector3(-8f, 0f, 9f);
		Run(null, way == "same" ? new RPG_TransPort { bSameScene = true, rolePoint = new FsmGameObject { Value = point.gameObject } }
			: way == "ex" ? new RPG_LoadSceneEx { sceneName = Target, rolePoint = "Points/FromQYZ", m_vcmXAxis = 10f, m_vcmYAxis = 0.5f }
			: (FsmStateAction)new RPG_LoadScene { sceneName = Target });
		// The scene load needs frames beyond the three that Run gives.
		Engine.Run(3);
		Assert.Equal(way == "same" ? "QingYinZhen" : Target, SceneManager.GetActiveScene().name);
		Assert.Equal(way == "new" ? DC.Normal : DC.Hard, ResMgr.difficulty);
		Assert.Equal(way != "new", ResMgr.gevent.Contains(7));
		var at = way == "same" ? new Vector3(-8f, 0f, 9f) : new Vector3(30f, 0f, 40f);
		// A new game puts the player somewhere other than the named point.
		Assert.Equal(way != "new", Team.Get.player.transform.position == at);
	}
}
