/*
 * Tests for the role HUD and for how key, pad and touch input reach the player once a scene FSM
 * has handed over control. Start deletes and reboots a save folder, starts a Normal game and
 * returns the RolePanel transform. Run chains PlayMaker actions in a throwaway FSM. Key, Pad and
 * Touch each feed one input and advance one frame, and Cast reads which skill the player is
 * casting. Most tests run actions first, then give input and check the cast skill, the FSM's
 * active state or HUD objects, waiting in frames sized as if 60 make a second.
 */
using System.IO;
using System.Linq;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using XInputDotNetPure;
using Xunit;

// The HUD (RolePanel), the hand-over of control, keys and pad reaching the player, the input actions and the QTE, in the first scene.
public class HudTests {
	static Transform Start() {
		var save = Path.Combine(Path.GetTempPath(), "mujian-test-hud");
		// Deletes the folder first, so every test starts with no saves left by earlier runs.
		if(Directory.Exists(save)) Directory.Delete(save, true);
		Host.Boot(save);
		Host.NewGame("Normal");
		return ResMgr.UI_Role.transform;
	}

	// A scene FSM: the actions one after another, then Done; the event OK goes to the state OK.
	static PlayMakerFSM Run(params FsmStateAction[] actions) {
		var fsm = new GameObject("SceneFsm").AddComponent<PlayMakerFSM>();
		// Each state's FINISHED leads to the next state and the last one leads to Done. A test
		// reading "S0" or "S1" knows which action is still waiting.
		for(int i = 0; i < actions.Length; i++) fsm.Fsm.AddState("S" + i, actions[i]).AddTransition("FINISHED", i + 1 < actions.Length ? "S" + (i + 1) : "Done");
		fsm.Fsm.AddState("Done");
		fsm.Fsm.AddState("OK");
		fsm.Fsm.AddGlobalTransition("OK", "OK");
		Engine.Run(2);
		return fsm;
	}
	static FsmEvent E(string name) { return FsmEvent.GetFsmEvent(name); }
	/// <summary>
	/// Press lasts for this one tick only; a second Key call is a new press.
	/// </summary>
	static void Key(KeyCode k) { Input.Press(k); Engine.Tick(); }
	/// <summary>
	/// Sends pointer-down only, with no up or click. The buttons tested here must therefore act on
	/// the press.
	/// </summary>
	static void Touch(Transform button) { ExecuteEvents.Execute(button.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler); }
	static void Pad(bool a = false, bool x = false) {
		// Each call sets the whole pad state and runs a frame. A press-and-release is Pad(a: true)
		// followed by Pad(); a goes to the roll and x to the attack, as these tests use them.
		GamePad.SetState(PlayerIndex.One, new GamePadState(new GamePadButtons(a, false, x, false, false, false)));
		Engine.Tick();
	}
	/// <summary>
	/// Unity's bool test on curSkill gives null when no skill is being cast.
	/// </summary>
	static string Cast() { var s = Team.Get.player.curSkill; return s ? s.name : null; }
	static bool Shown(Transform role, string path) { return role.Find(path).gameObject.activeSelf; }

