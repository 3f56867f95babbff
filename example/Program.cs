// Runs the start as a player would: the login menu, New Game, the Normal difficulty, the first scene, a few steps.
using System;
using System.IO;

static class Program {
	static void Main() {
		Console.OutputEncoding = System.Text.Encoding.UTF8;
		var save = Path.Combine(Path.GetTempPath(), "mujian-example");
		if(Directory.Exists(save)) Directory.Delete(save, true);
		Host.Boot(save);
		Host.NewGame("Normal", Console.WriteLine);
		Console.WriteLine("Holding D (move right) for a second");
		UnityEngine.Input.SetKey(UnityEngine.KeyCode.D, true);
		UnityEngine.Engine.Run(60);
		UnityEngine.Input.SetKey(UnityEngine.KeyCode.D, false);
		UnityEngine.Engine.Run(1);
		Console.WriteLine("  李朔 at " + Team.Get.player.transform.position + ", " + Team.Get.player.astate);
	}
}
