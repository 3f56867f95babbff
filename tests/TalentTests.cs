using System.Linq;
using System.IO;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The skill page of the main menu (menu key, then 技能): each role's skills, their talent trees that spend the
// team's 炁, and the sword intent (剑意) that 李朔's strokes gather in the first scene after the start.
public class TalentTests {
	Player player;
	Transform page;

	/// <summary>
	/// Deletes the save folder an earlier run left before booting, so every test starts a new game
	/// from nothing; the player is read only after NewGame.
	/// </summary>
	void Start() {
		var save = Path.Combine(Path.GetTempPath(), "mujian-test-talent");
		if(Directory.Exists(save)) Directory.Delete(save, true);
		Host.Boot(save);
		Host.NewGame("Normal");
		player = Team.Get.player;
	}

	// A scene FSM running the actions one after another.
	static void Run(params FsmStateAction[] actions) {
		var fsm = new GameObject("SceneFsm").AddComponent<PlayMakerFSM>();
		// One state per action, and FINISHED leads to the next, the last to "Done"; the three
		// frames let the chain run before the test looks at the page.
		for(int i = 0; i < actions.Length; i++) fsm.Fsm.AddState("S" + i, actions[i]).AddTransition("FINISHED", i + 1 < actions.Length ? "S" + (i + 1) : "Done");
		fsm.Fsm.AddState("Done");
		Engine.Run(3);
	}
	static RPG_AddQi Qi(int n) { return new RPG_AddQi { all = true, num = n }; }
	static RPG_GetSkill Learn(GameObject who, string skill) {
		// The skill is a prefab under Resources, and its SkillNodeBase is what is learned; a wrong
		// path makes Resources.Load return null and this line throw.
		return new RPG_GetSkill { gameObject = who, skill = new FsmObject { Value = Resources.Load<GameObject>(skill).GetComponent<SkillNodeBase>() }, bCenterTip = false };
	}

	void OpenSkillPage() {
		Input.Press("UI菜单"); Engine.Run(2);
		Host.Click(Host.Panel<UIF_MainPanel>().transform.Find("Menu/技能").gameObject); Engine.Run(3);
		page = Host.Panel<UIF_MainSkillPanel>().transform;
	}
	static void Key(string button) { Input.Press(button); Engine.Run(3); }
	/// <summary>
	/// Sets the stick for two frames, then puts it back to zero for two more, so each call is one
	/// move and the next call starts from rest.
	/// </summary>
	static void Axis(string axis, float v) { Input.SetAxis(axis, v); Engine.Run(2); Input.SetAxis(axis, 0); Engine.Run(2); }
	void Click(string node) { Host.Click(page.Find("TalentTree/" + node).gameObject); Engine.Run(2); }
	string Text(string path) { return page.Find(path).GetComponent<Text>().text; }
	bool On(string path) { return page.Find(path).gameObject.activeSelf; }
	/// <summary>
	/// Skill name, then the names of the preview objects under BindPoint, e.g.
	/// "剑式·起|LS_PuGongView(Clone)".
	/// </summary>
	string Preview() { return Text("SkillPreView/PreView/SkillName") + "|" + string.Join(",", page.Find("SkillPreView/PreView/BindPoint").Cast<Transform>().Select(t => t.name)); }

	[Fact]
	public void SkillPageShowsTheSkillsAndATalentSpendsTheTeamsQi() {
		Start();
		Run(Qi(120));
		OpenSkillPage();
		Assert.Equal("剑式·起|LS_PuGongView(Clone)", Preview());
		Assert.Equal("普攻第一式，连按接第二式。", Text("SkillPreView/PreView/SkillInfo"));
		// 李朔 has three skill pages; a fourth button stays hidden.
		Assert.Equal(new[] { "剑式·起", "纵横", "骤雨" }, new[] { 1, 2, 3 }.Select(i => Text("SkillPreView/PageBtns/Page" + i + "/Text")));
		Assert.False(On("SkillPreView/PageBtns/Page4"));
		Key("UI后一页");
		Assert.Equal("纵横|LS_Skill1View(Clone)", Preview());
		Key("UI前一页");
		Key("Submit");   // opens the talent tree of 剑式·起
		Assert.False(On("SkillPreView"));
		Assert.True(On("TalentTree/Panel1"));
		Assert.Equal("剑式·起", Text("TalentTree/Panel1/label1/Text"));
		Axis("Horizontal", 1);   // from the tree's focus to its first node
		Assert.Equal(("剑意·蓄", "<color=#B6EF8E>消耗炁：50</color>"), (Text("TalentTree/NodeInfo/Name"), Text("TalentTree/NodeInfo/CostInfo")));
		Click("Panel1/JianYi");
		// 120 − 50 = 70 炁 left, and the first level of 剑意·蓄 raises the maximum 剑意 to 120.
		Assert.Equal((70, 120f), (player.m_CurAttr.curQi, player.m_JYTalent.SPMax));
		Assert.Equal(("1/2", "70"), (Text("TalentTree/Panel1/JianYi/bgText/Text"), Text("TalentTree/NodeInfo/Qi/Value")));
		// The cost turns red because the next level's 100 is more than the 70 left.
		Assert.Equal("<color=#e23f3f>消耗炁：100</color>", Text("TalentTree/NodeInfo/CostInfo"));
		Click("Panel1/JianYi");   // the second level costs 100
		Assert.Contains("没有足够的炁", Host.Screen());
		// A refused level takes nothing: 炁 stays at 70 and skill 1201 stays at level 1.
		Assert.Equal((70, 1), (player.m_CurAttr.curQi, player.skill.QueryLevel(1201)));
		Key("UI返回");
		Assert.True(On("SkillPreView"));
		Assert.False(On("TalentTree"));
	}