	[Fact]
	public void SceneHandsOverControlAndTheHudKeysAndPadReachThePlayer() {
		var role = Start();
		// The two events must be set before RPG_GetControl; with them, only PuGong, Roll and
		// Skill1 are expected to show.
		Run(new RPG_EventSet { eventID = TaskEvent.EventID.小翻滚锤击 }, new RPG_EventSet { eventID = TaskEvent.EventID.小巧招 }, new RPG_GetControl());
		Assert.True(ResMgr.manulCtrl);
		Assert.True(role.gameObject.activeInHierarchy);
		Assert.True(ResMgr.UI_JoyStick.gameObject.activeInHierarchy);
		Assert.Equal(new[] { true, true, true, false, false, false }, new[] { "PuGong", "Roll", "Skill1", "Skill2", "FaBao", "SiXiangYi" }.Select(n => Shown(role, n)));
		var p = Team.Get.player;
		// Integer division: with the 100 max HP used elsewhere this is 25, and the bar reads 0.25
		// after one frame.
		p.m_CurAttr.curHp = p.m_CurAttr.maxHp / 4;
		Engine.Tick();
		Assert.Equal(0.25f, role.Find("HpBar/Slider").GetComponent<Image>().fillAmount);
		Key(KeyCode.J);
		Assert.Equal("LS_PuGong1", Cast());
		Engine.Tick();
		// Pad press then release; the roll is expected to replace the attack that J started.
		Pad(a: true); Pad();
		Assert.Equal("LS_Roll", Cast());
		Run(new RPG_LeaveControl());
		Assert.False(ResMgr.manulCtrl);
		// The HUD and the joystick hide over the following frames, not at once.
		Engine.Run(40);
		Assert.False(role.gameObject.activeSelf);
		Assert.False(ResMgr.UI_JoyStick.gameObject.activeSelf);
		// Clears the last skill so the null below proves the key was ignored, not left over.
		p.curSkill = null;
		Key(KeyCode.J);
		Assert.Null(Cast());
	}

	[Fact]
	public void SkillWithoutEnoughSpShowsTheTipAndItsButtonWorksOnceSpIsThere() {
		var role = Start();
		Run(new RPG_EventSet { eventID = TaskEvent.EventID.小巧招 }, new RPG_GetControl());
		var skill1 = role.Find("Skill1/Button");
		// With no SP, the Skill1 key only writes the red warning on screen; touching the button
		// casts nothing either.
		Key(KeyCode.U);
		Assert.Contains("<color=red>剑意不足</color>", Host.Screen());
		Touch(skill1);
		Assert.Null(Cast());
		// 100 SP fills the bar to 1 and sets IsSPEnough, after which the same touch casts.
		Team.Get.player.m_JYTalent.AddSP(100);
		Engine.Tick();
		Assert.True(skill1.GetComponent<Button>().interactable);
		Assert.Equal(1f, role.Find("SpBar/Slider").GetComponent<Image>().fillAmount);
		Assert.True(role.Find("SpBar").GetComponent<Animator>().GetBool("IsSPEnough"));
		Touch(skill1);
		Assert.Equal("LS_Skill1", Cast());
	}

	[Theory]
	[InlineData(true, "OK")]
	[InlineData(false, "S1")] // a disabled button is not pressed: the QTE waits
	public void QtePanelSendsTheEventWhenItsButtonIsPressed(bool enabled, string state) {
		Start();
		var button = ResMgr.UI_QTE.transform.Find("Button");
		// The button is enabled or disabled before the QTE opens, so the disabled case tests a
		// panel that is already up.
		var fsm = Run(new RPG_ButtonEnable { buttonObject = new FsmGameObject { Value = button.gameObject }, bEnable = enabled }, new RPG_QTE { finishEvent = E("OK") });
		Assert.True(ResMgr.UI_QTE.gameObject.activeSelf);
		Touch(button);
		// The extra frame lets the event reach the FSM.
		Engine.Tick();
		Assert.Equal(state, fsm.ActiveStateName);
		Assert.Equal(!enabled, ResMgr.UI_QTE.gameObject.activeSelf);
	}

	[Theory]
	[InlineData(JoyHelper.Key.翻滚, KeyCode.K, "LS_Roll")]
	[InlineData(JoyHelper.Key.物品2, KeyCode.Alpha2, null)] // an empty drug slot
	public void WaitKeyLetsOnlyItsKeyThrough(JoyHelper.Key key, KeyCode code, string cast) {
		Start();
		var fsm = Run(new RPG_WaitKey { key = key, finishEvent = E("OK") });
		// While waiting, J is swallowed: the state stays S0 and nothing is cast.
		Key(KeyCode.J);
		Assert.Equal("S0", fsm.ActiveStateName);
		Assert.Null(Cast());
		Key(code);
		Assert.Equal("OK", fsm.ActiveStateName);
		Assert.Equal(cast, Cast());
		// Once the awaited key arrives, the filter on keys is reset, so other keys work again.
		Assert.Equal(JoyHelper.Key.None, JoyHelper.onlyKey);
	}

