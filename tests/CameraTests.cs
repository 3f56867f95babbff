/*
 * These tests boot a host into a temp folder, start a new game, and keep the main camera, the
 * free-look camera, the story camera and the player for checks. Run chains story actions into FSM
 * states so that each FINISHED event moves to the next state and the last one moves to Done. Each
 * test calls Start first, then steps frames with Engine.Run and checks the camera, effects,
 * materials and layers the actions leave behind. Prop, On and Run build the targets and owners
 * these actions need.
 */
using System.IO;
using ActionSP;
using Cinemachine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

// Camera and visual effect actions, run by a story FSM in the first game scene after the start.
public class CameraTests {
	/// <summary>
	/// These fields are only set by Start, so every test must call Start before it reads them.
	/// </summary>
	Camera main;
	CinemachineFreeLook free;
	CinemachineVirtualCamera story;
	Player player;

	// The start: scene 1 holds the main camera with its image effects, the free look and a story camera.
	void Start() {
		Host.Boot(Path.Combine(Path.GetTempPath(), "mujian-test-camera"));
		Host.NewGame("Normal");
		player = Team.Get.player;
		main = Camera.main;
		free = Object.FindObjectOfType<CinemachineFreeLook>();
		// This needs a root object named StoryCam in the active scene, because Array.Find returns
		// null when there is none and the GetComponent call would then throw.
		story = System.Array.Find(UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects(), g => g.name == "StoryCam").GetComponent<CinemachineVirtualCamera>();
		Engine.Run(2);
	}

	// a scene prop with a mesh and its two materials
	static Renderer Prop(string name) {
		// The prop's two material names, name+"A" (textured) and name+"B", are what
		// RemoveMaterialDropsTheIndexedOne and MatReplace's texture check rely on.
		var r = new GameObject(name).AddComponent<SkinnedMeshRenderer>();
		r.sharedMesh = new Mesh();
		r.sharedMaterials = new[] { new Material { name = name + "A", mainTexture = new Texture() }, new Material { name = name + "B" } };
		return r;
	}

	/// <summary>
	/// Three actions give S0→S1→S2→Done. The single frame lets actions that finish at once pass
	/// through, so the caller can read ActiveStateName to see where the chain stopped.
	/// </summary>
	static PlayMakerFSM Run(GameObject owner, params FsmStateAction[] actions) {
		var fsm = owner.AddComponent<PlayMakerFSM>();
		for(int i = 0; i < actions.Length; i++) fsm.Fsm.AddState("S" + i, actions[i]).AddTransition("FINISHED", i + 1 < actions.Length ? "S" + (i + 1) : "Done");
		fsm.Fsm.AddState("Done");
		Engine.Run(1);
		return fsm;
	}
	static PlayMakerFSM Run(params FsmStateAction[] actions) { return Run(new GameObject("StoryFsm"), actions); }

	/// <summary>
	/// SpecifyGameObject makes the action work on the given object rather than on the FSM's owner;
	/// On(null) is how MistakesChangeNothing passes a missing target.
	/// </summary>
	static FsmOwnerDefault On(GameObject go) { return new FsmOwnerDefault { OwnerOption = OwnerDefaultOption.SpecifyGameObject, GameObject = go }; }