	// A node is unknown until its 'v' skill is learned, locked until its 'pre' skill has the level, spent at its
	// last level, and learning it burns down the nodes it replaces; none of those take 炁.
	[Fact]
	public void TalentNodesFollowTheirConditions() {
		Start();
		Run(Qi(1000));
		OpenSkillPage();
		Key("Submit");
		Assert.True(On("TalentTree/Panel1/JianShi/bgUnKnown"));
		Axis("Horizontal", 1);
		Axis("Vertical", -1);   // 剑气·凝
		Assert.Equal(("未知", "消耗炁：未知"), (Text("TalentTree/NodeInfo/Name"), Text("TalentTree/NodeInfo/CostInfo")));
		Click("Panel1/JianShi");
		Assert.Equal(1000, player.m_CurAttr.curQi);
		// Spends 50: 1000 → 950; the unknown node clicked before took nothing.
		Click("Panel1/JianYi");
		Assert.False(On("TalentTree/Panel1/JianShi/bgUnKnown"));
		Assert.True(On("TalentTree/Panel1/JianShi/skLock"));   // needs 剑意·蓄 at its second level
		Click("Panel1/JianShi");
		Assert.Equal(950, player.m_CurAttr.curQi);
		// Second level for 100: 950 → 850, and the maximum 剑意 goes to 140.
		Click("Panel1/JianYi");
		Assert.Equal(("大成", 140f), (Text("TalentTree/Panel1/JianYi/bgText/Text"), player.m_JYTalent.SPMax));
		Assert.True(On("TalentTree/Panel1/JianYi/bgMax"));
		Click("Panel1/JianYi");
		Click("Panel1/JianShi");   // 领悟: the new stroke replaces 李朔's first one, 剑气·凝 burns down
		// The click on the maxed node took nothing; 剑式·转 takes 80: 850 → 770.
		Assert.Equal((770, "剑式·转"), (player.m_CurAttr.curQi, player.skill.pugong.Name));
		Assert.True(On("TalentTree/Panel1/JianQi/bgBurnDown"));
		Click("Panel1/JianQi");
		Assert.Equal((770, 0), (player.m_CurAttr.curQi, player.skill.QueryLevel(1205)));
		// Moves the focus away and back so NodeInfo is filled again for the burnt node.
		Axis("Vertical", 1);
		Axis("Vertical", -1);
		Assert.EndsWith("[无效]</color></size>", Text("TalentTree/NodeInfo/Name"));
	}

	// The roles of the team switch the page, a friend's pages follow the skills she has; the tree of a skill opens
	// after a role with fewer skills was shown, and the list shows the common skills the player has learned.
	[Fact]
	public void ThePageFollowsTheChosenRole() {
		Start();
		var xh = Object.Instantiate(ResMgr.QueryPlayerShow(2));
		Run(new RPG_PlayerJoin { gameObject = xh, m_Attr = new Role.CurAttr(), storeObject = new FsmGameObject("g_XiaoHui"), bShowTip = false },
			Learn(player.gameObject, "Talent/LS_TiYun"));
		// Learned in its own run, after she has joined the team.
		Run(Learn(Team.Get.friend.gameObject, "Skills/XH_ZhuanHuiSheng"));   // her 协战, with no 技能1/技能2 before it
		OpenSkillPage();
		Assert.Equal("梯云纵", Text("SkillList/Viewport/Content/Item (0)/Button/Name"));
		Assert.Equal("梯云纵\n轻身之法，可越过矮墙。", Text("SkillInfo"));
		Key("UI切换角色");
		Assert.Equal("花针|XH_PuGongView(Clone)", Preview());
		Assert.Equal("转回生", Text("SkillPreView/PageBtns/Page2/Text"));
		Assert.False(On("SkillPreView/PageBtns/Page3"));
		Assert.Equal("无", Text("SkillList/Viewport/Content/Item (0)/Button/Name"));
		Key("UI后一页");   // the second page is her 协战
		Assert.Equal("转回生|XH_SkillExtView(Clone)", Preview());
		Key("Submit");
		Assert.True(On("TalentTree/Panel4"));
		// Learned while her tree is open, so the tree shown next must pick up the new level.
		Run(Learn(player.gameObject, "Talent/LS_JianQi"));   // at its last level, its node shown unknown for her
		Key("UI切换角色");
		Key("UI后一页");
		Key("Submit");
		Assert.True(On("TalentTree/Panel2"));
		// The node in Panel1 still shows its last level while Panel2 is the one open.
		Assert.Equal("大成", Text("TalentTree/Panel1/JianQi/bgText/Text"));
		Assert.Equal("纵横", Text("TalentTree/Panel2/label2/Text"));
	}

