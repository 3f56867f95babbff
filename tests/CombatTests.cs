using System.IO;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

// Skills, combat and damage in the first scene after the start: the HUD's keys cast 李朔's skills at monsters
// (the skill FSM's hit box reaches them through trigger events), and scene FSMs deal damage with the damage actions.
public class CombatTests {
	Player player;

	void Start() {
		Host.Boot(Path.Combine(Path.GetTempPath(), "mujian-test-combat"));
		Host.NewGame("Normal");
		Team.Get.OnGetCtrl(0.1f);
		Engine.Run(10);
		player = Team.Get.player;
		// Critical rate is zeroed so every expected HP below is exact; a random x1.5 roll would
		// break the sums.
		player.m_CurAttr.rateCritical = 0;
		player.transform.position = Vector3.zero;
		player.transform.rotation = Quaternion.identity;
	}

	// a 山魈 (level 1: 80 HP x1.5 on Normal, defence 6) facing away from the player
	static Monster Spawn(float x, float z) {
		var m = Object.Instantiate(Resources.Load<GameObject>("Monsters/ShanXiao")).GetComponent<Monster>();
		m.transform.position = new Vector3(x, 0, z);
		m.transform.rotation = Quaternion.identity;
		// One frame so the monster's own start-up runs before the test reads or changes it.
		Engine.Run(1);
		return m;
	}

	static void Key(KeyCode k, int frames) { Input.Press(k); Engine.Run(frames); }

	static PlayMakerFSM Run(FsmStateAction action) {
		var fsm = new GameObject("SceneFsm").AddComponent<PlayMakerFSM>();
		// A finished action moves the FSM to "Done", so ActiveStateName shows whether the action
		// finished within the frame run.
		fsm.Fsm.AddState("S", action).AddTransition("FINISHED", "Done");
		fsm.Fsm.AddState("Done");
		Engine.Run(1);
		return fsm;
	}

	[Fact]
	public void HudKeysCastTheComboAndTheSkillThatCostsSwordIntent() {
		Start();
		var m = Spawn(0, 1.5f);
		Key(KeyCode.J, 3);
		Assert.Equal("剑式·起", player.curSkill.m_SkillName);
		Key(KeyCode.J, 3);   // pressed during the first stroke: the second follows it
		Assert.True(Engine.RunUntil(() => player.curSkill && player.curSkill.m_SkillName == "剑式·承", 200));
		Assert.True(Engine.RunUntil(() => !player.curSkill, 200));
		// Worked example: 120 = 80 x1.5. The first stroke does 20 - 6 = 14, and 14 x1.2 = 16.8
		// lands as 16, so the fraction is dropped rather than rounded.
		Assert.Equal(120 - 14 - 16, m.curHP);   // (20 strength - 6 defence) x1, then x1.2
		Assert.Equal(10, player.m_JYTalent.SP);   // 5 剑意 for each stroke's first hit
		Assert.Equal(2, Team.Get.combo.hit);
		Assert.Equal("2", ResMgr.UI_Combo.transform.Find("Num").GetComponent<UnityEngine.UI.Text>().text);

		Key(KeyCode.U, 3);   // 纵横 costs 20
		Assert.Contains("剑意不足", Host.Screen());
		Assert.Null(player.curSkill);
		// 90 = 120 - 14 - 16: the refused cast did no damage.
		Assert.Equal(90, m.curHP);

		player.m_JYTalent.AddSP(20);
		Key(KeyCode.U, 3);
		Assert.Equal("纵横", player.curSkill.m_SkillName);
		// Worked example: 10 + 20 - 20 = 10, so the cost is taken as the cast starts.
		Assert.Equal(10, player.m_JYTalent.SP);
		Assert.True(Engine.RunUntil(() => !player.curSkill, 200));
		// 28 is twice the 14 of a plain stroke.
		Assert.Equal(90 - 28, m.curHP);
		Assert.True(player.skill.skill1.GetCD() < 1);   // cooling down for 3 s
	}

