using System.IO;
using System.Linq;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The bag: items got through the scene's FSM actions, the bag and equipment pages, the drug keys, darts,
// plants, dropped items, equipment development.
public class BagTests {
	const int YuFu = 10280001, JiuXin = 10280002, Money = 10290000, JinChuangYao = 10310001, ManTou = 10310002,
		LingZhi = 10320001, MuJian = 10410001, CuiYuZan = 10420001, ZhenYaoLing = 10460001, FeiBiao = 10470001;

	static Player Start() {
		// Each test boots into the same temp folder and starts a new game, so no bag or equipment
		// carries over.
		Host.Boot(Path.Combine(Path.GetTempPath(), "mujian-test-bag"));
		Host.NewGame("Normal");
		return Team.Get.player;
	}

	static ItemData Item(int id) { return ResMgr.QueryItem(id); }
	static FsmObject Obj(Object o) { return new FsmObject { Value = o }; }
	static FsmOwnerDefault On(GameObject go) { return new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = new FsmGameObject { Value = go } }; }
	static FsmEvent Ev(string n) { return FsmEvent.GetFsmEvent(n); }

	// an FSM as a scene holds it: one state per action, FINISHED leads to the next; T/F events to "T"/"F"
	static PlayMakerFSM Run(params FsmStateAction[] actions) {
		var fsm = new GameObject("SceneFsm").AddComponent<PlayMakerFSM>();
		for(int i = 0; i < actions.Length; i++)
			fsm.Fsm.AddState("S" + i, actions[i]).AddTransition("FINISHED", "S" + (i + 1)).AddTransition("T", "T").AddTransition("F", "F");
		// The empty last state gives the final FINISHED a target; the FSM rests there or in T or
		// F, and ActiveStateName reports which.
		fsm.Fsm.AddState("S" + actions.Length); fsm.Fsm.AddState("T"); fsm.Fsm.AddState("F");
		Engine.Run(40);
		return fsm;
	}

	static UIF_MainBagPanel OpenBag(UIF_MainBagPanel.PageIdx page) {
		Run(new RPG_MainOpen { pType = PanelType.背包, subPageIndex = page, storeObject = new FsmGameObject() });
		return Host.Panel<UIF_MainBagPanel>();
	}

	static void Click(Component panel, string label) {
		// First throws when no button in the list carries that label.
		var b = panel.transform.Find("BagView/Items").GetComponentsInChildren<Button>().First(x => x.GetComponentInChildren<Text>().text == label);
		Host.Click(b.gameObject);
		Engine.Run(10);
	}

	static bool Shown(string text) { return ResMgr.UIRoot.GetComponentsInChildren<Text>().Any(t => t.text.Contains(text)); }

	[Fact]
	public void TheBagPageEquipsWhatTheRoleCanWearAndRefusesTheRest() {
		var p = Start();
		Run(new RPG_GetItem { item = Item(MuJian) }, new RPG_GetItem { item = Item(CuiYuZan) });
		var str = p.realStr;
		var bag = OpenBag(UIF_MainBagPanel.PageIdx.装备);
		Click(bag, "翠玉簪");
		Assert.True(Shown("李朔不能穿戴该装备"));
		Assert.Null(p.m_Equip.helmet);
		Click(bag, "木剑");
		Assert.Equal("木剑", p.m_Equip.weapon.Name);
		// 木剑 adds 10 to strength while worn.
		Assert.Equal(str + 10, p.realStr);
		// Equipping takes the item out of the bag.
		Assert.Equal(0, Team.Get.bag.ItemCount(MuJian));
	}

	[Fact]
	public void TheEquipPageRefusesWhatIsAlreadyWorn() {
		var p = Start();
		Team.Get.bag.Insert(MuJian, 2);
		var eq = ResMgr.UI_MainEquip;
		eq.Show();
		Engine.Run(10);
		Input.Press("Submit");
		Engine.Run(2);
		Click(eq, "木剑");
		Assert.Equal(MuJian, p.m_Equip.weapon.ID);
		// The worn copy is listed in brackets; one of the two stays in the bag.
		Click(eq, "[木剑]");
		Assert.True(Shown("该装备已经被穿戴"));
		Assert.Equal(1, Team.Get.bag.ItemCount(MuJian));
	}

	[Fact]
	public void DrugKeysUseTheDrugsSetOnTheirSlots() {
		var p = Start();
		Run(new RPG_GetItemEx { item = Obj(Item(JinChuangYao)), resean = Bag.Resean.拾取, num = 3 }, new RPG_GetItem { item = Item(ManTou), num = 2 });
		// Picking up the first drug puts it on slot 0 by itself.
		Assert.Equal(JinChuangYao, Team.Get.drug.GetShortCut(0).ID);
		var bag = OpenBag(UIF_MainBagPanel.PageIdx.药品);
		Input.Press("OK");         // the first line, 馒头, to a slot: then its key
		Engine.Run(5);
		Input.Press(KeyCode.Alpha2);
		Engine.Run(5);
		// Slots count from 0, so the key Alpha2 is slot 1.
		Assert.Equal(ManTou, Team.Get.drug.GetShortCut(1).ID);
		Host.Click(bag.transform.Find("CloseButton").gameObject);
		p.m_CurAttr.curHp = 10;
		Input.Press(KeyCode.Alpha1);
		Engine.Run(20);
		Input.Press(KeyCode.Alpha2);
		Engine.Run(5);
		Input.Press(KeyCode.Alpha3);   // an empty slot
		Engine.Run(5);
		// From 10 to 60: one 金创药 and one 馒头 together restore 50; the empty slot uses nothing.
		Assert.Equal(60, p.m_CurAttr.curHp);
		// 3 picked up less the one used by Alpha1; 馒头 is 2 less one.
		Assert.Equal(2, Team.Get.bag.ItemCount(JinChuangYao));
		Assert.Equal(1, Team.Get.bag.ItemCount(ManTou));
	}

	// a random count is 1 to the count set, both ends included
	[Fact]
	public void ARandomCountReachesTheCountSet() {
		Start();
		Run(Enumerable.Range(0, 8).SelectMany(i => new FsmStateAction[] { new RPG_GetItem { item = Item(ManTou), num = 2, randNum = true, bCenterTip = false },
			new RPG_GetItemEx { item = Obj(Item(JinChuangYao)), num = 2, randNum = true, bCenterTip = false } }).ToArray());
		// Eight draws of 1 to 2 give 8 to 16 of each; 9 to 15 holds unless all eight land on the
		// same end, a chance of 1 in 256 for each end.
		Assert.InRange(Team.Get.bag.ItemCount(ManTou), 9, 15);
		Assert.InRange(Team.Get.bag.ItemCount(JinChuangYao), 9, 15);
	}

	// picked up and box items wait in the new list until tidied; money and returned items go straight in
	[Theory]
	[InlineData(JinChuangYao, Bag.Resean.拾取, 0, 3)]
	[InlineData(JinChuangYao, Bag.Resean.购买, 0, 3)]
	[InlineData(JinChuangYao, Bag.Resean.返包, 3, 0)]
	[InlineData(Money, Bag.Resean.开箱子, 3, 0)]
	public void WhereAnItemGoesInTheBag(int id, Bag.Resean r, int inBag, int isNew) {
		Start();
		var bag = Team.Get.bag;
		bag.Insert(id, 3, r);
		Assert.Equal(inBag, bag.ItemCount(id, Bag.BagType.分类));
		Assert.Equal(isNew, bag.ItemCount(id, Bag.BagType.新品));
		bag.Tidy();
		Assert.Equal(3, bag.ItemCount(id, Bag.BagType.分类));
		// Taking 5 of 3 stops at zero.
		bag.Remove(id, 5);
		Assert.Equal(0, bag.ItemCount(id));
	}

	[Fact]
	public void CountsStopAtTheItemsMaximum() {
		Start();
		var bag = Team.Get.bag;
		bag.Insert(YuFu, 1);
		bag.Insert(YuFu, 1);
		// 镇宅玉符 holds at most 1, so the second insert adds nothing.
		Assert.Equal(1, bag.ItemCount(YuFu));
		bag.Insert(JinChuangYao, 98, Bag.Resean.返包);
		bag.Insert(JinChuangYao, 5, Bag.Resean.返包);
		// 98 + 5 stops at 99.
		Assert.Equal(99, bag.ItemCount(JinChuangYao));
	}

	// a quest checks the count, names the item and takes it; taking more than there is leaves none
	[Fact]
	public void AQuestChecksNamesAndTakesItems() {
		Start();
		var name = new FsmString("n");
		// Only 2 are held against a check for 3, so that check must not send T, or the FSM would
		// rest in T before the name and the removal run; with no false event it goes on by
		// FINISHED.
		var f = Run(new RPG_GetItem { item = Item(LingZhi), num = 2, bCenterTip = false },
			new RPG_ItemCheck { item = Obj(Item(LingZhi)), Value = 3, trueEvent = Ev("T"), storeObject = new FsmObject(), storeNumber = new FsmInt() },
			new RPG_ItemName { item = Obj(Item(LingZhi)), storeObject = name },
			new RPG_ItemRemove { item = Obj(Item(LingZhi)), num = 5 },
			new RPG_ItemCheck { item = Obj(Item(LingZhi)), Value = 0, valueType = RPG_ItemCheck.VType.等于, trueEvent = Ev("T"), falseEvent = Ev("F"), storeObject = new FsmObject(), storeNumber = new FsmInt() });
		Assert.Equal("T", f.ActiveStateName);
		Assert.Equal("灵芝", name.Value);
		// The tip names the 5 asked for, though only 2 were held.
		Assert.True(Shown("失去 『<color=red>灵芝</color>』x5"));
		Team.Get.bag.Insert(MuJian, 1);
		Run(new RPG_ClearBag());
		Assert.Equal(0, Team.Get.bag.ItemCount(MuJian));
	}

	// the scene's quest FSM waits for one item: using another from the bag only says so
	[Fact]
	public void AQuestWaitsForTheRightItemFromTheBag() {
		var p = Start();
		Team.Get.bag.Insert(YuFu, 1);
		Team.Get.bag.Insert(JiuXin, 1);
		var door = Run(new RPG_WaitForUseItem { targetObject = new FsmGameObject { Value = p.gameObject }, item = Obj(Item(YuFu)), finishEvent = Ev("T") });
		var bag = OpenBag(UIF_MainBagPanel.PageIdx.特殊);
		Click(bag, "旧信");
		Assert.True(Shown("没有任何反应"));
		// S0 is still the waiting state: the wrong item moves nothing.
		Assert.Equal("S0", door.ActiveStateName);
		Click(bag, "镇宅玉符");
		Assert.Equal("T", door.ActiveStateName);
		// A destroyed Unity object converts to false, so the bag panel has closed after the right
		// item.
		Assert.False(Host.Panel<UIF_MainBagPanel>());
	}

	// 飞镖 set on a shortcut slot: its key throws one at the 山魈 ahead; past its 12 m it falls away, within them it hurts and poisons
	[Fact]
	public void ADartThrownByItsKeyHitsTheMonsterInRange() {
		var p = Start();
		Team.Get.bag.Insert(FeiBiao, 2);
		var bag = OpenBag(UIF_MainBagPanel.PageIdx.投掷);
		Input.Press("OK");
		Engine.Run(5);
		Input.Press(KeyCode.Alpha1);
		Engine.Run(5);
		Host.Click(bag.transform.Find("CloseButton").gameObject);
		var mon = Object.Instantiate(Resources.Load<GameObject>("Monsters/ShanXiao")).GetComponent<Monster>();
		// 15 m is past the dart's 12 m, so it must fall away with no damage.
		mon.transform.position = p.transform.position + p.transform.forward * 15;
		Input.Press(KeyCode.Alpha1);
		Engine.Run(60);
		Assert.False(p.dartFsm.gameObject.activeSelf);
		Assert.Equal(mon.maxHP, mon.curHP);
		// Exactly 12 m still counts as in range.
		mon.transform.position = p.transform.position + p.transform.forward * 12;
		Input.Press(KeyCode.Alpha1);
		Assert.True(Engine.RunUntil(() => mon.curHP < mon.maxHP, 60));
		Assert.Equal(mon.maxHP - 10 - 3, mon.curHP);   // 20 肉体伤害 half resisted, then the poison's first 3
		Assert.True(mon.m_Buffer.ContainSState(DBuffState.赤毒));
		Assert.Equal(0, Team.Get.bag.ItemCount(FeiBiao));
	}

	static PlayMakerFSM Plant(int eventId) {
		var root = new GameObject("CaoYao");
		var go = new GameObject("LingZhi");
		go.transform.SetParent(root.transform);
		var box = go.AddComponent<ActionSP.Box>();
		box.m_EventID = eventId; box.m_ExpType = ExpType.采药经验; box.m_Exp = 40;
		box.m_Items = new[] { new ActionSP.Box.Node { idata = Item(LingZhi), num = 2 } };
		go.AddComponent<ActionSP.SP_CaiJiWu>();
		return root.AddComponent<PlayMakerFSM>();
	}

	// the bar fills in 3 s; 交互 near its end digs the herb, early breaks it
	[Theory]
	[InlineData(176, 2, true, "采集经验增加")]
	[InlineData(30, 0, false, "草药被挖坏了")]
	public void DiggingAPlant(int frames, int herbs, bool learnt, string tip) {
		Start();
		var plant = Plant(7001);
		var go = plant.transform.GetChild(0).gameObject;
		plant.Fsm.Variables.Add(new FsmFloat("shu"));
		plant.Fsm.AddState("Dig", new RPG_CreatePanel { linkObject = On(go), prefab = new FsmGameObject { Value = Resources.Load<GameObject>("Panels/CaiJiPanel") }, storeObject = new FsmGameObject() }).AddTransition("FINISHED", "Query");
		plant.Fsm.AddState("Query", new RPG_QueryBoxFamiliarity { gameObject = On(go), familiarity = new FsmFloat("shu") });
		Engine.Run(frames);
		Input.Press("交互");
		Engine.Run(60);
		Assert.Equal(herbs, Team.Get.bag.ItemCount(LingZhi));
		Assert.Equal(learnt, plant.FsmVariables.GetFsmFloat("shu").Value > 0);
		Assert.True(Shown(tip));
		// The box counts as used after digging, whether the herb came out or broke, so a plant is
		// dug only once.
		var again = Run(new RPG_CheckBox { gameObject = On(go), storeResult = new FsmBool(), trueEvent = Ev("T"), falseEvent = Ev("F") });
		Assert.Equal("T", again.ActiveStateName);
	}

	// a chest as a scene holds it: its FSM finds it opened, or registers it for 交互, which opens it by a Call Method
	static PlayMakerFSM Chest() {
		var go = new GameObject("BaoXiang");
		// One unit ahead of the player, near enough for 交互 to reach it.
		go.transform.position = Team.Get.player.transform.position + Vector3.forward;
		var box = go.AddComponent<ActionSP.Box>();
		box.m_EventID = 7002;
		box.m_Items = new[] { new ActionSP.Box.Node { idata = Item(JinChuangYao), num = 2 }, new ActionSP.Box.Node { idata = Item(Money), num = 50 } };
		var fsm = go.AddComponent<PlayMakerFSM>();
		fsm.Fsm.AddState("Check", new RPG_CheckBox { storeResult = new FsmBool(), trueEvent = Ev("OPENED"), falseEvent = Ev("CLOSED") })
			.AddTransition("OPENED", "Opened").AddTransition("CLOSED", "Closed");
		fsm.Fsm.AddState("Closed", new RPG_InteractionObjectReg()).AddTransition("PLAYER_JIAOHU", "Open");
		fsm.Fsm.AddState("Open", new CallMethod { behaviour = Obj(box), methodName = "OnOpen",
			parameters = new[] { new FsmVar(new FsmInt { Value = -1 }), new FsmVar(new FsmFloat { Value = 1 }), new FsmVar(new FsmBool()) } },
			new RPG_InteractionObjectRemove()).AddTransition("FINISHED", "Opened");
		fsm.Fsm.AddState("Opened");
		// Two frames let the check run and the chest register before the first 交互.
		Engine.Run(2);
		return fsm;
	}

	// 交互 opens the chest once, its items come as a chest's (the centre tip); a second 交互 or the chest met again finds it open
	[Fact]
	public void AChestOpensOnceOnInteract() {
		Start();
		int money = Team.Get.bag.money;
		var chest = Chest();
		Input.Press("交互");
		Engine.Run(30);
		Assert.Equal(2, Team.Get.bag.ItemCount(JinChuangYao, Bag.BagType.新品));
		Assert.Equal(money + 50, Team.Get.bag.money);
		Assert.True(Shown("获得『<color=red>金创药</color>』x2"));
		Input.Press("交互");
		Engine.Run(30);
		// A count with no type covers both lists, so the second 交互 added nothing.
		Assert.Equal(2, Team.Get.bag.ItemCount(JinChuangYao));
		Object.Destroy(chest.gameObject);
		// A new chest with the same event ID finds itself opened, so the opened mark is kept by
		// that ID, not by the destroyed object.
		Assert.Equal("Opened", Chest().ActiveStateName);
	}

	[Fact]
	public void ADroppedItemIsPickedUpWhenThePlayerComesNear() {
		var p = Start();
		var drop = new GameObject("MapItem", typeof(Rigidbody), typeof(MapItem));
		var pot = new GameObject("BrokenPot");   // the item drops where the FSM's owner stands
		pot.transform.position = p.transform.position + new Vector3(5, 0, 0);
		pot.AddComponent<PlayMakerFSM>().Fsm.AddState("Drop", new RPG_CreateMapItem { item = Obj(Item(FeiBiao)), mapItem = new FsmGameObject { Value = drop }, num = 3 });
		Engine.Run(10);
		// The item appears where the pot stands, not at the player.
		Assert.Equal(pot.transform.position, drop.transform.position);
		Assert.Equal(0, Team.Get.bag.ItemCount(FeiBiao));
		p.transform.position = drop.transform.position;
		Engine.Run(10);
		Assert.Equal(3, Team.Get.bag.ItemCount(FeiBiao));
		// The picked-up item's object is destroyed.
		Assert.False(drop);
	}

	// the pad's stick pushed toward a spot, as the player sees the way through the camera; none for zero
	static void Stick(Vector3 to) {
		var right = Camera.main.transform.right;
		to = to.normalized;
		Input.SetAxis("Horizontal", Vector3.Dot(to, right));
		// Crossing right with up gives the camera's forward laid flat, so Vertical pushes away
		// from the camera along the ground.
		Input.SetAxis("Vertical", Vector3.Dot(to, Vector3.Cross(right, Vector3.up)));
	}

	// the attack key kills a 山魈, whose data drops 铜钱: they burst onto the ground, and he picks them up by walking onto them
	[Fact]
	public void AKilledMonstersDropIsPickedUpByWalkingOntoIt() {
		var p = Start();
		var mon = Object.Instantiate(Resources.Load<GameObject>("Monsters/ShanXiao")).GetComponent<Monster>();
		mon.transform.position = p.transform.position + p.transform.forward * 1.5f;
		Engine.Run(2);
		for(int i = 0; i < 40 && !mon.IsDead(); i++) {   // he steps up when a blow pushes it out of reach
			var to = mon.transform.position - p.transform.position;
			// It spawns at 1.5 m; past 1.6 m he walks up to it, nearer he stands still to strike.
			Stick(to.magnitude > 1.6f ? to : Vector3.zero);
			Engine.Run(5);
			// The stick is let go before the attack key.
			Stick(Vector3.zero);
			Input.Press(KeyCode.J);
			Engine.Run(20);
		}
		var drop = Object.FindObjectOfType<MapItem>();
		// he keeps away while it flies, wherever it falls; it lies there until he walks onto it
		Assert.True(Engine.RunUntil(() => { var away = p.transform.position - drop.transform.position; away.y = 0; Stick(away); return drop.isGrounded; }, 200));
		Stick(Vector3.zero);
		Engine.Run(30);
		// The count is read only after the coins lie still.
		int num = drop.num;
		// A new game starts with no money, so the coins picked up are the whole sum.
		Assert.Equal((Money, 0), (drop.id, Team.Get.bag.money));
		Stick(drop.transform.position - p.transform.position);
		Assert.True(Engine.RunUntil(() => !drop, 200));
		Stick(Vector3.zero);
		Assert.Equal(num, Team.Get.bag.money);
	}

	// a weapon grows by its own count, a 法宝 by the team's; full growth adds the node's attribute
	[Fact]
	public void EquipmentGrowsUntilFullAndThenAddsItsNode() {
		var p = Start();
		var user = new FsmGameObject { Value = p.gameObject };
		var (str, def) = (p.realStr, p.realDef);
		var f = Run(new RPG_PutOn { gameObject = On(p.gameObject), item = Obj(Item(MuJian)) },
			new RPG_PutOn { gameObject = On(p.gameObject), item = Obj(Item(ZhenYaoLing)) },
			new RPG_AddItemDevelop { itemObj = Obj(Item(MuJian)), user = user, addValue = 40 },
			new RPG_CheckItemDevelop { targetObject = Obj(Item(MuJian)), user = user, trueEvent = Ev("T"), falseEvent = Ev("F") });
		// 40 growth is not full, so the check falls to F.
		Assert.Equal("F", f.ActiveStateName);
		// 木剑 gives 10 strength and 镇宅令 8 defence on putting on.
		Assert.Equal((str + 10, def + 8), (p.realStr, p.realDef));
		f = Run(new RPG_AddItemDevelop { itemObj = Obj(Item(MuJian)), user = user, addValue = 100 },
			new RPG_CheckEquip { gameObject = On(p.gameObject), item = Obj(Item(ZhenYaoLing)), trueEvent = Ev("T"), falseEvent = Ev("F") });
		Assert.Equal("T", f.ActiveStateName);
		// At 140 growth both are full: the node adds 5 strength and 2 defence, and the 法宝 is still
		// worn.
		Assert.Equal((str + 15, def + 10), (p.realStr, p.realDef));
		Assert.True(Shown("终于完全成长了"));
		Team.Get.TakeOff(ItemEquipData.iSubType.法宝);
		// Taking off the 法宝 drops its 8 and its node's 2, back to the starting defence.
		Assert.Equal(def, p.realDef);
		Assert.Equal(1, Team.Get.bag.ItemCount(ZhenYaoLing));
	}
}
