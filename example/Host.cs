// The host of the start: does Unity's part (the scenes' objects, frames, a player's key and button presses) and no more.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host {
	/// The scenes in the build settings: 0 the login, 1 the first game scene, 2 the next one.
	public static readonly List<string> Scenes = new List<string> { "Login", "QingYinZhen", "JinDanMen" };
	/// The show id of the player 李朔 in PlayerMgr.
	public const int PlayerShowID = 1;
	/// The name that each game scene's FSM shows (RPG_SceneName), by build index.
	public static readonly string[] SceneNames = { null, "青隐镇", "金丹门" };

	/// Sets the paths and the scene list, and loads the Login scene.
	public static void Boot(string persistentDataPath) {
		Engine.Reset();
		ForgetDestroyed();
		ResMgr.escStack.Clear();
		ResMgr.isInit = false;
		CsvMgr.isInit = false;
		if(Application.dataPath == null) Application.dataPath = SourceAssets();
		Application.persistentDataPath = persistentDataPath;
		SceneManager.buildScenes = Scenes;
		SceneManager.sceneBuilder = BuildScene;
		SceneManager.LoadScene(0);
	}

	// a new run of the program: the game's static references to objects of the last run are gone
	static void ForgetDestroyed() {
		foreach(var t in typeof(ResMgr).Assembly.GetTypes())
			if(!t.ContainsGenericParameters)
				foreach(var f in t.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
					if(!f.IsLiteral && !f.IsInitOnly && typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) && f.GetValue(null) is UnityEngine.Object o && !o)
						f.SetValue(null, null);
	}

	// src/Assets beside this file's folder, for runs from an output folder outside the checkout
	static string SourceAssets([System.Runtime.CompilerServices.CallerFilePath] string file = "") {
		return System.IO.Path.GetFullPath(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(file), "..", "src", "Assets"));
	}

	/// What the scene files would hold.
	static void BuildScene(Scene scene) {
		var cam = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
		if(scene.buildIndex == 0) {
			new GameObject("LoginScene").AddComponent<LoginScene>();
			return;
		}
		cam.AddComponent<Cinemachine.CinemachineBrain>();
		cam.AddComponent<UnityStandardAssets.ImageEffects.MotionBlur>().shader = new Shader();
		cam.AddComponent<UnityStandardAssets.ImageEffects.DepthOfFieldDeprecated>().enabled = false;
		cam.AddComponent<UnityStandardAssets.ImageEffects.ScreenSpaceAmbientOcclusion>().enabled = false;
		cam.GetComponent<UnityStandardAssets.ImageEffects.MotionBlur>().enabled = false;
		new GameObject("FreeLook").AddComponent<Cinemachine.CinemachineFreeLook>();
		var story = new GameObject("StoryCam");
		story.SetActive(false);
		story.AddComponent<Cinemachine.CinemachineVirtualCamera>().Priority = 20;
		story.transform.position = new Vector3(0f, 10f, -10f);
		var ground = new GameObject("Ground") { layer = LayerMask.NameToLayer(LayerDef.TERRAIN) };
		ground.AddComponent<BoxCollider>().size = new Vector3(1000f, 1f, 1000f);
		ground.transform.position = new Vector3(0f, -0.5f, 0f);
		var dbg = new GameObject("DbgRoot");
		dbg.AddComponent<DbgRoot>();
		var map = new GameObject("Map").AddComponent<MapCfg>();
		map.transform.SetParent(dbg.transform);
		map.m_Sprite = Resources.Load<Sprite>("Map/" + scene.name);
		map.m_Origin = new GameObject("Origin").transform;      // 坐标定位: the corners the map image spans
		map.m_TopRight = new GameObject("TopRight").transform;
		map.m_Origin.SetParent(map.transform);
		map.m_TopRight.SetParent(map.transform);
		map.m_Origin.position = new Vector3(-100f, 0f, -100f);
		map.m_TopRight.position = new Vector3(100f, 0f, 100f);
		if(scene.buildIndex == 2) {
			var entry = new GameObject("FromQYZ").transform;
			entry.SetParent(new GameObject("Points").transform);
			entry.SetPositionAndRotation(new Vector3(30f, 0f, 40f), Quaternion.Euler(0f, 90f, 0f));
		}
		var fsm = new GameObject("SceneFsm").AddComponent<PlayMakerFSM>();
		fsm.Fsm.AddState("Curtain", new RPG_CloseCurtain()).AddTransition("FINISHED", "Name");
		var name = fsm.Fsm.AddState("Name", new RPG_SceneName { name = SceneNames[scene.buildIndex], location = "" });
		if(Team.Get.player) return;   // a loaded record or a transport brings the team along
		var player = UnityEngine.Object.Instantiate(ResMgr.QueryPlayerShow(PlayerShowID));
		player.name = "Player";
		fsm.Fsm.AddState("Join", new RPG_PlayerJoin {
			gameObject = new FsmGameObject { Value = player },
			m_Attr = new Role.CurAttr(),
			storeObject = new FsmGameObject("g_LiShuo"),
			bShowTip = false
		}, new RPG_RefrashVar()).AddTransition("FINISHED", "Curtain");   // the scene's globals: g_CurPlayer
		fsm.Fsm.StartState = "Join";
		name.AddTransition("FINISHED", "Control");
		fsm.Fsm.AddState("Control", new RPG_GetControl());
	}

	/// New Game on the login panel, then the difficulty button (Easy, Normal, Hard, Inferno), until scene 1 runs.
	public static void NewGame(string difficulty, Action<string> show = null) {
		Engine.Run(60);
		show?.Invoke("Login scene, the panels shown:\n" + Screen() + "Choosing 新游戏 (New Game)");
		Click(Panel<UIF_Login>().transform.Find("Menu/New").gameObject);
		Engine.Run(120);
		show?.Invoke("The panels shown:\n" + Screen() + "Choosing " + difficulty);
		Click(Panel<UIF_DCLevel>().transform.Find(difficulty).gameObject);
		Engine.RunUntil(() => SceneManager.GetActiveScene().buildIndex == 1, 600);
		Engine.Run(60);
		show?.Invoke("Scene " + SceneManager.GetActiveScene().name + ", the panels shown:\n" + Screen() + "The team:\n" + TeamState());
	}

	/// Presses a button as a player would (the pointer click reaches the Button and any listener on it).
	public static void Click(GameObject button) {
		ExecuteEvents.Execute(button, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
	}

	/// Finds an active panel under the UI root by its script.
	public static T Panel<T>() where T : Component { return ResMgr.UIRoot.GetComponentInChildren<T>(); }

	/// The active panels under the UI root (those with texts, and the HUD's) and their texts.
	public static string Screen() {
		var sb = new StringBuilder();
		foreach(Transform p in ResMgr.UIRoot) {
			if(!p.gameObject.activeInHierarchy) continue;
			var texts = p.GetComponentsInChildren<Text>().Select(t => t.text).Where(t => !string.IsNullOrEmpty(t)).ToList();
			if(texts.Count == 0 && !p.GetComponents<MonoBehaviour>().Any(c => c.GetType().Name.StartsWith("UIF_"))) continue;
			sb.AppendLine("  [" + p.name + "] " + string.Join(" | ", texts));
		}
		return sb.ToString();
	}

	/// The team as its menu page would show it.
	public static string TeamState() {
		var team = Team.Get;
		var sb = new StringBuilder();
		sb.AppendLine("  difficulty: " + ResMgr.difficulty + ", the player in control: " + (ResMgr.manulCtrl ? "yes" : "no"));
		if(team.player) sb.AppendLine("  player: " + team.player.data.Name + " HP " + team.player.m_CurAttr.curHp + "/" + team.player.m_CurAttr.maxHp);
		if(team.friend) sb.AppendLine("  friend: " + team.friend.data.Name + " HP " + team.friend.m_CurAttr.curHp + "/" + team.friend.m_CurAttr.maxHp);
		return sb.ToString();
	}
}
