using System.IO;
using Buffs;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

// Buffs and states: after the start, trap FSMs in the scene put the buffs of Resources/Buffs on the player.
public class BuffTests {
	static Player Start() {
		Host.Boot(Path.Combine(Path.GetTempPath(), "mujian-test-buff"));
		Host.NewGame("Normal");
		return Team.Get.player;
	}

	/// <summary>
	/// Names without a slash are looked up under Buffs/; a name with one, such as
	/// "BuffData/ZhongDu", is loaded from the Resources root as written.
	/// </summary>
	static IBuffData B(string path) { return Resources.Load<IBuffData>(path.Contains("/") ? path : "Buffs/" + path); }
	// a buff made as its asset would be (no effect nodes)
	static T New<T>(int id) where T : IBuffData { var b = ScriptableObject.CreateInstance<T>(); b.ID = id; b.m_effNodes = b.m_effLeaveNodes = new BPNode[0]; return b; }
	static SkillNode DianXue() { return Resources.Load<GameObject>("Buffs/DianXue").GetComponent<SkillNode>(); }
	static FsmEvent E(string name) { return FsmEvent.GetFsmEvent(name); }
	static FsmOwnerDefault Target() {
		// The name matches the variable Trap declares, so every action built with this aims at the
		// trap's target.
		return new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = new FsmGameObject("v_target") };
	}
	static RPG_AddBuffEx Add(string buff, float duration) { return new RPG_AddBuffEx { gameObject = Target(), buff = B(buff), duration = duration }; }
	static RPG_CheckBuff HasBuff(string buff) { return new RPG_CheckBuff { gameObject = Target(), m_Buff = B(buff), trueEvent = E("YES"), falseEvent = E("NO") }; }
	static string Cast(Player p) { return p.curSkill ? p.curSkill.name : null; }
	// a 野狗 by the player, facing him: it bites at once
	static Monster Dog(Player p) {
		var dog = Object.Instantiate(Resources.Load<GameObject>("AI/YeGou")).GetComponent<Monster>();
		dog.transform.position = p.transform.position + p.transform.forward * 1.2f;
		return dog;
	}
	static RPG_CheckBuffState HasState(params DBuffState[] states) {
		return new RPG_CheckBuffState { gameObject = Target(), states = states, trueEvent = E("YES"), falseEvent = E("NO") };
	}

	// A trap's FSM: on GO it runs the actions; FINISHED goes to Done, the events YES/NO/LESS/EQUAL/MORE to states of those names.
	static PlayMakerFSM Trap(GameObject target, params FsmStateAction[] actions) {
		var fsm = new GameObject("Trap").AddComponent<PlayMakerFSM>();
		// The v_ variables are the ones RPG_GetBuffCfg and RPG_GetActorParam write; their names
		// must match the ones those tests use.
		fsm.Fsm.Variables.Add(new FsmGameObject("v_target") { Value = target });
		fsm.Fsm.Variables.Add(new FsmObject("v_buff"));
		fsm.Fsm.Variables.Add(new FsmFloat("v_rate"));
		fsm.Fsm.Variables.Add(new FsmFloat("v_duration"));
		fsm.Fsm.Variables.Add(new FsmInt("v_hp"));
		// Idle is added first, so the FSM waits there and the actions run only on GO.
		fsm.Fsm.AddState("Idle");
		// An action list that finishes without sending any event leaves the trap in Done.
		var act = fsm.Fsm.AddState("Act", actions).AddTransition("FINISHED", "Done");
		// Each event has a state of its own name to stop in, so ActiveStateName tells which event
		// the actions sent.
		foreach(var e in new[] { "YES", "NO", "LESS", "EQUAL", "MORE" }) { act.AddTransition(e, e); fsm.Fsm.AddState(e); }
		fsm.Fsm.AddState("Done");
		fsm.Fsm.AddGlobalTransition("GO", "Act");
		// One frame starts the FSM in Idle before GO is sent.
		Engine.Run(1);
		// Callers read results straight after Trap returns, with no frame run, so the actions have
		// run by then.
		fsm.SendEvent("GO");
		return fsm;
	}

	// The scene gives the player control (the HUD shows), then a trap stuns him; the HUD shows the stun's icon,
	// not the hidden 真身, until the stun ends.
	[Fact]
	public void ATrapStunsThePlayerForItsDuration() {
		var p = Start();
		// 真身 goes on first, yet the stun takes Buff1 and Buff2 stays off, so a hidden buff takes
		// no icon slot.
		var trap = Trap(p.gameObject, Add("BuffData/ZhenShen", 1f), Add("XuanYun", 1f), HasState(DBuffState.眩晕));
		Engine.Run(1);
		var icons = Host.Panel<UIF_Role>().transform.Find("Buffs");
		Assert.Equal("YES", trap.ActiveStateName);
		Assert.Equal(AState.Stun, p.astate);
		Assert.True(p.ani.GetBool("stun"));
		Assert.Equal("XuanYun", icons.Find("Buff1").GetComponent<UnityEngine.UI.Image>().sprite.name);
		Assert.False(icons.Find("Buff2").gameObject.activeSelf);
		// K is the roll key; two frames let the input be read.
		Input.Press(KeyCode.K); Engine.Run(2);
		Assert.Null(Cast(p)); // no roll while stunned
		Engine.Run(70);
		// Empty also means the 1 s 真身 has left with the stun.
		Assert.Empty(p.m_Buffer.GetRTData());
		Assert.False(p.ani.GetBool("stun"));
		Assert.False(icons.Find("Buff1").gameObject.activeSelf);
		Assert.Equal(AState.Idle, p.astate);
		Input.Press(KeyCode.K); Engine.Run(2);
		Assert.Equal("LS_Roll", Cast(p));
	}

	// The amulet 清心佩 is immune to 昏睡: putting it on wakes the player, sleep does not land while it is worn, and does after.
	[Fact]
	public void AnAmuletAgainstSleepWakesThePlayerAndKeepsSleepOff() {
		var p = Start();
		Trap(p.gameObject, Add("HunShui", 10f));
		Trap(p.gameObject, new RPG_PutOn { gameObject = Target(), item = Resources.Load<ItemEquipData>("Buffs/QingXinPei") });
		Assert.False(p.m_Buffer.ContainSState(DBuffState.昏睡));
		// 眩晕 landing from the same trap shows the amulet blocks only 昏睡, not every buff.
		var trap = Trap(p.gameObject, Add("HunShui", 10f), Add("XuanYun", 10f), HasBuff("HunShui"));
		Assert.Equal("NO", trap.ActiveStateName);
		Assert.True(p.m_Buffer.ContainSState(DBuffState.眩晕));
		// Taking off the accessory slot removes the immunity.
		Team.Get.TakeOff(ItemEquipData.iSubType.饰品);
		Trap(p.gameObject, Add("HunShui", 10f));
		Assert.True(p.m_Buffer.ContainSState(DBuffState.昏睡));
	}

	// 中毒: 3 at once, then each second of the rest of 3 s, leaving 1 HP; 流血: 2 every 0.6 s; 回血: +5 at once and every 0.6 s.
	[Theory]
	[InlineData("BuffData/ZhongDu", 3f, 100, 94)]
	[InlineData("BuffData/ZhongDu", 3f, 2, 1)]
	[InlineData("LiuXue", 2f, 100, 94)]
	[InlineData("HYao", 2f, 50, 65)]
	public void HpChangesByTicks(string buff, float duration, int hp, int left) {
		var p = Start();
		p.m_CurAttr.curHp = hp;
		Trap(p.gameObject, Add(buff, duration));
		// The frame count is the duration at 60 frames a second plus 10, such as 190 frames for 3
		// s, so the buff has left by the check.
		Engine.Run((int)(duration * 60) + 10);
		Assert.Equal(left, p.curHP);
		Assert.Empty(p.m_Buffer.GetRTData());
	}

	// A dog bites the sleeping player at once and every 1.1 s: the bites in his first 1.6 s of sleep do not wake
	// him, the next one does; with the dog gone he is back in Idle and rolls.
	[Fact]
	public void SleepBreaksOnlyOnAHitAfterFallingAsleep() {
		var p = Start();
		Trap(p.gameObject, Add("HunShui", 10f));
		Assert.Equal(AState.Sleep, p.astate);
		var dog = Dog(p);
		float asleep = Time.time;
		Assert.True(Engine.RunUntil(() => p.curHP < 100, 30));
		// The second bite, 1.1 s (66 frames) later, must still leave him asleep.
		Assert.True(Engine.RunUntil(() => p.curHP < 98, 90));
		Assert.Equal(AState.Sleep, p.astate);
		Assert.True(p.m_Buffer.ContainSState(DBuffState.昏睡));
		Assert.True(Engine.RunUntil(() => !p.m_Buffer.ContainSState(DBuffState.昏睡), 120));
		// The third bite lands between 1.6 s and 3 s after falling asleep; the first two bites
		// come sooner.
		Assert.InRange(Time.time - asleep, 1.6f, 3f);
		// Each bite takes 2 HP, so three bites leave 94.
		Assert.Equal(94, p.curHP); // woken by the third bite
		// The dog is killed so that no further hit delays the return to Idle.
		Trap(dog.gameObject, new RPG_KillActor { targetObject = dog.gameObject });
		Assert.True(Engine.RunUntil(() => p.astate == AState.Idle, 150)); // after any hit reaction
		Input.Press(KeyCode.K); Engine.Run(2);
		Assert.Equal("LS_Roll", Cast(p));
	}

	// 麻痹 stuns at once and again every 3.6 s (the stun action starts over); its clock starts at the first 3.6 s, so
	// 10 s of it last 6.4; when it leaves he is back in Idle and rolls.
	[Fact]
	public void ParalysisStunsAgainEvery3Point6Seconds() {
		var p = Start();
		var trap = Trap(p.gameObject, Add("MaBi", 10f), new RPG_CheckRState { gameObject = Target(), m_State = AState.Stun, trueEvent = E("YES"), falseEvent = E("NO") });
		Assert.Equal("YES", trap.ActiveStateName);
		// 200 frames is 3.33 s, before the 3.6 s restart, so the stun clip has looped past its
		// third time.
		Engine.Run(200);
		Assert.True(p.ani.GetCurrentAnimatorStateInfo(0).normalizedTime > 3f);
		// 220 frames in all is past the 3.6 s (216 frame) restart, so the clip starts again and
		// the roll is ignored.
		Input.Press(KeyCode.K); Engine.Run(20);
		Assert.Null(Cast(p));
		Assert.True(p.ani.GetCurrentAnimatorStateInfo(0).IsName("stun"));
		Assert.True(p.ani.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.5f);
		Assert.Equal(AState.Stun, p.astate);
		// 370 frames is 6.17 s, still inside the 6.4 s that 10 s of 麻痹 last.
		Engine.Run(150);
		Assert.True(p.m_Buffer.ContainSState(DBuffState.麻痹));
		Assert.Equal(AState.Stun, p.astate);
		// 400 frames is 6.67 s, past 6.4 s.
		Engine.Run(30);
		Assert.False(p.m_Buffer.ContainSState(DBuffState.麻痹));
		Assert.Equal(AState.Idle, p.astate);
		Input.Press(KeyCode.K); Engine.Run(2);
		Assert.Equal("LS_Roll", Cast(p));
	}

	// Two control buffs at once: the one that leaves first (5 s of 麻痹 last 1.4) leaves the other's state; when both are gone
	// he is back in Idle and rolls.
	[Theory]
	[InlineData("MaBi", 5f, "XuanYun", 4f, AState.Stun)]
	[InlineData("HunShui", 6f, "XuanYun", 1f, AState.Sleep)]
	public void WhenOneOfTwoControlBuffsLeavesTheOtherHoldsItsState(string first, float d1, string second, float d2, AState state) {
		var p = Start();
		Trap(p.gameObject, Add(first, d1), Add(second, d2));
		// 100 frames is 1.67 s: 麻痹's 1.4 s, or 昏睡's partner of 1 s, is over, and only the longer
		// buff is left.
		Engine.Run(100);
		Assert.Single(p.m_Buffer.GetRTData());
		Assert.Equal(state, p.astate);
		Input.Press(KeyCode.K); Engine.Run(2);
		Assert.Null(Cast(p));
		// 400 frames covers the 6 s sleep of the second row, which runs from the same start.
		Assert.True(Engine.RunUntil(() => p.m_Buffer.GetRTData().Count == 0, 400));
		Assert.Equal(AState.Idle, p.astate);
		Input.Press(KeyCode.K); Engine.Run(2);
		Assert.Equal("LS_Roll", Cast(p));
	}

	// Defence +50%, speed x0.5, damage +20% while they last; 大增伤 shares 增伤's ID and replaces it.
	[Fact]
	public void AttributeBuffsChangeTheActorWhileTheyLast() {
		var p = Start();
		int def = p.def;
		Trap(p.gameObject, new RPG_AddBuff { gameObject = Target(), m_AttachedBuff = B("FangYu"), m_BuffDuration = 1f }, Add("MovingSpeed", 1f), Add("DamageUp", 1f));
		// Integer division: with def 15 this is 15 + 7 = 22.
		Assert.Equal(def + def / 2, p.def);
		Assert.Equal(0.5f, p.m_TempAttr.bfSpeed);
		Assert.Equal(20f, p.m_TempAttr.upDamage);
		Trap(p.gameObject, Add("DamageUpEx", 1f));
		// 50, not 70: the shared ID makes 大增伤 replace 增伤, not add to it.
		Assert.Equal(50f, p.m_TempAttr.upDamage);
		Engine.Run(70);
		Assert.Equal(def, p.def);
		Assert.Equal(1f, p.m_TempAttr.bfSpeed);
		Assert.Equal(0f, p.m_TempAttr.upDamage);
	}

	// 固步 in the 万仞 state slows the player to half and takes 30% off the hits, every frame it lasts.
	[Fact]
	public void GuBuInWanRenHoldsFromFrameToFrame() {
		var p = Start();
		var wanRen = New<BuffWanRen>(90001);
		var guBu = New<BuffGuBu>(90002); guBu.m_IgnoreDamage = 30;
		Trap(p.gameObject, new RPG_AddBuffEx { gameObject = Target(), buff = wanRen, duration = 5f }, new RPG_AddBuffEx { gameObject = Target(), buff = guBu, duration = 5f });
		// The check repeats over three frames, so the values must hold every frame, not just the
		// first.
		for(int i = 0; i < 3; i++) { Engine.Run(1); Assert.Equal((0.5f, 30f), (p.m_TempAttr.gbSpeed, p.m_TempAttr.ignoreHurt)); }
	}

	// A temporary stroke (厥阴 普攻) replaces 李朔's stroke while its buff lasts; when it leaves, his own is back.
	[Fact]
	public void ATemporaryStrokeLeavesWithItsBuff() {
		var p = Start();
		var temp = New<BuffTempSkill>(90003);
		temp.m_Skill = Resources.Load<GameObject>("Skills/LS_PuGong2").GetComponent<SkillNode>();
		Trap(p.gameObject, new RPG_AddBuffEx { gameObject = Target(), buff = temp, duration = 1f });
		Assert.Equal("剑式·承", p.skill.pugong.Name);
		Engine.Run(70);
		Assert.Equal("剑式·起", p.skill.pugong.Name);
	}

	// 防御Ex: the caster's defence x% on the target, a cut for a negative x, until it ends, though the caster is gone by then
	[Fact]
	public void ACastersDefenceBuffLastsItsTimeThoughTheCasterIsGone() {
		var p = Start();
		int def = p.def;
		var dog = Dog(p);
		var buff = New<BuffFangYuEx>(9901); buff.m_Factor = -50;
		Trap(p.gameObject, new RPG_AddBuffEx { gameObject = Target(), buff = buff, duration = 1f, caster = new FsmGameObject { Value = dog.gameObject } });
		// A factor of -50 takes half the dog's defence off, such as 5 for a dog with 10.
		Assert.Equal(def - dog.def / 2, p.def);
		Object.Destroy(dog.gameObject);
		Engine.Run(70);
		// The caster is already destroyed here, yet the full defence comes back.
		Assert.Equal(def, p.def);
	}

	// 极刃 drains SP while it lasts, and no longer once it has ended
	[Fact]
	public void JiRenDrainsSpOnlyWhileItLasts() {
		var p = Start();
		p.m_JYTalent.AddSP(p.m_JYTalent.SPMax);
		// 60 SP a second for 0.25 s is about 15 SP.
		var buff = New<BuffJiRen>(9902); buff.m_DecSPPerSecond = 60;
		Trap(p.gameObject, new RPG_AddBuffEx { gameObject = Target(), buff = buff, duration = 0.25f });
		Engine.Run(30);
		float sp = p.m_JYTalent.SP;
		// After 30 frames the drain of about 15 must show as more than 10.
		Assert.True(sp < p.m_JYTalent.SPMax - 10f);
		Engine.Run(30);
		// The buff ended 15 frames before the first reading, so the next 30 frames lose less than
		// 5.
		Assert.True(p.m_JYTalent.SP > sp - 5f);
	}

	[Fact]
	public void ALastingBuffStaysUntilRemoved() {
		var p = Start();
		int def = p.def;
		// As a 永久buff it ignores its 1 s duration; 300 frames is 5 s.
		Trap(p.gameObject, new RPG_AddBuffEx { gameObject = Target(), m_BuffType = BuffType.永久buff, buff = B("FangYu"), duration = 1f });
		Engine.Run(300);
		Assert.Equal(def + def / 2, p.def);
		// The removal must name the same BuffType the buff went on with.
		Trap(p.gameObject, new RPG_RemoveBuffEx { gameObject = Target(), m_BuffType = BuffType.永久buff, m_RemoveBuff = B("FangYu") });
		Assert.Equal(def, p.def);
	}

	// 八门 behind the player: facing it, 回春 heals 30% of 100 over 3 s in 0.6 s ticks (6 each); facing away it misses.
	[Theory]
	[InlineData(1f, 74)]
	[InlineData(-1f, 50)]
	public void BaMenHealsWhoIsInItsSector(float facing, int hp) {
		var p = Start();
		p.m_CurAttr.curHp = 50;
		var bamen = new GameObject("BaMen");
		// One unit behind the player; facing 1 points 八门 at him, facing -1 away.
		bamen.transform.position = p.transform.position - p.transform.forward;
		bamen.transform.forward = p.transform.forward * facing;
		Trap(bamen, new RPG_BaMenAddBuff { gameObject = Target(), collideTag = "Player", buff = B("HuiChunEx"), duration = 3f, buffRTParam = 100f });
		Engine.Run(190);
		// 74 is 50 plus four ticks of 6.
		Assert.Equal(hp, p.curHP);
	}

	// The skill 点穴毒掌 stuns and poisons (rate 100); control buffs do not land on an invincible (金钟) target.
	[Theory]
	[InlineData(false, true)]
	[InlineData(true, false)]
	public void ASkillStunsUnlessTheTargetIsInvincible(bool jinZhong, bool stunned) {
		var p = Start();
		if(jinZhong) Trap(p.gameObject, Add("JinZhong", 5f));
		var trap = Trap(p.gameObject, new RPG_ApplyBuffFromSkill { targetObject = p.gameObject, caster = p.gameObject, skill = DianXue() },
			HasBuff("BuffData/ZhongDu"));
		// The poison lands in both rows; only the control buffs are kept off by 金钟.
		Assert.Equal("YES", trap.ActiveStateName);
		trap = Trap(p.gameObject, HasState(DBuffState.麻痹, DBuffState.眩晕));
		Assert.Equal(stunned ? "YES" : "NO", trap.ActiveStateName);
	}

	// without a caster the trap puts none of the skill's buffs on and goes on
	[Fact]
	public void ASkillsBuffsWithoutACasterLeaveTheTrapGoingOn() {
		var p = Start();
		Assert.Equal("Done", Trap(p.gameObject, new RPG_ApplyBuffFromSkill { targetObject = p.gameObject, skill = DianXue() }).ActiveStateName);
		Assert.Empty(p.m_Buffer.GetRTData());
	}

	[Fact]
	public void GetBuffCfgReadsASkillsBuffForAddBuff() {
		var p = Start();
		var trap = Trap(p.gameObject, new RPG_GetBuffCfg { targetObject = DianXue(), index = 1, buff = new FsmObject("v_buff"), rate = new FsmFloat("v_rate"), duration = new FsmFloat("v_duration") },
			new RPG_AddBuffEx { gameObject = Target(), buff = new FsmObject("v_buff"), duration = new FsmFloat("v_duration") });
		Assert.Equal(100f, trap.FsmVariables.GetFsmFloat("v_rate").Value);
		Assert.Equal(3f, p.m_Buffer.BuffRunTimeData(B("BuffData/ZhongDu").ID).duration);
	}

	[Fact]
	public void RemoveAndClearTakeBuffsOff() {
		var p = Start();
		Trap(p.gameObject, Add("XuanYun", 9f), Add("MaBi", 9f), Add("DamageUpEx", 9f), Add("FangYu", 9f));
		// useSharedID lets DamageUp's ID take off 大增伤, which shares it.
		Trap(p.gameObject, new RPG_RemoveBuffEx { gameObject = Target(), m_RemoveBuff = B("DamageUp"), useSharedID = true },
			new RPG_RemoveBuff { gameObject = Target(), m_AttachedBuff = B("FangYu") },
			new RPG_ClearBuff { gameObject = Target(), m_State = DBuffState.眩晕 });
		// Only 麻痹 is left after these three removals.
		Assert.Single(p.m_Buffer.GetRTData());
		Trap(p.gameObject, new RPG_ClearBuffByState { gameObject = Target(), states = new[] { DBuffState.麻痹 } });
		Assert.Empty(p.m_Buffer.GetRTData());
	}

	[Theory]
	[InlineData(30, "LESS")]
	[InlineData(50, "EQUAL")]
	[InlineData(80, "MORE")]
	public void ActorParamsAreSetAddedAndCompared(int hp, string ev) {
		var p = Start();
		// Set to hp - 10, then 10 added, so the stored value is hp; with 100 max HP the ratio is
		// 0.3, 0.5 or 0.8 against 0.5.
		var trap = Trap(p.gameObject, new RPG_SetActorParam { gameObject = Target(), m_Type = ActorParamBase.Type.生命值, m_ParamValue = hp - 10 },
			new RPG_AddActorParam { gameObject = Target(), m_Type = ActorParamBase.Type.生命值, m_ParamValue = 10 },
			new RPG_GetActorParam { gameObject = Target(), m_Type = ActorParamBase.Type.生命值, intStore = new FsmInt("v_hp") },
			new RPG_CheckActorParam { gameObject = Target(), m_Type = ActorParamBase.Type.生命比, m_Param = 0.5f, lessThan = E("LESS"), equal = E("EQUAL"), greaterThan = E("MORE") });
		Assert.Equal(hp, trap.FsmVariables.GetFsmInt("v_hp").Value);
		Assert.Equal(ev, trap.ActiveStateName);
	}
}
