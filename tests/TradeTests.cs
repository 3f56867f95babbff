using System.IO;
using System.Linq;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Trade, shops and stealing: RPG_Trade opens the TradePanel to buy a shop's goods or sell the bag's items;
// RPG_Steal takes a monster's steal list.
public class TradeTests {
	const int JinChuangYao = 10310001, ManTou = 10310002, LingZhi = 10320001, MuJian = 10410001, YuFu = 10280001;

	static void Start(int money) {
		Host.Boot(Path.Combine(Path.GetTempPath(), "mujian-test-trade"));
		Host.NewGame("Normal");
		// Set after NewGame, so the new game's own purse does not override it.
		Team.Get.bag.money = money;
	}

	// an FSM as a scene holds it: one state per action, FINISHED leads to the next; T/F events to "T"/"F"
	static PlayMakerFSM Run(params FsmStateAction[] actions) {
		var fsm = new GameObject("SceneFsm").AddComponent<PlayMakerFSM>();
		for(int i = 0; i < actions.Length; i++)
			fsm.Fsm.AddState("S" + i, actions[i]).AddTransition("FINISHED", "S" + (i + 1)).AddTransition("T", "T").AddTransition("F", "F");
		fsm.Fsm.AddState("S" + actions.Length); fsm.Fsm.AddState("T"); fsm.Fsm.AddState("F");
		Engine.Run(40);
		return fsm;
	}

	static RPG_Trade Trade(TradeType tt, float discount, params int[] goods) {
		return new RPG_Trade { tradeType = tt, discount = discount, content = "客官要点什么？", showDelay = 1f, Items = goods.Select(ResMgr.QueryItem).ToArray() };
	}

	static Button[] Lines() { return Host.Panel<UIF_Trade>().transform.Find("BagView/Items").GetComponentsInChildren<Button>(); }
	static string[] Names() { return Lines().Select(b => b.transform.Find("Text").GetComponent<Text>().text).ToArray(); }
	static void Click(string name) { Host.Click(Lines().First(b => b.transform.Find("Text").GetComponent<Text>().text == name).gameObject); }
	static string Text(string path) { return Host.Panel<UIF_Trade>().transform.Find(path).GetComponent<Text>().text; }
	static bool Shown(string text) { return ResMgr.UIRoot.GetComponentsInChildren<Text>().Any(t => t.text.Contains(text)); }

	[Fact]
	public void AShopSellsItsGoodsUntilTheMoneyRunsShort() {
		Start(50);
		var trade = Trade(TradeType.药铺, 1f, ManTou, JinChuangYao);
		trade.id = 2002;                       // the peddler's greeting in talkword.csv
		var f = Run(trade);
		Assert.Equal("药品", Text("Title"));
		Assert.Equal(new[] { "金创药", "馒头" }, Names());
		Engine.Run(100);
		Assert.Equal("刀剑、药材、杂货，应有尽有！", Text("Trader/Talk/Text"));
		Input.Press("Submit");                 // the first line, 金创药
		Engine.Run(2);
		Input.SetAxis("Vertical", -1);
		Engine.Run(2);
		Input.SetAxis("Vertical", 0);
		Input.Press("Submit");                 // 馒头
		Engine.Run(2);
		// 50 − 20 for 金创药 − 5 for 馒头 = 25; the roll shows the last change.
		Assert.Equal(25, Team.Get.bag.money);
		Assert.Equal("-5", ResMgr.UI_MoneyRoll.transform.Find("Delta").GetComponent<Text>().text);
		Click("金创药");
		Click("金创药");
		Engine.Run(2);
		Assert.True(Shown("铜钱不足，无法购买！"));
		// The next 金创药 costs 25 → 5; the second finds too little money.
		Assert.Equal((5, 2, 1), (Team.Get.bag.money, Team.Get.bag.ItemCount(JinChuangYao), Team.Get.bag.ItemCount(ManTou)));
		// The FSM stays in S0 while the panel is open; closing it finishes the action.
		Assert.Equal("S0", f.ActiveStateName);
		Host.Click(Host.Panel<UIF_Trade>().transform.Find("CloseButton").gameObject);
		Engine.Run(2);
		Assert.Equal("S1", f.ActiveStateName);
		Assert.False(Host.Panel<UIF_Trade>());
	}

