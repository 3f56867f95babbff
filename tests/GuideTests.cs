/*
 * Tests for the guide panel that the tutorial actions drive. Each test boots a game, hands control
 * to the player, then runs RPG_Guide or RPG_GuideClose in a throwaway PlayMaker FSM. Checks read
 * the panel's transform directly: which tip children are active and what their visible Text
 * components say. Time passes in Engine.Run frames, with waits sized as if 60 frames make a
 * second. Drug shortcuts, picked-up items and a plugged pad are driven through the team's bag, its
 * drug slots and the test Input rather than through FSM actions.
 */
using System.IO;
using System.Linq;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The guide panel (UIF_Guide) driven by RPG_Guide / RPG_GuideClose in the first scene after the start.
public class GuideTests {
	/// <summary>
	/// Boots into a temp save folder, starts a Normal game and gives the player control. It then
	/// runs two frames so the guide panel exists before its transform is returned.
	/// </summary>
	static Transform Start() {
		Host.Boot(Path.Combine(Path.GetTempPath(), "mujian-test-guide"));
		Host.NewGame("Normal");
		Team.Get.OnGetCtrl(0.5f);
		Engine.Run(2);
		return ResMgr.UI_GUIDE.transform;
	}

	/// <summary>
	/// The one-state FSM moves to Next on FINISHED. A test that finds "Next" after the two frames
	/// knows the action finished at once, even when it set a duration.
	/// </summary>
	static PlayMakerFSM Run(FsmStateAction action) {
		var fsm = new GameObject("GuideFsm").AddComponent<PlayMakerFSM>();
		fsm.Fsm.AddState("Guide", action).AddTransition("FINISHED", "Next");
		fsm.Fsm.AddState("Next");
		Engine.Run(2);
		return fsm;
	}

	static string[] ShownTips(Transform guide) {
		// Returns only the direct children of OpTipPanle whose own activeSelf is set, in child
		// order. A test can therefore require that exactly one tip shows.
		return guide.Find("OpTipPanle").Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray();
	}

	static string Shown(Transform tip) {
		// GetComponentsInChildren skips inactive objects by default, so the joined string holds
		// only the texts that can be seen. This lets the pad test see "A" swap to "K" when JoyTip
		// and KeyTip toggle.
		return string.Join(" ", tip.GetComponentsInChildren<Text>().Select(t => t.text));
	}

	[Fact]
	public void OperationTipShowsTheKeysAndClosesAfterItsDuration() {
		var guide = Start();
		var fsm = Run(new RPG_Guide { guideType = UIF_Guide.GuideType.操作指引, opType = UIF_Guide.OpType.普攻, duration = 2f });
		// The duration is 2 s, yet the state has already moved on: the action does not hold the
		// FSM for its duration.
		Assert.Equal("Next", fsm.ActiveStateName);
		var op = guide.Find("OpTipPanle");
		Assert.True(op.gameObject.activeInHierarchy);
		Assert.Equal(new[] { "PuGong" }, ShownTips(guide));
		// With no pad plugged, the tip shows the keyboard key beside the operation name.
		Assert.Equal("J 普攻", Shown(op));
		// 180 frames, three seconds, outlast the 2 s duration.
		Engine.Run(60 * 3);
		Assert.False(op.gameObject.activeSelf);
	}

	[Theory]
	[InlineData(UIF_Guide.OpType.移动, "Moving")]
	[InlineData(UIF_Guide.OpType.采集, "PickUp")]
	[InlineData(UIF_Guide.OpType.捡起, "JianQi")]
	[InlineData(UIF_Guide.OpType.快捷吃药, "Drug")]
	public void EachOperationShowsOnlyItsOwnTip(UIF_Guide.OpType op, string tip) {
		var guide = Start();
		// Shows the dodge tip first; the assertion then proves that a second operation hides the
		// earlier tip.
		Run(new RPG_Guide { guideType = UIF_Guide.GuideType.操作指引, opType = UIF_Guide.OpType.闪避, duration = 5f });
		Run(new RPG_Guide { guideType = UIF_Guide.GuideType.操作指引, opType = op, duration = 5f });
		Assert.Equal(new[] { tip }, ShownTips(guide));
	}

	[Fact]
	public void TipWithoutDurationStaysUntilGuideClose() {
		var guide = Start();
		Run(new RPG_Guide { guideType = UIF_Guide.GuideType.操作指引, opType = UIF_Guide.OpType.摄像机 });
		Engine.Run(60 * 20);
		Assert.Equal(new[] { "Cam" }, ShownTips(guide));
		Assert.Equal("Next", Run(new RPG_GuideClose()).ActiveStateName);
		Assert.False(guide.Find("OpTipPanle").gameObject.activeSelf);
	}

	[Fact]
	public void OperationNoneLogsAnErrorAndShowsNoTip() {
		var guide = Start();
		string error = null;
		// Keeps the last error text. It is reset in finally so the handler cannot leak into later
		// tests.
		Debug.logMessageReceived = (t, s) => { if (t == LogType.Error) error = s; };
		try {
			var fsm = Run(new RPG_Guide { guideType = UIF_Guide.GuideType.操作指引, opType = UIF_Guide.OpType.无, duration = 1f });
			Assert.Equal("Next", fsm.ActiveStateName);
		} finally { Debug.logMessageReceived = null; }
		Assert.Equal("没处理的操作指引无", error);
		Assert.Empty(ShownTips(guide));
	}

