using System.IO;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

// Walking: while the player has control, the joystick panel hands the move keys (the current key plan) and the pad's
// stick to 李朔, turned to the camera's facing; releasing stops him.
public class WalkTests {
	/// <summary>
	/// Deletes the save folder of an earlier run, so each test begins a new game.
	/// </summary>
	static Player Start() {
		var save = Path.Combine(Path.GetTempPath(), "mujian-test-walk");
		if(Directory.Exists(save)) Directory.Delete(save, true);
		Host.Boot(save);
		Host.NewGame("Normal");
		return Team.Get.player;
	}
	static void Run(params FsmStateAction[] actions) {
		var fsm = new GameObject("SceneFsm").AddComponent<PlayMakerFSM>();
		for(int i = 0; i < actions.Length; i++) fsm.Fsm.AddState("S" + i, actions[i]).AddTransition("FINISHED", i + 1 < actions.Length ? "S" + (i + 1) : "Done");
		fsm.Fsm.AddState("Done");
		Engine.Run(2);
	}
	// holds a key for the frames, then lets it go; how far the player went, seen from the camera (right, forward)
	static Vector2 Hold(Player p, KeyCode key, int frames = 30) {
		var cam = Camera.main.transform;
		// right × up is the camera's facing laid flat on the ground, so the camera's pitch plays
		// no part.
		Vector3 from = p.transform.position, right = cam.right, fwd = Vector3.Cross(right, Vector3.up);
		Input.SetKey(key, true);
		Engine.Run(frames);
		Input.SetKey(key, false);
		// One frame after release so the stop has taken hold before the distance is measured.
		Engine.Run(1);
		var d = p.transform.position - from;
		return new Vector2(Vector3.Dot(d, right), Vector3.Dot(d, fwd));
	}
	static bool Anim(Player p, string name) { return p.ani.GetCurrentAnimatorStateInfo(0).IsName(name); }

	// A zone to the right of the camera's view that sends T when the current player walks into it.
	[Fact]
	public void HoldingAMoveKeyRunsThePlayerTheCamerasWayAndReleasingStopsHim() {
		var p = Start();
		var zone = new GameObject("Zone");
		// Two units to the camera's right, where holding D takes him.
		zone.transform.position = Camera.main.transform.right * 2f;
		zone.AddComponent<BoxCollider>().isTrigger = true;
		var fsm = zone.AddComponent<PlayMakerFSM>();
		fsm.Fsm.AddState("Wait", new RPG_TriggerEvent { trigger = TriggerType.OnTriggerEnter, collideTag = "Player", isMustCurPlayer = true, sendEvent = FsmEvent.GetFsmEvent("T") }).AddTransition("T", "T");
		fsm.Fsm.AddState("T");
		Engine.Run(1);
		Input.SetKey(KeyCode.D, true);
		Engine.Run(30);
		Assert.Equal(AState.Run, p.astate);
		Assert.True(Anim(p, "run"));
		Input.SetKey(KeyCode.D, false);
		Engine.Run(1);
		var at = p.transform.position;
		Assert.True(at.magnitude > 1f);
		Assert.Equal(AState.Idle, p.astate);
		Assert.True(Anim(p, "idle"));
		Assert.Equal("T", fsm.ActiveStateName);
		Engine.Run(10);
		// Ten more frames idle must leave him exactly where he stopped.
		Assert.Equal(at, p.transform.position);
		var d = Hold(p, KeyCode.D);
		// The move must follow the key's axis, with under 0.01 of drift on the other.
		Assert.True(d.x > 1f && Mathf.Abs(d.y) < 0.01f, d.ToString());
		d = Hold(p, KeyCode.W);
		Assert.True(d.y > 1f && Mathf.Abs(d.x) < 0.01f, d.ToString());
	}

	// the 输入 page rebinds 向左 to Q: Q moves him to the left, A no longer does
	[Fact]
	public void AReboundMoveKeyMovesThePlayerAndTheOldOneNoLonger() {
		var p = Start();
		Input.Press("UI菜单"); Engine.Run(2);
		Host.Click(Host.Panel<UIF_MainPanel>().transform.Find("Menu/系统").gameObject); Engine.Run(2);
		for(int i = 0; i < 3; i++) { Input.Press("UI后一页"); Engine.Run(2); }
		// Three page turns from 系统, then one step down; Tick moves single frames, so the stick is
		// read just once.
		Input.SetAxis("Vertical", -1); Engine.Tick(); Input.SetAxis("Vertical", 0); Engine.Tick();
		// Submit waits for the new key, which the press of Q gives.
		Input.Press("Submit"); Engine.Run(20);
		Input.Press(KeyCode.Q); Engine.Run(30);
		Input.Press("Cancel"); Engine.Run(2);
		Assert.True(ResMgr.manulCtrl);
		Assert.Equal(Vector2.zero, Hold(p, KeyCode.A));
		Assert.True(Hold(p, KeyCode.Q).x < -1f);
	}

	[Fact]
	public void ThePadsStickMovesThePlayer() {
		var p = Start();
		Input.SetAxis("Vertical", -0.8f);
		Engine.Run(30);
		Input.SetAxis("Vertical", 0f);
		Engine.Run(1);
		// The stick held back moves him against the camera's facing.
		Assert.True(Vector3.Dot(p.transform.position, Camera.main.transform.forward) < -1f);
		Assert.Equal(AState.Idle, p.astate);
	}

	[Fact]
	public void WithoutControlTheKeysMoveNobody() {
		var p = Start();
		Run(new RPG_LeaveControl());
		Assert.Equal(Vector2.zero, Hold(p, KeyCode.D));
		Assert.Equal(AState.Idle, p.astate);
	}

	// 打坐 (R with the meditation buff): a move key breaks the meditation through Player.funOnMoving, and he runs
	[Fact]
	public void MovingBreaksTheMeditation() {
		var p = Start();
		Run(new RPG_AddBuffEx { gameObject = new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = new FsmGameObject { Value = p.gameObject } },
			m_BuffType = BuffType.永久buff, buff = Resources.Load<Buffs.IBuffData>("Buffs/DaZuo") });
		// One frame is enough for R to start the meditation.
		Input.Press(KeyCode.R); Engine.Tick();
		Assert.True(Anim(p, "dazuo"));
		Input.SetKey(KeyCode.D, true); Engine.Run(10);
		Assert.True(Anim(p, "run"));
		Input.SetKey(KeyCode.D, false); Engine.Run(1);
		Assert.True(Anim(p, "idle"));
		Assert.True(p.transform.position.magnitude > 0.3f);
	}
}