	// The roll (K) keeps 李朔 in Roll while it lasts: a dog's bite then reaches him but does not hurt, and the attack
	// key does nothing; at its end he is back in Idle, J casts again and the next bite hurts.
	[Fact]
	public void RollEndsAndTheAttackKeyCastsAgain() {
		Start();
		var p = Team.Get.player;
		// Placed 1.2 units ahead so the dog's bite lands during the roll.
		var dog = Object.Instantiate(Resources.Load<GameObject>("AI/YeGou")).GetComponent<Monster>();
		dog.transform.position = p.transform.position + p.transform.forward * 1.2f;
		Key(KeyCode.K);
		Engine.Tick();
		Assert.Equal("LS_Roll", Cast());
		Assert.Equal(AState.Roll, p.astate);
		// RunUntil gives up after 30 frames and returns false, failing the test rather than
		// hanging it.
		Assert.True(Engine.RunUntil(() => dog.astate == AState.Cast, 30));
		Engine.Run(2);
		Assert.True(dog.pugong1.ExistHurtObj(p.gameObject)); // the bite reached him
		Assert.Equal(100, p.curHP);
		Key(KeyCode.J);
		Assert.Equal("LS_Roll", Cast());
		// Waits up to 80 frames for the roll to end by itself.
		Assert.True(Engine.RunUntil(() => Cast() == null, 80));
		Assert.Equal(AState.Idle, p.astate);
		Assert.True(p.ani.GetCurrentAnimatorStateInfo(0).IsName("idle"));
		Key(KeyCode.J);
		Assert.Equal("LS_PuGong1", Cast());
		// The same dog must hurt him within 90 frames once he is out of the roll.
		Assert.True(Engine.RunUntil(() => p.curHP < 100, 90));
	}

	// A spike trap takes 李朔 to 20 of his 100 HP: the low-HP warning plays and the frames go on; 金创药 on key 1
	// takes him above a quarter again and the warning stops.
	[Fact]
	public void LowHpWarningPlaysBelowAQuarterAndStopsAboveIt() {
		Start();
		var p = Team.Get.player;
		var warn = ResMgr.UIRoot.Find("HpLow(Clone)").GetComponent<Animator>();
		var trap = new GameObject("Spikes");
		trap.transform.position = p.transform.position + p.transform.forward * 0.5f;
		trap.AddComponent<BoxCollider>().isTrigger = true;
		// Unity sends trigger events only if one of the two colliders has a Rigidbody; a kinematic
		// one keeps the trap still.
		trap.AddComponent<Rigidbody>().isKinematic = true;
		trap.AddComponent<PlayMakerFSM>().Fsm.AddState("Armed", new RPG_TrapDamage { trigger = TriggerType.OnTriggerEnter, collideTag = "Player", hurtType = RPG_TrapDamage.Type.HitBack,
			hitDistance = 2, damageHp = 80f, storeCollider = new FsmGameObject() });
		Engine.Run(60);
		Assert.Equal(20, p.curHP);
		Assert.True(warn.GetCurrentAnimatorStateInfo(0).IsName("Highlighted"));
		var jcy = ResMgr.QueryItem(10310001);
		Team.Get.bag.Add(jcy, 1, Bag.Resean.返包);
		Team.Get.drug.SetShortCut(0, jcy);
		Key(KeyCode.Alpha1);
		Engine.Run(2);
		// Above 25, a quarter of 100, the warning animator must have left Highlighted.
		Assert.True(p.curHP > 25);
		Assert.True(warn.GetCurrentAnimatorStateInfo(0).IsName("Disabled"));
	}

