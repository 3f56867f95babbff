// Runs the start as a player would: the login menu, New Game, the Normal difficulty, the first scene.
using System;
using System.IO;

static class Program {
	static void Main() {
		Console.OutputEncoding = System.Text.Encoding.UTF8;
		var save = Path.Combine(Path.GetTempPath(), "mujian-example");
		if(Directory.Exists(save)) Directory.Delete(save, true);
		Host.Boot(save);
		Host.NewGame("Normal", Console.WriteLine);
	}
}