	// 李朔 strikes a biting 野狗 (AI/YeGou, ten times its HP to outlast the strokes) until a stroke staggers it mid-bite
	// (剑式's m_HurtState Hit: its 30% or the luck roll): the hurt FSM breaks the bite, its AI hears PLAYER_ONHIT and
	// waits, then it is back in Idle and bites again.
	[Fact]
	public void AHitBreaksAMonstersBiteAndItBitesAgainAfter() {
		Start();
		var dog = Object.Instantiate(Resources.Load<GameObject>("AI/YeGou")).GetComponent<Monster>();
		dog.m_OverData.m_HpFactor = 10f;
		dog.transform.position = new Vector3(0, 0, 1.2f);
		// Waits for the bite to be under way first, so that a later stroke can catch it mid-cast.
		Assert.True(Engine.RunUntil(() => dog.astate == AState.Cast, 30));
		bool broken() { return dog.astate == AState.Hit && dog.skillFsm.ActiveStateName == "Broken"; } // staggered mid-bite
		// The stagger is a chance per hit, so strokes repeat until one lands mid-bite; the 400 cap
		// keeps a dog that never staggers from hanging the test.
		for(int i = 0; i < 400 && !broken(); i++) Key(KeyCode.J, 5);
		Assert.True(broken());
		Assert.Null(dog.curSkill);
		Assert.Equal("Hurt", dog.aiFsm.ActiveStateName);
		Assert.True(Engine.RunUntil(() => dog.astate == AState.Idle, 150));
		Assert.True(Engine.RunUntil(() => dog.astate == AState.Cast, 30));
		Assert.Equal("Attack", dog.aiFsm.ActiveStateName);
	}

	// 纵横 hurts one target, 骤雨 up to three; a monster out of the hit box is not hurt
	[Theory]
	[InlineData(KeyCode.U, 1)]
	[InlineData(KeyCode.I, 3)]
	public void ASkillHurtsNoMoreThanItsTargetCount(KeyCode key, int hurt) {
		Start();
		// Four near ones, one more than the largest target count, so the count seen is the skill's
		// cap rather than how many stand in reach.
		var near = new[] { Spawn(-0.6f, 1.2f), Spawn(0, 1.5f), Spawn(0.6f, 1.2f), Spawn(0.3f, 1.8f) };
		var far = Spawn(0, 6);
		// Plenty of 剑意 so that neither skill is refused for its cost.
		player.m_JYTalent.AddSP(100);
		Key(key, 80);
		Assert.Equal(hurt, System.Array.FindAll(near, n => n.curHP < n.maxHP).Length);
		Assert.Equal(far.maxHP, far.curHP);
	}

	// RPG_SkillDamage run by an FSM on a given target: critical hits (x1.5) and back attacks (x2) raise the damage
	[Theory]
	[InlineData(false, false, 1f, 14)]
	[InlineData(true, false, 1f, 21)]
	[InlineData(false, true, 1f, 28)]
	[InlineData(true, true, 2f, 84)]
	public void CriticalAndBackHitsRaiseTheDamage(bool critical, bool back, float factor, int damage) {
		Start();
		var m = Spawn(0, 1.5f);
		player.m_CurAttr.rateCritical = critical ? 100 : 0;
		// The flags are assigned whole, not OR-ed, so any other bit the player had is dropped for
		// this hit.
		player.data.m_Bits = back ? ActorData.BitFlags.拥有背击能力 : ActorData.BitFlags.无;
		// hurtObject names the target directly, so this damage does not depend on where the
		// monster stands.
		Run(new RPG_SkillDamage { caster = player.gameObject, skill = player.skill.pugong, hurtObject = m.gameObject, rangType = RPG_SkillDamage.Type.全修正, dFactor = factor });
		// Cleared right after the hit so the back-attack bit applies to this one hit only.
		player.data.m_Bits = ActorData.BitFlags.无;
		// Worked example: 14 plain; 21 = 14 x1.5; 28 = 14 x2; 84 = 14 x2 (dFactor) x1.5 x2.
		Assert.Equal(120 - damage, m.curHP);
	}

	// the killing blow gives the team fighting experience and 炁; a dead monster takes no more damage
	[Fact]
	public void ADeadMonsterGivesExperienceAndQiAndTakesNoMoreHits() {
		Start();
		var m = Spawn(0, 1.5f);
		// 10 HP, so one 14-damage hit kills it: 10 - 14 = -4.
		m.m_curHp = 10;
		int exp = player.m_CurAttr.fightExp, qi = player.m_CurAttr.curQi;
		Run(new RPG_SkillDamage { caster = player.gameObject, skill = player.skill.pugong, hurtObject = m.gameObject, rangType = RPG_SkillDamage.Type.全修正, dFactor = 1 });
		Assert.True(m.IsDead());
		Assert.Equal(AState.Die, m.astate);
		Assert.Equal(exp + 12, player.m_CurAttr.fightExp);   // 10 x 1.25 for the same level
		// The 炁 arrives a couple of frames after the death, unlike the experience, which is
		// checked at once.
		Engine.Run(2);
		Assert.Equal(qi + 1, player.m_CurAttr.curQi);
		Run(new RPG_SkillDamage { caster = player.gameObject, skill = player.skill.pugong, hurtObject = m.gameObject, rangType = RPG_SkillDamage.Type.全修正, dFactor = 1 });
		// Still -4 after the second hit, and experience unchanged, so a dead monster is neither
		// hurt nor rewarded twice.
		Assert.Equal(-4, m.curHP);
		Assert.Equal(exp + 12, player.m_CurAttr.fightExp);
	}

