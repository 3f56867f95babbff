using System.IO;
using System.Linq;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

// Music, sound effects and voices, played by FSMs in the first game scene after the start.
public class SoundTests {
	static void Start() {
		var save = Path.Combine(Path.GetTempPath(), "mujian-test-sound");
		if(Directory.Exists(save)) Directory.Delete(save, true);
		Host.Boot(save);
		// Music at 0.5 becomes -27.5 dB: decibels run from -60 at 0 to +5 at 1, so -60 + 0.5 × 65.
		PlayerPrefs.SetFloat("BMGVolue", 0.5f);
		Host.NewGame("Normal");
	}

	static PlayMakerFSM Run(params FsmStateAction[] actions) {
		var fsm = new GameObject("F").AddComponent<PlayMakerFSM>();
		// One frame runs actions that finish at once; an action that waits stays in its state.
		for(int i = 0; i < actions.Length; i++) fsm.Fsm.AddState("S" + i, actions[i]).AddTransition("FINISHED", i + 1 < actions.Length ? "S" + (i + 1) : "Done");
		fsm.Fsm.AddState("Done");
		Engine.Run(1);
		return fsm;
	}

	static FsmOwnerDefault Target(GameObject go) { return new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = go }; }

	/// <summary>
	/// PlayClipAtPoint creates a temporary object named "One shot audio" and destroys it when the
	/// clip ends.
	/// </summary>
	static AudioSource[] OneShots() { return Object.FindObjectsOfType<AudioSource>().Where(a => a.name == "One shot audio").ToArray(); }

	// the editor resets an action when it is added to a state
	static T Added<T>(T a) where T : FsmStateAction { a.Reset(); return a; }

	[Fact]
	public void MusicAmbienceAndEffectPlayInTheFirstScene() {
		Start();
		var player = Team.Get.player.gameObject;
		var fsm = Run(new RPG_BGMPlay { id = BGMData.ID.青隐镇狗叫, volume = 0.8f },
			new RPG_SEPlay { id = BGMData.ID.BGS_BuXuDao, volume = 0.5f, loop = true },
			new RPG_PlayAudioClip { gameObject = Target(player), clip = ResMgr.solidData.mapItemGet, volume = 1f });
		var sm = ResMgr.soundMgr;
		Assert.Equal("Done", fsm.Fsm.ActiveStateName);
		Assert.Equal(("青隐镇狗叫", 0.8f, true, true), (sm.bgm.clip.name, sm.bgm.volume, sm.bgm.loop, sm.bgm.isPlaying));
		Assert.Equal(("BGS_BuXuDao", 0.5f, true, true), (sm.sound.clip.name, sm.sound.volume, sm.sound.loop, sm.sound.isPlaying));
		Assert.Equal((BGMData.ID.青隐镇狗叫, BGMData.ID.BGS_BuXuDao), (ResMgr.bgmID, ResMgr.seID));
		Assert.Equal((sm.bmgMixer, sm.seMixer, sm.talkMixer), (sm.bgm.outputAudioMixerGroup, sm.sound.outputAudioMixerGroup, sm.talk.outputAudioMixerGroup));
		var shot = Assert.Single(OneShots());
		Assert.Equal((player.transform.position, sm.seMixer, 0f, "mapItemGet"), (shot.transform.position, shot.outputAudioMixerGroup, shot.spatialBlend, shot.clip.name));
		Assert.True(sm.bmgMixer.audioMixer.GetFloat("BMGVolue", out var db));
		Assert.Equal(-27.5f, db, 3);
		// After the one-shot clip ends its object is gone.
		Engine.Run(70);
		Assert.Empty(OneShots());
	}

	// a clip instead of an id plays that clip and clears the id kept for the record
	[Fact]
	public void MusicAndAmbienceByClipKeepNoId() {
		Start();
		var custom = new AudioClip { name = "Custom" };
		// The ids are set first so the plays by clip have something to clear.
		Run(new RPG_BGMPlay { id = BGMData.ID.紧张循环 }, new RPG_SEPlay { id = BGMData.ID.紧张循环 },
			new RPG_BGMPlay { audioClip = custom, volume = 1f }, new RPG_SEPlay { oneShotClip = custom, volume = 1f });
		var sm = ResMgr.soundMgr;
		Assert.Equal(("Custom", "Custom", BGMData.ID.无, BGMData.ID.无), (sm.bgm.clip.name, sm.sound.clip.name, ResMgr.bgmID, ResMgr.seID));
		Run(new RPG_SEStop());
		// Stopping the effects leaves the music playing.
		Assert.Equal((false, true), (sm.sound.isPlaying, sm.bgm.isPlaying));
	}

	[Fact]
	public void MusicFadesToTheNextAndOut() {
		Start();
		var bgm = ResMgr.soundMgr.bgm;
		// Over the one-second fade the old clip sinks first, then the new one rises to 0.6.
		Run(new RPG_BGMPlay { id = BGMData.ID.青隐镇诡异, volume = 1f }, new RPG_BGMPlay { id = BGMData.ID.危机浮现, volume = 0.6f, fadeIn = 1f });
		Engine.Run(15);
		Assert.Equal("青隐镇诡异", bgm.clip.name);
		Assert.InRange(bgm.volume, 0.2f, 0.8f);
		Engine.Run(30);
		Assert.Equal("危机浮现", bgm.clip.name);
		Assert.InRange(bgm.volume, 0.01f, 0.59f);
		Engine.Run(30);
		Assert.Equal(0.6f, bgm.volume, 3);
		Run(new RPG_BGMVolume { volume = 0.9f }, new RPG_BGMStop { fadeOut = 1f });
		// The volume is set at once; the stop then fades from 0.9.
		Assert.Equal(0.9f, bgm.volume, 1);
		Engine.Run(10);
		// The id outlasts the fade-out and is cleared only when it ends.
		Assert.Equal(BGMData.ID.危机浮现, ResMgr.bgmID);
		Engine.Run(30);
		Assert.Equal((0f, BGMData.ID.无), (bgm.volume, ResMgr.bgmID));
		// A stop without fade clears the id at once.
		Run(new RPG_BGMPlay { id = BGMData.ID.沉寂的夜晚, volume = 1f }, new RPG_BGMStop());
		Assert.Equal((false, BGMData.ID.无), (bgm.isPlaying, ResMgr.bgmID));
	}

	// the source's own clip or a one-shot clip: the state waits until it ends, then sends its event
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void AudioPlayWaitsForTheClip(bool oneShot) {
		Start();
		var src = new GameObject("Bell").AddComponent<AudioSource>();
		// A two-second clip: still in S0 after 60 frames, in "Rang" after 130.
		src.clip = new AudioClip { name = "bell", length = 2f };
		var a = Added(new AudioPlay());
		a.gameObject = Target(src.gameObject);
		a.volume = 0.4f;
		if(oneShot) a.oneShotClip = new AudioClip { name = "ding", length = 2f };
		a.finishedEvent = FsmEvent.GetFsmEvent("RANG");
		var fsm = Run(a);
		// Added after the FSM starts but long before the clip ends, so the event still finds its
		// transition.
		fsm.Fsm.GetState("S0").AddTransition("RANG", "Rang");
		fsm.Fsm.AddState("Rang");
		Engine.Run(60);
		Assert.Equal(("S0", true, ResMgr.soundMgr.seMixer, 0.4f), (fsm.Fsm.ActiveStateName, src.isPlaying, src.outputAudioMixerGroup, src.volume));
		Engine.Run(70);
		Assert.Equal(("Rang", false), (fsm.Fsm.ActiveStateName, src.isPlaying));
	}

	// RPG_AudioPlay: an actor plays the clip on its own source; an object without a clip plays its source
	[Fact]
	public void AudioPlayOnActorOrObject() {
		Start();
		var actor = Team.Get.player;
		var box = new GameObject("Box").AddComponent<AudioSource>();
		box.clip = new AudioClip { name = "creak" };
		Run(new RPG_AudioPlay { gameObject = Target(actor.gameObject), clip = new AudioClip { name = "shout" } }, new RPG_AudioPlay { gameObject = Target(box.gameObject) });
		Assert.Equal((true, ResMgr.soundMgr.seMixer, true), (actor.ads.isPlaying, actor.ads.outputAudioMixerGroup, box.isPlaying));
		Engine.Run(61);
		Assert.False(actor.ads.isPlaying);
	}

	// PlaySound at a point or at an object, RPG_PlayAudioClip in 3D: a one-shot object on the effects group
	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	[InlineData(2)]
	public void ClipPlaysAtAPoint(int how) {
		Start();
		var go = new GameObject("Npc");
		go.transform.position = new Vector3(1, 2, 3);
		var clip = new AudioClip { name = "hit" };
		var ps = Added(new PlaySound());
		ps.clip = clip;
		if(how == 0) ps.position = new Vector3(5, 0, 5);
		else ps.gameObject = Target(go);
		// 0 at a point, 1 at an object, 2 RPG_PlayAudioClip in 3D; all three give a fully 3D
		// one-shot on the effects group.
		Run(how < 2 ? ps : new RPG_PlayAudioClip { gameObject = Target(go), clip = clip, volume = 0.7f, m_3DEffect = true });
		var shot = Assert.Single(OneShots());
		Assert.Equal((how == 0 ? new Vector3(5, 0, 5) : go.transform.position, 1f, ResMgr.soundMgr.seMixer, "hit", true),
			(shot.transform.position, shot.spatialBlend, shot.outputAudioMixerGroup, shot.clip.name, shot.isPlaying));
	}

	// a state left without its clip (or its source) warns or just goes on, playing nothing
	[Fact]
	public void MissingClipOrSourcePlaysNothing() {
		Start();
		var warned = 0;
		// Counts only that warning text; two of the three states warn.
		Debug.logMessageReceived = (t, m) => { if(t == LogType.Warning && m.Contains("Missing Audio Clip!")) warned++; };
		var ps = Added(new PlaySound());
		ps.position = Vector3.zero;
		var ap = Added(new AudioPlay());
		ap.gameObject = Target(new GameObject("Mute"));
		var fsm = Run(ps, new RPG_PlayAudioClip { gameObject = new FsmOwnerDefault() }, ap);
		// Unhooked before the asserts so no later log is counted.
		Debug.logMessageReceived = null;
		Assert.Equal(("Done", 2), (fsm.Fsm.ActiveStateName, warned));
		Assert.Empty(OneShots());
	}

	// a talk line with a voice plays it at the camera on the talk group and cuts it when the player closes the talk
	[Fact]
	public void TalkVoicePlaysUntilTheTalkCloses() {
		Start();
		var fsm = Run(new RPG_Talk { id = 1001 });
		var voice = Assert.Single(OneShots());
		Assert.Equal(("main_1001", ResMgr.soundMgr.talkMixer, Camera.main.transform.position), (voice.clip.name, voice.outputAudioMixerGroup, voice.transform.position));
		// Two presses of 交互 end the talk.
		Input.Press("交互");
		Engine.Run(2);
		Input.Press("交互");
		Engine.Run(2);
		Assert.Equal("Done", fsm.Fsm.ActiveStateName);
		// The voice's object is destroyed when the talk closes.
		Assert.False(voice);
		Run(new RPG_Talk { id = 1004 });
		// Talk 1004 plays no voice.
		Assert.Empty(OneShots());
	}

	// the settings' volumes (0..1 in PlayerPrefs, defaults when unset) go to the one mixer in decibels, -60 to +5
	[Fact]
	public void SoundSettingsSetTheMixerInDecibels() {
		Start();
		PlayerPrefs.SetFloat("MasterVolue", 0f);
		PlayerPrefs.SetFloat("SEVolue", 0.2f);
		BaseFun.UpdateSoundSet();
		var mixer = ResMgr.soundMgr.talkMixer.audioMixer;
		Assert.Same(ResMgr.soundMgr.mainMixer.audioMixer, mixer);
		var got = new[] { "MasterVolue", "BMGVolue", "SEVolue", "TalkVolue" }.Select(p => { mixer.GetFloat(p, out var v); return v; });
		// Master 0 → -60, music 0.5 → -27.5, effects 0.2 → -60 + 13 = -47; talk unset → +5, i.e. a
		// default of 1.
		Assert.Equal(new[] { -60f, -27.5f, -47f, 5f }, got);
	}
}
