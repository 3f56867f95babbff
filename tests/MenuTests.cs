using System.IO;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

// The in-game main menu: the menu key opens it, each entry opens its page with the team's data,
// Return goes back to the menu and Escape closes it.
public class MenuTests {
	[Theory]
	[InlineData("队伍", typeof(UIF_MainTeamPanel), "等级：1")]
	[InlineData("背包", typeof(UIF_MainBagPanel), "金创药")]
	[InlineData("技能", typeof(UIF_MainSkillPanel), "剑式·起")]
	[InlineData("装备", typeof(UIF_MainEquipPanel), "无")]
	[InlineData("任务", typeof(UIF_MainQuestPanel), "寻找师父")]
	[InlineData("系统", typeof(UIF_MainSysPanel), "显示")]
	public void EachEntryOpensItsPageWithTheTeamsData(string entry, System.Type page, string shows) {
		// The page is checked against the team of a new game on Normal.
		Host.Boot(Path.Combine(Path.GetTempPath(), "mujian-test-menu"));
		Host.NewGame("Normal");
		// Two pieces put the item in the bag, so the bag page lists it by name.
		Team.Get.bag.Insert(JinChuangYao, 2);
		Team.Get.quest.AddQuest(QuestType.主线, 1, "青隐镇", "寻找师父", "师父下落不明");
		Engine.Run(3);

		Input.Press("UI菜单"); Engine.Run(2);
		var menu = Host.Panel<UIF_MainPanel>();
		Assert.True(menu);
		Host.Click(menu.transform.Find("Menu/" + entry).gameObject); Engine.Run(30);
		Assert.True(ResMgr.UIRoot.GetComponentInChildren(page));
		Assert.Contains(shows, Host.Screen());

		// Return closes only the page and goes back to the menu.
		Input.Press("UI返回"); Engine.Run(30);
		Assert.False(ResMgr.UIRoot.GetComponentInChildren(page));
		Assert.True(Host.Panel<UIF_MainPanel>());

		// Cancel closes the menu too and leaves the escape stack empty.
		Input.Press("Cancel"); Engine.Run(30);
		Assert.False(Host.Panel<UIF_MainPanel>());
		Assert.Empty(ResMgr.escStack);
	}

	const int JinChuangYao = 10310001;
}
