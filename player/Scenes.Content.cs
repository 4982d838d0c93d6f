// The Start scene's image targets and the content scenes they load additively.
using UnityEngine;
using static IXRITROConversation.IXRITROCharacter;

public static partial class Scenes {

	private static IXRITROTrackableEventHandler Target (string name, string trackable, IXRITROSceneController controller, Animation hexes,
		string start, string scene, IXRITROConversation conversation, string infoTitle, string infoText) {
		GameObject target = Obj(name, null, 0, 0, 10);
		target.Add<TrackableBehaviour>().mTrackableName = trackable;
		return target.Add<IXRITROTrackableEventHandler>()
			.Set("sceneController", controller)
			.Set("hexAnimation", hexes)
			.Set("conversation", conversation)
			.Set("conversationStart", start)
			.Set("assetsSceneName", scene)
			.Set("infoTitle", infoTitle)
			.Set("infoText", infoText);
	}

	private static T Enhance<T> (this IXRITROConversation conversation, int step, bool playOnEnd = false) where T : IXRITROConversationEnhancement {
		T enhancement = conversation.gameObject.Add<T>();
		IXRITROConversation.Step s = ((IXRITROConversation.Step[])typeof(IXRITROConversation).GetField("steps", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(conversation))[step];
		s.enhancement = enhancement;
		s.playOnEnd = playOnEnd;
		return enhancement;
	}

	private static void BuildTargets (IXRITROSceneController controller, Animation hexes, GameObject continueButton) {
		Target("ImageTarget - 1 - TurboCycle", "MS1_TurboCycle", controller, hexes, "BeforeShowContent", "TurboCycle", null,
			"TURBO CYCLE", "Max's Turbo Cycle. Tap it to fire it up.");

		IXRITROConversation steelTalk = Conversation("Conversation_Steel", controller.transform,
			Steel, "Max, it's me. Watch this.",
			Steel, "Turbo mode, engage!",
			Forge, "Steel, don't show off.");
		Target("ImageTarget - 2 - Steel", "MS2_Steel", controller, hexes, "BeforeShowContent", "SteelReveal", steelTalk, "", "");

		Target("ImageTarget - 3 - MaxFloor", "MS3_MaxFloor", controller, hexes, "Custom", "MaxFloor", null,
			"TURBO MODES", "Tap Max to switch to his next Turbo mode.");

		// The command centre: continuing the first conversation's first step arms the video, the second
		// conversation follows the movie.
		CommandCenter_VideoController video = Obj("CommandCenter_VideoController").Add<CommandCenter_VideoController>();
		IXRITROConversation briefing = Conversation("Conversation_CommandCenter", controller.transform,
			Forge, "Welcome to the N-Tek command centre, agent.",
			Steel, "Tap the screen to watch the mission briefing.");
		briefing.Enhance<CommandCenter_Enhancement>(0, true).Set("_videoController", video);
		briefing.Enhance<CommandCenter_DisableContinueEnhancement>(1).Set("narrativeContinueButton", continueButton);
		IXRITROConversation debrief = Conversation("Conversation_CommandCenter_Ending", controller.transform,
			Forge, "That was the mission. Good luck out there.",
			Steel, "Tap the screen any time to watch it again.");
		debrief.Enhance<CommandCenter_Enhancement_Ending>(1).Set("_videoController", video);
		video.Set("_controller", controller).Set("_SecondConversation", debrief);
		Target("ImageTarget - 4 - CommandCenter", "MS6_CommandCenter", controller, hexes, "DuringShowContent", "CommandCenter", briefing, "", "");
		BuildGameTarget(controller, hexes);
	}

	private static void BuildTurboCycle (Transform root) {
		GameObject cycle = Obj("TurboCycle", root);
		cycle.Add<MeshRenderer>();
		cycle.Add<TurboCycleActivate>()
			.Set("cycleCollider", cycle.Box(3, 2, 2))
			.Set("cycleAnimation", cycle.Clips("activate", 2f))
			.Set("cycleActivateAnimationName", "activate");
		Obj("Wheel_Front", cycle.transform, 1, -0.5f, 0).Add<MeshRenderer>();
		Obj("Wheel_Back", cycle.transform, -1, -0.5f, 0).Add<MeshRenderer>();
		GameObject trail = Obj("Trail", root);
		cycle.Add<StreakAdder>().trailPrefab = trail;
	}

	private static void BuildSteel (Transform root) {
		GameObject steel = Obj("Steel", root);
		steel.Add<MeshRenderer>();
		Animation anim = steel.Clips("enter", 2f, "idle", 2f, "activate", 2f, "wave", 2f);
		GameObject controller = Obj("SteelController", root);
		controller.Add<SteelAnimationController>()
			.Set("steelAnimation", anim)
			.Set("enterAnimationName", "enter")
			.Set("idleAnimationName", "idle")
			.Set("activateAnimationName", "activate")
			.Set("waveAnimationName", "wave")
			.Set("steelEnterAudio", controller.Audio("steel-enter", 2f))
			.Set("steelWaveAudio", controller.Audio("steel-wave", 2f))
			.Set("steelFoldArmsAudio", controller.Audio("steel-fold-arms", 2f));
		GameObject cube = Obj("Cube", root, 3, 0, 0);
		cube.Add<MeshRenderer>();
		cube.Add<CubeRotator>();
	}

	private static void BuildMaxFloor (Transform root) {
		IXRITRO3DContentInitializer initializer = root.gameObject.GetComponent<IXRITRO3DContentInitializer>();
		GameObject forceField = Obj("ForceField", root);
		forceField.Add<MeshRenderer>();
		forceField.transform.localScale = Vector3.zero;
		forceField.SetActive(false);
		string[] phases = { "StreetClothes", "BaseModel", "StrengthModel" };
		GameObject[] phaseObjects = new GameObject[3];
		for (int i = 0; i < 3; i++) {
			phaseObjects[i] = Obj("MaxFloor_" + phases[i], root);
		}
		for (int i = 0; i < 3; i++) {
			GameObject model = Obj("Max_" + phases[i], phaseObjects[i].transform);
			model.Add<MeshRenderer>();
			phaseObjects[i].Add<MaxFloorPhaseController>()
				.Set("initializer", initializer)
				.Set("thisPhase", phases[i])
				.Set("maxModel", model)
				.Set("maxCollider", model.Box(1, 2, 1))
				.Set("nextPhase", phaseObjects[(i + 1) % 3])
				.Set("animations", new Animation[] { model.Clips("transform", 1f) })
				.Set("forceField", forceField)
				.Set("transformationAudio", phaseObjects[i].Audio("transformation", 3f));
			phaseObjects[i].SetActive(i == 0);
		}
		GameObject drag = Obj("Drag_Halo", root, 0, 2, 0);
		drag.Add<MeshRenderer>();
		drag.Add<Drag_Effect>().Set("root", root.gameObject);
	}

	private static void BuildCommandCenter (Transform root) {
		GameObject hologram = Obj("Hologram", root);
		hologram.Add<MeshRenderer>();
		hologram.Box(2, 2, 2);
		hologram.Add<PlayOnTouch>().animations = new Animation[] { hologram.Clips("spin", 2f) };

		GameObject landscape = Obj("Panel_Landscape", root, 4, 0, 0);
		GameObject portrait = Obj("Panel_Portrait", root, 0, 4, 0);
		portrait.transform.localRotation = Quaternion.Euler(0, 0, 90);
		GameObject panel = Obj("InfoPanel", root, 4, 0, 0);
		TweenTransform toLandscape = panel.Add<TweenTransform>();
		toLandscape.Set("from", portrait.transform).Set("to", landscape.transform).Set("duration", 0.5f).enabled = false;
		TweenTransform toPortrait = panel.Add<TweenTransform>();
		toPortrait.Set("from", landscape.transform).Set("to", portrait.transform).Set("duration", 0.5f).enabled = false;
		panel.Add<UIRotater>()
			.Set("toLandscapePositionTween", toLandscape)
			.Set("toPortraitPositionTween", toPortrait)
			.Set("startPosition", landscape.transform);

		Obj("Hex_Left", root).Add<HexAnchor>().side = HexAnchor.Side.Left;
		Obj("Hex_TopRight", root).Add<HexAnchor>().side = HexAnchor.Side.TopRight;
	}
}