	[Fact]
	public void StoryFsmTakesTheCameraAndGivesItBack() {
		Start();
		Assert.Same(player.myTr, free.Follow);   // the scene hands the camera to the player
		var far = new GameObject("FarCam").AddComponent<Camera>();
		var owner = new GameObject("StoryFsm");
		// The owner carries an SP_CamParam with far plane 80, for the RPG_CamParam step that later
		// targets the far camera.
		owner.AddComponent<SP_CamParam>().m_FarPlane = 80;
		var fsm = Run(owner, new RPG_SetVCamParam { vcam = free, camCtrl = false },
			new RPG_BrainParam { m_Style = CinemachineBlendDefinition.Style.Linear, m_Duration = 0.5f },
			new RPG_CutToVCamera { cameraObj = story.gameObject },
			new RPG_SetCamParam { targetObject = main.gameObject, lightColor = new Color(0, 0, 0, 1), farPlane = 200 },
			new RPG_CamParam { targetObject = far.gameObject },
			new RPG_CamCullPlane { targetObject = far.gameObject, far = 90 },
			new RPG_SkyboxColor { color = new Color(1, 0.5f, 0, 1) },
			new RPG_SkyboxRotate { rotateAngle = 45 });
		// The position is sampled partway through, so the next checks can prove the cut blended
		// over frames and did not jump.
		Engine.Run(15);
		var mid = main.transform.position;
		Engine.Run(25);
		Assert.Equal("Done", fsm.Fsm.ActiveStateName);
		Assert.NotEqual(mid, main.transform.position);
		Assert.Equal(story.transform.position, main.transform.position);
		Assert.Equal((CameraClearFlags.SolidColor, new Color(0, 0, 0, 1), 200f), (main.clearFlags, main.backgroundColor, main.farClipPlane));
		// RPG_CamCullPlane runs after RPG_CamParam, so its far plane of 90 is the one that stays.
		Assert.Equal((CameraClearFlags.Color, 90f), (far.clearFlags, far.farClipPlane));
		Assert.Equal(new Color(1, 0.5f, 0, 1), RenderSettings.skybox.GetColor("_Tint"));
		Assert.Equal(45, RenderSettings.skybox.GetFloat("_Rotation"));

		// back to the free look: the arrow keys turn it only once RPG_BindCam gives the camera back to the player
		Run(new RPG_DisableVCamera { cameraObj = story.gameObject }, new RPG_SetVCamParam { vcam = free, xAxis = 45f, yAxis = 0.8f });
		Input.SetKey(KeyCode.RightArrow, true);
		Engine.Run(6);
		// Six frames of held right arrow leave the axes at the values just set, because axis input
		// is not yet bound.
		Assert.Equal((45f, 0.8f), (free.m_XAxis.Value, free.m_YAxis.Value));
		Run(new RPG_BindCam { activeAxisInput = true });
		Engine.Run(5);
		Input.SetKey(KeyCode.RightArrow, false);
		// With input bound, five frames of held right arrow move X from 45 to about 75, within
		// 0.5.
		Assert.Equal(75f, free.m_XAxis.Value, 0.5f);
		Assert.Same(player.myTr, free.Follow);
		Assert.Same(player.bpFocal, free.LookAt);
		Engine.Run(30);
		// After 30 frames the main camera sits at the free look's position and, per the next
		// check, within 5 units of the player.
		Assert.Equal(free.transform.position, main.transform.position);
		Assert.True(Vector3.Distance(player.myTr.position, main.transform.position) < 5);
	}

