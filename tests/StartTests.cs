using System.IO;
using UnityEngine;
using Xunit;

// The start as the example runs it: login, New Game, a difficulty, the first scene with the player in the team,
// named by its scene FSM and in the player's control.
public class StartTests {
	static void Start() {
		Host.Boot(Path.Combine(Path.GetTempPath(), "mujian-test-start"));
		// Cleared after Boot so slot 1 is written only by this test.
		if(Directory.Exists(Record.RecordDir)) Directory.Delete(Record.RecordDir, true);
		Host.NewGame("Normal");
	}
	// menu key, 系统, the 进度 page's line (0 读取进度, 1 保存进度), then slot 1
	static void RecordSlot1(int line, int frames) {
		RecordTests.RecordPage(line);
		RecordTests.Down();
		RecordTests.Press("Submit", frames);
	}

	[Fact]
	public void NewGameOnNormalPutsThePlayerInTheTeam() {
		Start();
		// Build index 1 is the first game scene.
		Assert.Equal(1, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
		Assert.Equal(DC.Normal, ResMgr.difficulty);
		var p = Team.Get.player;
		Assert.True(p);
		Assert.Equal("李朔", p.data.Name);
		Assert.True(p.m_CurAttr.maxHp > 0);
		Assert.Equal(p.m_CurAttr.maxHp, p.m_CurAttr.curHp);
		Assert.Equal("青隐镇", ResMgr.scnName);
		Assert.Contains("[SceneName(Clone)] 青隐镇", Host.Screen());
		Assert.True(ResMgr.manulCtrl);
		Assert.Same(p.myTr, Singleton<CamBinder>.Get.vircam.Follow);
	}

	/// <summary>
	/// Rounded, then taken mod 360 so a heading of 360 reads 0.
	/// </summary>
	static float Heading(Transform t) { return (float)System.Math.Round(t.eulerAngles.y) % 360f; }

	// saved after New Game with 李朔 turned right by D, then loaded from the same menu: the record's scene name is shown
	// again, the curtain is gone, and the camera still looks north across his right side
	[Fact]
	public void ARecordSavedAtOnceLoadsWithItsSceneName() {
		Start();
		Team.Get.bag.money = 30;
		// D held for 10 frames turns 李朔 to 90°.
		Input.SetKey(KeyCode.D, true); Engine.Run(10);
		Input.SetKey(KeyCode.D, false); Engine.Run(10);
		var cam = Singleton<CamBinder>.Get.camBrain.transform;
		Assert.Equal(90f, Heading(Team.Get.player.transform));
		Assert.Equal(0f, Heading(cam));
		RecordSlot1(1, 2);
		RecordTests.Press("UI返回");
		RecordTests.Press("UI返回");
		// 400 frames let the scene name fade, so its return after the load can be seen.
		Engine.Run(400);
		Assert.DoesNotContain("青隐镇", Host.Screen());
		Team.Get.bag.money = 5;
		// 240 frames give the load time to finish.
		RecordSlot1(0, 240);
		Assert.Equal(30, Team.Get.bag.money);
		Assert.Contains("[SceneName(Clone)] 青隐镇", Host.Screen());
		Assert.True(ResMgr.manulCtrl);
		Assert.False(ResMgr.UI_Cartain.gameObject.activeSelf);
		cam = Singleton<CamBinder>.Get.camBrain.transform;
		Assert.Equal(90f, Heading(Team.Get.player.transform));
		Assert.Equal(0f, Heading(cam));
		var at = Team.Get.player.transform.position;
		Input.SetKey(KeyCode.D, true); Engine.Run(30);
		Input.SetKey(KeyCode.D, false);
		// Moving more than one unit along x shows control came back after the load.
		Assert.True(Team.Get.player.transform.position.x > at.x + 1f);
	}
}