	[Fact]
	public void AnyKeySwallowsThePressThatGoesOn() {
		Start();
		var fsm = Run(new RPG_AnyKey { sendEvent = E("OK") });
		// The press moves the FSM to OK but is not passed on, so nothing is cast.
		Key(KeyCode.J);
		Assert.Equal("OK", fsm.ActiveStateName);
		Assert.Null(Cast());
		// One frame without the key ends the press, so the next J is fresh and casts.
		Engine.Tick();
		Key(KeyCode.J);
		Assert.Equal("LS_PuGong1", Cast());
	}

	[Fact]
	public void JoyBtnUpFiresWhenThePadButtonIsReleased() {
		Start();
		var fsm = Run(new RPG_JoyBtnUp { key = JoyHelper.Key.普攻, sendEvent = E("OK") });
		// Held across two frames the button still counts as down; only its release sends the
		// event.
		Pad(x: true); Pad(x: true);
		Assert.Equal("S0", fsm.ActiveStateName);
		Pad();
		Assert.Equal("OK", fsm.ActiveStateName);
	}

	[Theory]
	[InlineData(true, 0.3f, 0.7f)]
	[InlineData(false, 0f, 0f)] // vibration turned off in the settings
	public void JoyVibrationShakesThePadForItsDuration(bool on, float left, float right) {
		Start();
		// With the setting off, the motors stay at 0 even though the action asks for 0.3 and 0.7.
		ResMgr.joyVibration = on;
		Run(new RPG_JoyVibration { duration = 0.5f, leftMotorRange = 0.3f, rightMotorRange = 0.7f });
		GamePad.GetVibration(PlayerIndex.One, out float l, out float r);
		Assert.Equal((left, right), (l, r));
		// 40 frames outlast the 0.5 s duration, so the motors must be back at 0.
		Engine.Run(40);
		GamePad.GetVibration(PlayerIndex.One, out l, out r);
		Assert.Equal((0f, 0f), (l, r));
	}

