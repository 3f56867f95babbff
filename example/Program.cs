// Runs the start as a player would: the login menu, New Game, the Normal difficulty, the first scene.
using System;
using System.IO;
using UnityEngine;

static class Program {
	static void Main() {
		Console.OutputEncoding = System.Text.Encoding.UTF8;
		var save = Path.Combine(Path.GetTempPath(), "mujian-example");
		if(Directory.Exists(save)) Directory.Delete(save, true);
		Host.Boot(save);
		Engine.Run(60);
		Console.WriteLine("Login scene, the panels shown:\n" + Host.Screen());

		Console.WriteLine("Choosing 新游戏 (New Game)");
		Host.Click(Host.Panel<UIF_Login>().transform.Find("Menu/New").gameObject);
		Engine.Run(120);
		Console.WriteLine("The panels shown:\n" + Host.Screen());

		Console.WriteLine("Choosing Normal");
		Host.Click(Host.Panel<UIF_DCLevel>().transform.Find("Normal").gameObject);
		Engine.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 1, 600);
		Engine.Run(60);
		Console.WriteLine("Scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + ", the panels shown:\n" + Host.Screen());
		Console.WriteLine("The team:\n" + Host.TeamState());
	}
}