	// Strokes gather 剑意 on their first hit (none in the 万仞/极刃 states) up to its maximum; out of the fight it
	// keeps for a while and then drains; the HUD's bar shows it.
	[Theory]
	[InlineData(false, false, 8)]
	[InlineData(true, false, 0)]
	[InlineData(false, true, 0)]
	public void StrokesGatherSwordIntentThatDrainsOutOfTheFight(bool wanRen, bool jiRen, int sp) {
		Start();
		Run(Learn(player.gameObject, "Talent/LS_PuGong3"));
		Assert.Equal("剑式·转", player.skill.pugong.Name);
		player.m_JYTalent.m_bWanRen = wanRen;
		player.m_JYTalent.m_bJiRen = jiRen;
		player.transform.position = Vector3.zero;
		player.transform.rotation = Quaternion.identity;
		var m = Object.Instantiate(Resources.Load<GameObject>("Monsters/ShanXiao")).GetComponent<Monster>();
		// The player faces +z from the origin, so the monster 1.5 ahead is in reach of the first
		// stroke.
		m.transform.position = new Vector3(0, 0, 1.5f);
		Engine.Run(1);
		Input.Press(KeyCode.J);
		// Fails the test if no stroke lands within 200 frames.
		Assert.True(Engine.RunUntil(() => m.curHP < m.maxHP, 200));
		Engine.Run(2);
		Assert.Equal(sp, player.m_JYTalent.SP);
		var bar = ResMgr.UI_Role.transform.Find("SpBar/Slider").GetComponent<Image>();
		// The bar is SP out of 100, e.g. 8 → 0.08, compared to three decimals.
		Assert.Equal(sp / 100f, bar.fillAmount, 3);
		player.m_JYTalent.AddSP(500);
		// AddSP stops at the maximum: 500 more still leaves 100.
		Assert.Equal(100, player.m_JYTalent.SP);
		Engine.RunUntil(() => !player.IsFighting, 1000);
		Engine.Run(175);   // 3 s without loss after the fight
		Assert.Equal(100, player.m_JYTalent.SP);
		// 175 + 65 = 240 frames; after the 3 s hold, one second at 5 a second leaves about 95, and
		// the range allows a frame either way.
		Engine.Run(65);    // then 5 a second
		Assert.InRange(player.m_JYTalent.SP, 94.5f, 96f);
	}

	// A stored hidden-blade attack (藏器) comes out on the next stroke from idle, once; the stroke after it starts the combo.
	[Fact]
	public void AStoredHiddenBladeAttackComesOutOnce() {
		Start();
		// Stores the second stroke, so 剑式·承 rather than 剑式·起 shows it came from the store.
		player.m_JYTalent.m_CangQiAttack = player.m_JYTalent.m_PuGong.m_Next;
		Input.Press(KeyCode.J); Engine.Run(3);
		Assert.Equal("剑式·承", player.curSkill.Name);
		// Waits until no skill is running, so the next press starts from idle.
		Assert.True(Engine.RunUntil(() => !player.curSkill, 300));
		Input.Press(KeyCode.J); Engine.Run(3);
		Assert.Equal("剑式·起", player.curSkill.Name);
	}

	// A skill cast during a stroke breaks it: the stroke queued by a second press does not follow; the skill
	// costs its 剑意 less what 直截 takes off.
	[Theory]
	[InlineData(0, 20)]
	[InlineData(15, 5)]
	public void ASkillBreaksTheQueuedStrokeAndCostsItsSwordIntent(int zhiJie, int cost) {
		Start();
		player.transform.position = Vector3.zero;
		player.transform.rotation = Quaternion.identity;
		Object.Instantiate(Resources.Load<GameObject>("Monsters/ShanXiao")).transform.position = new Vector3(0, 0, 1.5f);
		player.m_JYTalent.ZhiJie(1004, zhiJie);
		// 30 covers the 20 the skill costs.
		player.m_JYTalent.AddSP(30);
		Input.Press(KeyCode.J); Engine.Run(3);
		Input.Press(KeyCode.J); Engine.Run(3);
		// Read after the strokes, so 剑意 they gather does not count toward the cost: 20, or 20 − 15
		// = 5 with 直截.
		float sp = player.m_JYTalent.SP;
		Input.Press(KeyCode.U); Engine.Run(1);
		Assert.Equal(("纵横", sp - cost), (player.curSkill.Name, player.m_JYTalent.SP));
		bool followed = false;
		// Keeps a flag across frames, so 剑式·承 showing in any frame before the skill ends fails the
		// test.
		Engine.RunUntil(() => { followed |= player.curSkill && player.curSkill.Name == "剑式·承"; return !player.curSkill; }, 300);
		Assert.False(followed);
		Assert.Null(player.curSkill);
	}
}