	[Theory]
	[InlineData(UIF_Guide.GuideType.一般信息, "InfoTipPanel", 8f)]
	[InlineData(UIF_Guide.GuideType.重要信息, "ItemTipPanel", 4.8f)]
	[InlineData(UIF_Guide.GuideType.队友信息, "FriendTipPanel", 8f)]
	[InlineData(UIF_Guide.GuideType.天赋指引, "ItemTipPanel", 4.8f)]
	public void InfoPanelsShowTheirTextAndFadeAfterTheirTime(UIF_Guide.GuideType type, string panel, float shownFor) {
		var guide = Start();
		var icon = new Sprite { name = "tip-icon" };
		Run(new RPG_Guide { guideType = type, info = "剑意满时可放技能", icon = new FsmObject { Value = icon }, skill = new FsmObject { Value = ResMgr.QuerySkill(1004) } });
		var p = guide.Find(panel);
		Assert.True(p.gameObject.activeSelf);
		var text = p.Find("Info").GetComponent<Text>().text;
		// For this guide type the text is built from the skill given, not from info.
		if (type == UIF_Guide.GuideType.天赋指引) Assert.StartsWith("可升级技能<color=#EECC4E>纵横</color>", text);
		else Assert.Equal("剑意满时可放技能", text);
		var image = p.Find(panel == "FriendTipPanel" ? "Head" : "Icon");
		// A Transform missing from Find is false under Unity's bool test, so the sprite check runs
		// only where the panel has that image.
		if (image) Assert.Equal(type == UIF_Guide.GuideType.天赋指引 ? "LS_Skill1" : "tip-icon", image.GetComponent<Image>().sprite.name);
		// Stops 0.3 s before the panel's time, about 462 frames for 8 s or 270 for 4.8 s. The
		// one-second run after it must then see the panel gone.
		Engine.Run((int)((shownFor - 0.3f) * 60));
		Assert.True(p.gameObject.activeSelf);
		Engine.Run(60);
		Assert.False(p.gameObject.activeSelf);
	}

	[Fact]
	public void DrugKeyBeatsItsSlotAndTheBarFollowsTheControl() {
		var guide = Start();
		var drugs = guide.Find("DrugPanel");
		Assert.False(drugs.gameObject.activeSelf);
		var jcy = ResMgr.QueryItem(10310001);
		Team.Get.bag.Add(jcy, 3, Bag.Resean.返包);
		// Slot index 0 answers to Alpha1 and is drawn as ShortCut1, so slot i appears as
		// "ShortCut" + (i + 1).
		Team.Get.drug.SetShortCut(0, jcy);
		// Fills the third slot with an item that is not in the bag, which ShortCut3 shows greyed
		// with a count of 0.
		Team.Get.drug.SetShortCut(2, ResMgr.QueryItem(10310002));
		Input.Press(KeyCode.Alpha1);
		Engine.Run(3);
		Assert.True(drugs.gameObject.activeSelf);
		Transform Slot(int i) => drugs.Find("ShortCut" + i);
		// The key press used one of the three added, leaving 2; ShortCut2 has nothing set, so its
		// icon is hidden.
		Assert.Equal("2", Slot(1).Find("Num/Text").GetComponent<Text>().text);
		Assert.True(Slot(1).GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Pressed"));
		Assert.False(Slot(2).Find("Icon").gameObject.activeSelf);
		Assert.Equal(Color.grey, Slot(3).Find("Icon").GetComponent<Image>().color);
		Assert.Equal("0", Slot(3).Find("Num/Text").GetComponent<Text>().text);
		// Leaving and regaining control are checked with no frames run between them: the bar
		// follows the control at once.
		Team.Get.OnLeaveCtrl();
		Assert.False(drugs.gameObject.activeSelf);
		Team.Get.OnGetCtrl(0.5f);
		Assert.True(drugs.gameObject.activeSelf);
	}

	[Fact]
	public void PickedUpItemAndDrugShowTheirGuides() {
		var guide = Start();
		Team.Get.bag.Insert(10320001, 1);
		Engine.Run(2);
		Assert.Equal("获得新材料<color=#3f9ebd>灵芝</color>\n按    键打开[物品]界面查看", guide.Find("ItemTipPanel/Info").GetComponent<Text>().text);
		Assert.Equal("LingZhi", guide.Find("ItemTipPanel/Icon").GetComponent<Image>().sprite.name);
		// A drug entering the bag shows the drug bar, spawns Ote(Clone) under UIRoot and
		// highlights the slot only after some frames, not at once.
		Team.Get.bag.Insert(10310001, 2);
		Engine.Run(2);
		var slot = guide.Find("DrugPanel/ShortCut1");
		Assert.True(slot.gameObject.activeInHierarchy);
		Assert.True(ResMgr.UIRoot.Find("Ote(Clone)"));
		Assert.False(slot.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Highlighted"));
		Engine.Run(80);
		Assert.True(slot.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Highlighted"));
		Assert.Equal("2", slot.Find("Num/Text").GetComponent<Text>().text);
	}

	[Fact]
	public void TipsFollowWhetherAPadIsPlugged() {
		var guide = Start();
		try {
			// A named joystick counts as a plugged pad, so the JoyTip child shows instead of
			// KeyTip.
			Input.SetJoystickNames("Xbox Controller");
			Run(new RPG_Guide { guideType = UIF_Guide.GuideType.操作指引, opType = UIF_Guide.OpType.闪避, duration = 5f });
			var roll = guide.Find("OpTipPanle/Roll");
			Assert.True(roll.Find("JoyTip").gameObject.activeSelf);
			Assert.False(roll.Find("KeyTip").gameObject.activeSelf);
			Assert.Equal("A 闪避", Shown(roll));
			// One frame after the names are cleared the tip already shows the keyboard key again.
			// finally restores the default names for the other tests.
			Input.SetJoystickNames("");
			Engine.Run(1);
			Assert.Equal("K 闪避", Shown(roll));
		} finally { Input.SetJoystickNames(); }
	}
}