	[Theory]
	[InlineData(CEType.黑白, true)]
	[InlineData(CEType.回忆, true)]
	[InlineData(CEType.真瞳, true)]
	[InlineData(CEType.速度线, true)]
	[InlineData(CEType.运动模糊, false)]
	[InlineData(CEType.景深, false)]
	[InlineData(CEType.AO, false)]
	public void EffectsComeOnAndGoOff(CEType type, bool removed) {
		Start();
		Camera ui = ResMgr.UICam;
		// Types 黑白, 回忆 and 真瞳 are checked on the UI camera and 速度线 as a UIRoot child, where ?.
		// gives null if it is missing. 运动模糊 and 景深 are checked on the main camera, and AO falls to
		// the default arm.
		System.Func<Object> effect = () => type switch {
			CEType.黑白 => ui.GetComponent<Grayscale>(), CEType.回忆 => ui.GetComponent<SepiaTone>(), CEType.真瞳 => ui.GetComponent<SP_ZhenTong>(),
			CEType.速度线 => ResMgr.UIRoot.Find("OTE_SpeedLine")?.gameObject, CEType.运动模糊 => main.GetComponent<MotionBlur>(),
			CEType.景深 => main.GetComponent<DepthOfFieldDeprecated>(), _ => main.GetComponent<ScreenSpaceAmbientOcclusion>() };
		var fsm = Run(new RPG_EnableCamEffect { camEffect = type, e_Shader = new Shader() });
		Engine.Run(40);
		Assert.Equal("Done", fsm.Fsm.ActiveStateName);
		// A Behaviour must be enabled; anything else, like the speed-line GameObject, only has to
		// exist, by Unity's bool conversion.
		Assert.True(effect() is Behaviour b ? b.enabled : effect());
		Run(new RPG_DisableCamEffect { camEffect = type });
		Engine.Run(40);
		// Types marked removed must be gone or destroyed; the rest stay attached but disabled.
		if(removed) Assert.False(effect());
		else Assert.False(((Behaviour)effect()).enabled);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void CamFadeHandsTheViewToTheOtherCamera(bool finishImm) {
		Start();
		var to = new GameObject("ToCam").AddComponent<Camera>();
		to.fieldOfView = 40;
		main.fieldOfView = 70;
		int layer = player.gameObject.layer;
		var fsm = Run(new RPG_CamFade { fromCam = main, toCam = to, mat = new Material(), keepObjs = new FsmGameObject[] { player.gameObject }, duration = 0.5f, delaydisapear = 0.2f, isFinishImm = finishImm });
		// isFinishImm lets the state end in its first frame; otherwise it waits in S0 while the
		// fade plays.
		Assert.Equal(finishImm ? "Done" : "S0", fsm.Fsm.ActiveStateName);
		// The target camera takes the source's field of view (70) during the fade, and 133 checks
		// that its own 40 comes back.
		Assert.Equal(70, to.fieldOfView);
		Assert.NotNull(to.targetTexture);
		Assert.Equal(LayerDef.iCAMFADEKEEP, player.bpFocal.gameObject.layer);
		// Index 1 is the extra child camera that the fade adds under main; 135 checks it is gone
		// afterwards.
		Assert.Equal(LayerDef.mCamFadeKeep, main.GetComponentsInChildren<Camera>()[1].cullingMask);
		Engine.Run(31);
		Assert.Equal("Done", fsm.Fsm.ActiveStateName);
		Engine.Run(15);
		// After the fade, the field of view, target texture and bpFocal's layer are all back as
		// they were.
		Assert.Equal((40f, (RenderTexture)null, layer), (to.fieldOfView, to.targetTexture, player.bpFocal.gameObject.layer));
		Assert.False(main.GetComponent<SP_CamFade>());
		Assert.Single(main.GetComponentsInChildren<Camera>());
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void RestoreFreeVCamReturnsToThePlayersCamera(bool destroySource) {
		Start();
		story.gameObject.SetActive(true);
		Engine.Run(2);
		var fsm = Run(new RPG_RestoreFreeVCam { sourceVCam = story, destFreeVCam = free, follow = player.gameObject, lookAt = player.bpFocal.gameObject, xAxis = 30f, yAxis = 0.2f, destroySourceVCam = destroySource });
		Engine.Run(3);
		// The story camera's priority is expected to drop to 20 once the free look is restored.
		Assert.Equal((30f, 0.2f, 20), (free.m_XAxis.Value, free.m_YAxis.Value, story.Priority));
		Assert.Same(player.myTr, free.Follow);
		// When destroySource is set, the story camera is reparented under SourceVCamParent before
		// it goes.
		Assert.Equal(destroySource ? "SourceVCamParent" : null, story.transform.parent?.name);
		player.myTr.position += new Vector3(3, 0, 0);
		Engine.Run(1);
		// That parent tracks the player, so moving the player 3 units moves it in the next frame.
		if(destroySource) Assert.Equal(player.myTr.position, story.transform.parent.position);
		Engine.Run(120);
		Assert.Equal("Done", fsm.Fsm.ActiveStateName);
		// (bool) uses Unity's liveness check, so it is false once the story camera is destroyed.
		Assert.Equal(!destroySource, (bool)story);
	}

	// with no one to follow, the free look still comes back and the story camera is still destroyed
	[Fact]
	public void RestoreFreeVCamWithoutAFollowTargetStillEnds() {
		Start();
		story.gameObject.SetActive(true);
		Engine.Run(2);
		var fsm = Run(new RPG_RestoreFreeVCam { sourceVCam = story, destFreeVCam = free, follow = new FsmGameObject() });
		Engine.Run(150);
		Assert.Equal("Done", fsm.Fsm.ActiveStateName);
		Assert.Null(free.Follow);
		Assert.False(story);
	}

	[Theory]
	[InlineData(RPG_MatReplace.FadeDir.淡入, false, 0f, 1f)]
	[InlineData(RPG_MatReplace.FadeDir.淡出, false, 1f, 0f)]
	[InlineData(RPG_MatReplace.FadeDir.淡入, true, 0f, 1f)]
	public void MatReplaceFadesAndRestores(RPG_MatReplace.FadeDir dir, bool colours, float from, float to) {
		Start();
		var a = Prop("Rock");
		var b = Prop("Tree");
		// Reading Renderer.material makes a per-renderer instance; 193 checks that this instance
		// is put back after the fade.
		var oldA = a.material;
		var fsm = new GameObject("StoryFsm").AddComponent<PlayMakerFSM>();
		// The state leaves only on FADED, so reaching Faded proves finishEvent fired.
		var act = new RPG_MatReplace { targets = new FsmGameObject[] { a.gameObject, b.gameObject }, mat = new Material(), duration = 1, fade = dir, finishEvent = FsmEvent.GetFsmEvent("FADED") };
		if(colours) { act.fromColor = new Color(0, 0, 0, 0); act.toColor = new Color(1, 1, 1, 1); act.varFloatName = "_Tint"; }
		fsm.Fsm.AddState("S", act).AddTransition("FADED", "Faded");
		fsm.Fsm.AddState("Faded");
		Engine.Run(1);
		// With colours set, progress is the alpha of _Tint; otherwise it is the _Alpha float.
		System.Func<Renderer, float> value = r => colours ? r.sharedMaterial.GetColor("_Tint").a : r.sharedMaterial.GetFloat("_Alpha");
		Assert.InRange(value(a), from - 0.05f, from + 0.05f);
		Assert.Same(oldA.mainTexture, a.sharedMaterial.mainTexture);
		Engine.Run(30);
		// Thirty frames into a duration of 1, b is expected halfway (0.4–0.6) in either direction.
		Assert.InRange(value(b), 0.4f, 0.6f);
		Engine.Run(31);
		Assert.Equal("Faded", fsm.Fsm.ActiveStateName);
		Assert.Same(oldA, a.sharedMaterial);
	}

	[Fact]
	public void MatAttrFollowsTheColourVariableUntilTheMeshIsGone() {
		Start();
		var r = Prop("Lamp");
		var fsm = new GameObject("StoryFsm").AddComponent<PlayMakerFSM>();
		fsm.Fsm.Variables.Add(new FsmColor("tint") { Value = new Color(1, 0, 0, 1) });
		// The FsmVar is built from a new FsmColor named "tint", yet the test expects the colour to
		// follow the FSM variable of that name as it changes.
		fsm.Fsm.AddState("S", new RPG_MatAttr { gameObject = On(r.gameObject), varName = "_Color", varValue = new FsmVar(new FsmColor("tint")) }).AddTransition("FINISHED", "Done");
		fsm.Fsm.AddState("Done");
		Engine.Run(1);
		Assert.Equal(new Color(1, 0, 0, 1), r.sharedMaterial.color);
		((FsmColor)fsm.Fsm.Variables.GetVariable("tint")).Value = new Color(0, 1, 0, 1);
		Engine.Run(1);
		Assert.Equal(new Color(0, 1, 0, 1), r.sharedMaterial.color);
		Object.Destroy(r.gameObject);
		// Once the mesh is destroyed, the state is expected to finish and reach Done.
		Engine.Run(2);
		Assert.Equal("Done", fsm.Fsm.ActiveStateName);
	}

	[Fact]
	public void MotionGhostLeavesFadingCopiesUntilClosed() {
		Start();
		var body = Prop("Body").gameObject;
		// A ghost every 0.1 s for 0.5 s, each fading over 0.3 s, should leave 2–3 ghosts after 20
		// frames.
		Run(new RPG_MotionGhost { targetObject = On(body), duration = 0.5f, interval = 0.1f, fadeTime = 0.3f });
		Engine.Run(20);
		System.Func<MeshRenderer[]> Ghosts = () => System.Array.FindAll(Object.FindObjectsOfType<MeshRenderer>(), g => g.name == "MotionGhost");
		var ghosts = Ghosts();
		Assert.InRange(ghosts.Length, 2, 3);
		// Older ghosts are expected to be more faded than newer ones, as found in this order.
		Assert.True(ghosts[0].sharedMaterial.color.a < ghosts[1].sharedMaterial.color.a);
		Engine.Run(40);
		Assert.False(body.GetComponent<SP_MotionGhost>());
		Assert.Empty(Ghosts());
		// A 5-second ghost is ended by RPG_CloseMotionGhost in the next state, well before its
		// duration.
		Run(new RPG_MotionGhost { targetObject = On(body), duration = 5 }, new RPG_CloseMotionGhost { targetObject = On(body) });
		Engine.Run(2);
		Assert.False(body.GetComponent<SP_MotionGhost>());
		Assert.Empty(Ghosts());
	}

	[Fact]
	public void AttachedEffectsKeepToTheirTargets() {
		Start();
		var ground = new GameObject("Ground") { layer = LayerMask.NameToLayer(LayerDef.TERRAIN) };
		ground.AddComponent<BoxCollider>().size = new Vector3(20, 1, 20);
		var fx = new GameObject("Fx");
		// fx starts inactive so its components start on SetActive(true); SP_Detach has already
		// unparented the trail by the next line.
		fx.SetActive(false);
		var trail = new GameObject("Trail");
		trail.transform.SetParent(fx.transform);
		fx.AddComponent<SP_Detach>().child = trail.transform;
		fx.AddComponent<SP_FixedUpward>();
		trail.AddComponent<Billboard2>();
		fx.transform.position = new Vector3(0, 1, 0);
		Engine.Run(1);
		fx.SetActive(true);
		Assert.Null(trail.transform.parent);
		Engine.Run(1);
		Assert.Equal(26.57f, fx.transform.eulerAngles.x, 0.01f);
		// Billboard2 is expected to turn the trail to match the main camera's rotation.
		Assert.True(Quaternion.Angle(main.transform.rotation, trail.transform.rotation) < 0.01f);
		Object.Destroy(fx);
		Engine.Run(1);
		// The detached trail is still destroyed one frame after fx is.
		Assert.False(trail);
	}

	/// <summary>
	/// Index 2 is past the last material, so both are kept.
	/// </summary>
	[Theory]
	[InlineData(0, "PotB (Instance)")]
	[InlineData(1, "PotA (Instance)")]
	[InlineData(2, "PotA (Instance),PotB (Instance)")]
	public void RemoveMaterialDropsTheIndexedOne(int index, string left) {
		Start();
		var r = Prop("Pot");
		Run(new RPG_RemoveMaterial { gameObject = On(r.gameObject), materialIndex = index });
		Assert.Equal(left, string.Join(",", System.Array.ConvertAll(r.sharedMaterials, m => m.name)));
	}

	// what the actions' own checks let pass: a missing effect, preset, target, mesh or material changes nothing
	[Fact]
	public void MistakesChangeNothing() {
		Start();
		var r = Prop("Pot");
		// Each action lacks something: an effect not on, a target without a preset, an unset
		// variable, a null owner, no targets, or a float value for a colour property.
		var fsm = Run(new RPG_DisableCamEffect { camEffect = CEType.速度线 },
			new RPG_CamParam { targetObject = main.gameObject },
			new RPG_CamCullPlane { targetObject = new FsmGameObject { UseVariable = true }, far = 5 },
			new RPG_MotionGhost { targetObject = On(null) },
			new RPG_MatReplace { targets = new FsmGameObject[0], mat = new Material() },
			new RPG_MatAttr { gameObject = On(r.gameObject), varName = "_Color", varValue = new FsmVar(new FsmFloat("f")), everyFrame = false });
		Assert.Equal("Done", fsm.Fsm.ActiveStateName);
		// The main camera keeps its Skybox clear and its far plane of 1000.
		Assert.Equal((CameraClearFlags.Skybox, 1000f), (main.clearFlags, main.farClipPlane));
		Assert.Equal(Color.white, r.sharedMaterial.color);
	}
}