	// a scene FSM kills the 山魈 without its death animation: it is gone and counts as dead
	[Fact]
	public void AMonsterKilledWithoutItsDeathAnimationIsDead() {
		Start();
		var m = Spawn(0, 1.5f);
		Run(new RPG_KillActor { targetObject = m.gameObject });
		// Deactivated rather than destroyed, so m can still be asked whether it is dead.
		Assert.False(m.gameObject.activeSelf);
		Assert.True(m.IsDead());
	}

	// RPG_DetectDamage says HIT only when it hurts the monster before the player; a skill hits it again after
	// RPG_SkillClearHurtSet, which, told not to, leaves the skill's first hit (and its 剑意) spent
	[Fact]
	public void DetectDamageSaysHitOnlyOnAHitAndAClearedHurtSetKeepsTheFirstHitSpent() {
		Start();
		var m = Spawn(0, 1.5f);
		string Detect(SkillNode skill, params FsmStateAction[] first) {
			var fsm = new GameObject("SceneFsm").AddComponent<PlayMakerFSM>();
			// HIT leads to "Hit" and FINISHED to "Done", so the state name after one frame tells
			// which one the action sent.
			fsm.Fsm.AddState("S", new System.Collections.Generic.List<FsmStateAction>(first) { new RPG_DetectDamage { caster = player.gameObject,
				collideTag = "Monster", skill = skill, everyFrame = false, hitEvent = FsmEvent.GetFsmEvent("HIT") } }.ToArray()).AddTransition("FINISHED", "Done").AddTransition("HIT", "Hit");
			fsm.Fsm.AddState("Done"); fsm.Fsm.AddState("Hit");
			Engine.Run(1);
			return fsm.ActiveStateName;
		}
		Assert.Equal("Done", Detect(null));   // 李朔 casts nothing: no hit
		Assert.Equal(120, m.curHP);
		Assert.Equal("Hit", Detect(player.skill.pugong));
		int hp = m.curHP; float sp = player.m_JYTalent.SP;
		Assert.True(hp < 120);
		// The clear runs before the detect in the same state, so the monster already hurt by
		// pugong can be hit again.
		Assert.Equal("Hit", Detect(player.skill.pugong, new RPG_SkillClearHurtSet { skill = player.skill.pugong, resetFirstHit = false }));
		Assert.True(m.curHP < hp);
		// 剑意 unchanged: with resetFirstHit false, the second hit is not a first hit.
		Assert.Equal(sp, player.m_JYTalent.SP);
	}

	// a scene FSM breaking the skill of a target variable that holds nothing goes on
	[Fact]
	public void SkillBreakOnAnEmptyTargetGoesOn() {
		Start();
		// The variable is never assigned, so it holds no GameObject.
		Assert.Equal("Done", Run(new RPG_SkillBreak { targetObject = new FsmGameObject("v_none") }).ActiveStateName);
	}