	// a shop asks the price times the discount, a pawnshop pays half of it (rounded)
	[Theory]
	[InlineData(TradeType.药铺, 1f, JinChuangYao, -20, 1)]
	[InlineData(TradeType.杂货铺, 0.8f, MuJian, -24, 1)]
	[InlineData(TradeType.出售, 1f, JinChuangYao, 10, -1)]
	[InlineData(TradeType.出售, 0.5f, ManTou, 1, -1)]
	public void PricesFollowTheShopAndItsDiscount(TradeType tt, float discount, int id, int money, int count) {
		Start(100);
		// Two in the bag first, so a sale has one to take and a purchase adds to two.
		Team.Get.bag.Insert(id, 2, Bag.Resean.返包);
		Run(Trade(tt, discount, id));
		Click(ResMgr.QueryItem(id).Name);
		Assert.Equal(100 + money, Team.Get.bag.money);
		Assert.Equal(2 + count, Team.Get.bag.ItemCount(id));
	}

	// the pawnshop lists what the bag holds that can be sold, new items too; what is gone cannot be sold again
	[Fact]
	public void ThePawnshopTakesOnlyWhatTheBagHolds() {
		Start(0);
		var bag = Team.Get.bag;
		bag.Insert(YuFu, 1);
		bag.Insert(MuJian, 1);
		// Only 金创药 and 木剑 are listed; 玉符 is not, and it stays in the bag to the end.
		bag.Insert(JinChuangYao, 1, Bag.Resean.返包);
		Run(Trade(TradeType.出售, 1f));
		Assert.Equal("卖出", Text("Title"));
		Assert.Equal(new[] { "金创药", "木剑" }, Names());
		Click("金创药");
		Click("金创药");                       // before the list is refreshed
		Engine.Run(2);
		Assert.True(Shown("无法出售！"));
		// 金创药 sells for 10; the second click finds none left.
		Assert.Equal(10, bag.money);
		Assert.Equal(new[] { "木剑" }, Names());
		Assert.Contains("武术", Text("Roles/Role1/AttrRoll/Text"));   // the player could wear the selected sword
		Click("木剑");
		Engine.Run(2);
		Assert.Equal(new[] { "无" }, Names());
		// 木剑 adds 15: 10 → 25; with nothing left, the list shows one line 无.
		Assert.Equal((25, 1), (bag.money, bag.ItemCount(YuFu)));
	}

	// the steal list in order: 木剑 never (rate 0), 灵芝 once (fixed 1), then coins up to 10; then nothing is left
	[Fact]
	public void StealingTakesTheListUntilTheMonsterHasNothingLeft() {
		Start(0);
		var mon = Object.Instantiate(Resources.Load<GameObject>("Monsters/StealMonster"));
		Engine.Run(2);
		var steal = new RPG_Steal { gameObject = new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = new FsmGameObject { Value = Team.Get.player.gameObject } },
			targetObject = new FsmGameObject { Value = mon }, succEvent = FsmEvent.GetFsmEvent("T"), failEvent = FsmEvent.GetFsmEvent("F") };
		Assert.Equal("T", Run(steal).ActiveStateName);
		Assert.Equal((1, 0), (Team.Get.bag.ItemCount(LingZhi), Team.Get.bag.money));
		int tries = 0;
		// Each success must come within five runs; the coins stop at 10.
		while(Run(steal).ActiveStateName == "T")
			Assert.InRange(++tries, 1, 5);
		Assert.Equal((1, 10, 0), (Team.Get.bag.ItemCount(LingZhi), Team.Get.bag.money, Team.Get.bag.ItemCount(MuJian)));
	}
}