	[Fact]
	public void SetContrlShowsThePanelButKeepsTheKeysAway() {
		var role = Start();
		Run(new RPG_LeaveControl());
		Engine.Run(40);
		Assert.False(role.gameObject.activeSelf);
		// joyContrl false with showPannel true brings the panel back while keys still reach no
		// one.
		Run(new SetContrl { joyContrl = false, showPannel = true, duration = 0.2f });
		Assert.True(role.gameObject.activeSelf);
		Key(KeyCode.J);
		Assert.Null(Cast());
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)] // closed without the stored panel: the game finds it
	public void InDoorMaskOpensFirstAndCloses(bool stored) {
		Start();
		var open = new RPG_MainOpen { pType = PanelType.室内遮罩, storeObject = new FsmGameObject("mask") };
		Run(open);
		var mask = open.storeObject.Value;
		Assert.True(mask.activeSelf);
		// Sibling index 0 makes the mask the first child of its parent, so it is drawn behind the
		// later ones.
		Assert.Equal(0, mask.transform.GetSiblingIndex());
		// UseVariable with no value passes no object, leaving RPG_MainClose to find the open mask
		// itself.
		Run(new RPG_MainClose { storeObject = stored ? new FsmGameObject { Value = mask } : new FsmGameObject { UseVariable = true } });
		Assert.False(mask.activeSelf);
	}

	[Theory]
	[InlineData(RPG_CloseCurtain.Type.覆盖全部, true, 100)]
	[InlineData(RPG_CloseCurtain.Type.仅覆盖场景, false, -100)]
	public void CurtainFadesToClearAndFinishesAtOnceOrWhenClear(RPG_CloseCurtain.Type over, bool imm, int order) {
		Start();
		var fsm = Run(new RPG_CloseCurtain { overType = over, isFinishImm = imm, fromColor = Color.black, duration = 1f });
		var c = ResMgr.UI_Cartain;
		Assert.Equal(order, c.GetComponent<Canvas>().sortingOrder);
		Assert.True(c.gameObject.activeSelf);
		// isFinishImm finishes at once; otherwise the FSM waits in S0 until the fade ends.
		Assert.Equal(imm ? "Done" : "S0", fsm.ActiveStateName);
		// 62 frames pass the 1 s fade, which must end at clear with the curtain hidden.
		Engine.Run(62);
		Assert.Equal("Done", fsm.ActiveStateName);
		Assert.Equal(Color.clear, c.GetComponent<Image>().color);
		Assert.False(c.gameObject.activeSelf);
	}

	[Fact]
	public void FriendBarsDangerMarkDrugsAndBuffIcons() {
		var role = Start();
		var xh = Object.Instantiate(ResMgr.QueryPlayerShow(2));
		// Joins the friend, keeps her in g_XiaoHui, and only then gives control.
		Run(new RPG_PlayerJoin { gameObject = new FsmGameObject { Value = xh }, m_Attr = new Role.CurAttr(), storeObject = new FsmGameObject("g_XiaoHui") }, new RPG_GetControl());
		var f = Team.Get.friend;
		Assert.Equal(f.data.Name, role.Find("FriendPanel/FriendName").GetComponent<Text>().text);
		var danger = role.Find("FriendPanel/FriendHpBar/Slider/FX_UI_FriendDanger").gameObject;
		Assert.False(danger.activeSelf);
		f.m_CurAttr.curHp = f.m_CurAttr.maxHp / 10;
		// The player at half and the friend at a tenth make the friend the lower one, which shows
		// the danger mark.
		Team.Get.player.m_CurAttr.curHp = Team.Get.player.m_CurAttr.maxHp / 2;
		Engine.Tick();
		Assert.True(danger.activeSelf);
		var jcy = ResMgr.QueryItem(10310001);
		Team.Get.bag.Add(jcy, 3, Bag.Resean.返包);
		Team.Get.drug.SetShortCut(0, jcy);
		int fhp = f.m_CurAttr.curHp, php = Team.Get.player.m_CurAttr.curHp;
		Key(KeyCode.Alpha1);
		Assert.True(f.m_CurAttr.curHp > fhp); // the drug goes to whoever is lower
		Assert.Equal(php, Team.Get.player.m_CurAttr.curHp);
		Assert.True(role.Find("FriendPanel/FriendHpBar/Slider/FX_UI_FriendHPDrug").gameObject.activeSelf);
		Key(KeyCode.Alpha1); // within the drug cool-down
		Assert.Equal(2, Team.Get.bag.ItemCount(10310001));
		Run(new RPG_AddBuffEx { gameObject = new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = new FsmGameObject { Value = Team.Get.player.gameObject } },
			buff = Resources.Load<Buffs.IBuffData>("Buffs/DamageUp"), duration = 10f });
		// One buff fills only the first icon slot, with that buff's sprite.
		Assert.True(Shown(role, "Buffs/Buff1"));
		Assert.Equal("DamageUp", role.Find("Buffs/Buff1").GetComponent<Image>().sprite.name);
		Assert.False(Shown(role, "Buffs/Buff2"));
	}

	[Fact]
	public void MeditationKeyAndPadTriggerSitAndStandWhileSittingRestoresHp() {
		Start();
		var p = Team.Get.player;
		Run(new RPG_AddBuffEx { gameObject = new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = new FsmGameObject { Value = p.gameObject } },
			m_BuffType = BuffType.永久buff, buff = Resources.Load<Buffs.IBuffData>("Buffs/DaZuo") });
		p.m_CurAttr.curHp = p.m_CurAttr.maxHp / 2;
		Engine.Run(30);
		// The permanent buff alone does nothing while he stands: HP stays at half.
		Assert.Equal(p.m_CurAttr.maxHp / 2, p.m_CurAttr.curHp);
		Key(KeyCode.R);
		Assert.True(p.ani.GetCurrentAnimatorStateInfo(0).IsName("dazuo"));
		Engine.Run(60);
		int hp = p.m_CurAttr.curHp;
		// A second of sitting restores about a twentieth of max HP, within one either way. With
		// 100 max HP that is 50 + 5, so 54 to 56.
		Assert.InRange(hp, p.m_CurAttr.maxHp / 2 + p.m_CurAttr.maxHp / 20 - 1, p.m_CurAttr.maxHp / 2 + p.m_CurAttr.maxHp / 20 + 1);
		// A negative trigger value then zero acts as a press and release that stands him up.
		Input.SetAxis("手柄扳机", -1f); Engine.Tick();
		Input.SetAxis("手柄扳机", 0f); Engine.Tick();
		Assert.True(p.ani.GetCurrentAnimatorStateInfo(0).IsName("idle"));
		Engine.Run(60);
		// Standing, the HP no longer rises.
		Assert.Equal(hp, p.m_CurAttr.curHp);
	}

	[Theory]
	[InlineData(true, "Opened", null)]
	[InlineData(false, "Wait", "LS_PuGong1")] // nothing to interact with: the attack key goes on to the player
	public void InteractionButtonReachesTheObjectBeforeTheAttackKey(bool registered, string state, string cast) {
		Start();
		var chest = new GameObject("Chest").AddComponent<PlayMakerFSM>();
		// Only the registered chest can receive PLAYER_JIAOHU, which the global transition turns
		// into Opened.
		if(registered) chest.Fsm.AddState("Reg", new RPG_InteractionObjectReg { gameObject = new FsmOwnerDefault() }).AddTransition("FINISHED", "Wait");
		chest.Fsm.AddState("Wait");
		chest.Fsm.AddState("Opened");
		chest.Fsm.AddGlobalTransition("PLAYER_JIAOHU", "Opened");
		Engine.Run(2);
		// The interaction input and J come in the same frame. The registered object takes the
		// press, and J casts only when nothing is registered.
		Input.Press("交互");
		Key(KeyCode.J);
		Assert.Equal(state, chest.ActiveStateName);
		Assert.Equal(cast, Cast());
	}

	[Fact]
	public void CompassShowsOnceItsEventIsSetAndTurnsWithTheCamera() {
		var role = Start();
		Assert.False(Shown(role, "SiXiangYi"));
		// The dial is offset from the camera's yaw by this angle.
		ResMgr.angleLuoPan = 15f;
		Run(new RPG_EventSet { eventID = TaskEvent.EventID.小罗盘显示 });
		Assert.True(Shown(role, "SiXiangYi"));
		float yaw = Camera.main.transform.eulerAngles.y;
		Input.SetKey(KeyCode.RightArrow, true); // the camera key turns the camera through JoyHelper.GetAxis
		Engine.Run(10);
		Input.SetKey(KeyCode.RightArrow, false);
		Engine.Tick();
		float turned = Camera.main.transform.eulerAngles.y;
		Assert.NotEqual(yaw, turned, 1);
		// The dial's z follows the yaw plus 15, wrapped to 360: a yaw of 350 gives 5.
		Assert.Equal((turned + 15f) % 360f, role.Find("SiXiangYi/Dir").eulerAngles.z, 2);
	}

	[Theory]
	[InlineData(true, true)]
	[InlineData(false, true)]  // the pad's left trigger
	[InlineData(true, false)]  // with the control taken away the key does nothing
	public void MapKeyOpensTheMap(bool key, bool control) {
		Start();
		if(!control) Run(new RPG_LeaveControl());
		if(key) Key(KeyCode.M);
		else { Input.SetAxis("手柄扳机", 1f); Engine.Tick(); Input.SetAxis("手柄扳机", 0f); }
		Engine.Run(2);
		Assert.Equal(control, ResMgr.UIRoot.GetComponentInChildren<UIF_Map>() != null);
		// An open map pauses the game with timeScale 0; with no map open it stays 1.
		Assert.Equal(control ? 0f : 1f, Time.timeScale);
	}
}