	// RPG_DotDamage: the 山魈 resists half of 肉体伤害 and none of 火焰伤害
	[Theory]
	[InlineData(DDType.肉体伤害, 7)]
	[InlineData(DDType.火焰伤害, 14)]
	public void DotDamageHonoursResistance(DDType type, int tick) {
		Start();
		var m = Spawn(0, 1.5f);
		Run(new RPG_DotDamage { caster = new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = player.gameObject }, target = m.gameObject, dot = 0.5f, ddType = type, fxHurt = new BPNode() });
		// The first tick lands on the frame the action starts.
		Assert.Equal(120 - tick, m.curHP);
		// 31 frames run past the next tick, so exactly two ticks have landed.
		Engine.Run(31);
		Assert.Equal(120 - 2 * tick, m.curHP);
	}

	// a scene FSM teaches 骤雨 and the 法宝 skill 镇妖 (cast with the 法宝 key for 2 灵力), then takes 镇妖 away
	[Fact]
	public void ScenesTeachAndTakeSkills() {
		Start();
		var m = Spawn(0, 1.5f);
		SkillNode zhouyu = (SkillNode)ResMgr.QuerySkill(1005), zhenyao = (SkillNode)ResMgr.QuerySkill(5001);
		var fsm = new GameObject("SceneFsm").AddComponent<PlayMakerFSM>();
		fsm.Fsm.Variables.Add(new FsmInt("lv"));
		// Check → NOT → Teach → Check → HAS → Level: after three frames in Level, the loop has
		// gone round exactly once.
		fsm.Fsm.AddState("Check", new RPG_SkillCheck { targetObject = player.gameObject, skill = zhouyu, trueEvent = FsmEvent.GetFsmEvent("HAS"), falseEvent = FsmEvent.GetFsmEvent("NOT") })
			.AddTransition("NOT", "Teach").AddTransition("HAS", "Level");
		fsm.Fsm.AddState("Teach", new RPG_GetSkill { gameObject = player.gameObject, skill = zhouyu, level = 2 }, new RPG_GetSkill { gameObject = player.gameObject, skill = zhenyao })
			.AddTransition("FINISHED", "Check");
		fsm.Fsm.AddState("Level", new RPG_QuerySkillLevel { targetObject = player.gameObject, skill = zhouyu, storeLevel = new FsmInt("lv") });
		Engine.Run(3);
		Assert.Equal("Level", fsm.ActiveStateName);
		Assert.Equal(2, fsm.Fsm.Variables.GetFsmInt("lv").Value);
		Assert.Contains("掌握 『<color=#eecc4e>镇妖</color>』", Host.Screen());
		Assert.Same(zhenyao, player.skill.fabaoSkill);
		Assert.True(ResMgr.UI_Role.transform.Find("FaBao").gameObject.activeSelf);

		Key(KeyCode.O, 3);   // 1 灵力 of 2
		Assert.Contains("灵力不足", Host.Screen());
		Assert.Equal(120, m.curHP);
		player.m_CurAttr.maxSpirituality = 3;
		player.m_CurAttr.curSpirituality = 3;
		Engine.Run(1);
		Key(KeyCode.O, 3);
		// 3 - 2 = 1; the upper bound leaves room for what flows back in the frames since.
		Assert.InRange(player.m_CurAttr.curSpirituality, 1f, 1.1f);   // 2 spent (it flows back slowly)
		Assert.True(Engine.RunUntil(() => !player.curSkill, 200));
		Assert.Equal(120 - 42, m.curHP);   // 14 x3

		Run(new RPG_LostSkill { gameObject = player.gameObject, skill = zhenyao });
		Engine.Run(1);
		Assert.Null(player.skill.fabaoSkill);
		Assert.False(ResMgr.UI_Role.transform.Find("FaBao").gameObject.activeSelf);
	}

	// without a skill to read, the state still goes on
	[Fact]
	public void GetFloatFromSkillFinishesWithoutASkill() {
		Start();
		Assert.Equal("Done", Run(new RPG_GetFloatFromSkill { targetObject = new FsmObject(), floatVar = new FsmFloat() }).ActiveStateName);
	}

	// a spike trap's trigger hurts what its tag names and throws it back; a player passing a monster trap is unhurt
	[Theory]
	[InlineData("Player", 15f, 0f, 85)]
	[InlineData("Player", 0f, 0.25f, 75)]
	[InlineData("Monster", 15f, 0f, 100)]
	public void TrapTriggerHurtsAndThrowsBack(string tag, float hp, float percent, int left) {
		Start();
		var trap = new GameObject("Spikes");
		// Just in front of the player at the origin; a throw-back moves the player past z = -0.5.
		trap.transform.position = new Vector3(0, 0, 0.5f);
		// A trigger only reports OnTriggerEnter when one of the pair has a Rigidbody, so the trap
		// gets a kinematic one.
		trap.AddComponent<BoxCollider>().isTrigger = true;
		trap.GetComponent<BoxCollider>().center = new Vector3(0, 1, 0);
		trap.AddComponent<Rigidbody>().isKinematic = true;
		var fsm = trap.AddComponent<PlayMakerFSM>();
		fsm.Fsm.AddState("Armed", new RPG_TrapDamage { trigger = TriggerType.OnTriggerEnter, collideTag = tag, hurtType = RPG_TrapDamage.Type.HitBack, hitDistance = 2,
			damageHp = hp > 0 ? hp : new FsmFloat { UseVariable = true }, damagePercent = percent, storeCollider = new FsmGameObject() });
		Engine.Run(30);
		// Worked example: 100 - 15 = 85; 100 x0.25 = 25 off, leaving 75; a Monster-tagged trap
		// leaves the player at 100.
		Assert.Equal(left, player.m_CurAttr.curHp);
		// The player is thrown back only when hurt.
		Assert.Equal(left < 100, player.transform.position.z < -0.5f);
	}
}
