using System.IO;
using UnityEngine;
using Xunit;

// The start as the example runs it: login, New Game, a difficulty, the first scene with the player in the team.
public class StartTests {
	[Fact]
	public void NewGameOnNormalPutsThePlayerInTheTeam() {
		Host.Boot(Path.Combine(Path.GetTempPath(), "mujian-test-start"));
		Host.NewGame("Normal");
		Assert.Equal(1, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
		Assert.Equal(DC.Normal, ResMgr.difficulty);
		var p = Team.Get.player;
		Assert.True(p);
		Assert.Equal("李朔", p.data.Name);
		Assert.True(p.m_CurAttr.maxHp > 0);
		Assert.Equal(p.m_CurAttr.maxHp, p.m_CurAttr.curHp);
	}
}
