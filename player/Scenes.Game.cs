// The mini-game: one builder for its objects, used by the standalone Start_PlayGame scene and by the
// TurboGame content scene that the Start scene's game target loads.
using UnityEngine;
using static IXRITROConversation.IXRITROCharacter;

public static partial class Scenes {

	private static void RegisterGame () {
		Engine.RegisterScene("Start_PlayGame", BuildPlayGame);
		Engine.RegisterScene("TurboGame", () => Content("TurboGame", root => BuildGame(root)));
	}

	private static GameObject Button (string name, Transform parent) {
		GameObject button = Sprite(name, parent, name.ToLower()).gameObject;
		button.Box();
		button.Add<Game_UIController>();
		return button;
	}

	private static GameObject Popup (string name, Transform parent, string text, params string[] buttons) {
		GameObject popup = Obj(name, parent);
		Label(name + "_Text", popup.transform, text);
		foreach (string button in buttons) {
			Button(button, popup.transform);
		}
		popup.SetActive(false);
		return popup;
	}

	// The arena lies flat; the player looks down on it from 12 units above, and rocks rise at it.
	// Thrown at level 0 they fall short; from level 1 on they reach the player.
	private static GameObject BuildGame (Transform parent) {
		GameObject camera = Obj("Game Camera", parent, 0, 14, 0);
		camera.transform.localRotation = Quaternion.Euler(90, 0, 0);
		camera.tag = "MainCamera";
		camera.Add<Camera>();
		Camera_ShakeEffect shake = camera.Add<Camera_ShakeEffect>();

		GameObject gameRoot = Obj("Game_Root", parent);
		gameRoot.Audio("hurt", 0.5f);
		GameObject arena = Obj("Arena", gameRoot.transform);

		GameObject creature = Obj("Elementor", arena.transform);
		creature.Add<MeshRenderer>();
		creature.Box(1, 2, 1);
		creature.Clips("enter", 1f, "idle", 1f, "throw_rocks", 2.5f, "stagger", 0.5f);
		GameObject rockSpawn = Obj("RockSpawn", arena.transform);
		creature.Add<Elementor>()
			.Set("rockPrefab", rockSpawn)
			.Set("enterFX", creature.Audio("elementor-enter", 1f))
			.Set("injuryFX", creature.Audio("elementor-injury", 0.5f));

		GameObject ground = Obj("Ground", rockSpawn.transform);
		ground.Clips("enter", 0.5f);
		GameObject body = Obj("RockBody", rockSpawn.transform);
		body.Clips("rock_rise", 1f);
		body.Add<Rigidbody>();
		GameObject mesh = Obj("RockMesh", body.transform);
		mesh.Add<MeshRenderer>();
		mesh.Clips("break", 0.5f, "rock_rotate", 1f);
		GameObject core = Obj("RockCore", body.transform);
		core.transform.localRotation = Quaternion.Euler(-90, 0, 0);
		core.tag = "Rock";
		core.Box(0.5f, 0.5f, 0.5f).isTrigger = true;
		core.Add<Rock>().Set("rock", mesh).Set("ground", ground);
		rockSpawn.SetActive(false);

		GameObject player = Obj("Player", arena.transform, 0, 12.5f, 0);
		player.tag = "Player";
		player.Box(6, 1, 6);
		player.Clips("fire", 0.3f, "injury", 0.5f);
		player.Add<AudioSource>();
		GameObject blast = Obj("TurboBlast", player.transform, 0, -6, 0);
		blast.Add<MeshRenderer>();
		blast.Box(0.5f, 0.5f, 0.5f);
		blast.Add<Rigidbody>();
		blast.SetActive(false);

		// The game's interface sits apart from the arena, so rocks and blasts never touch its colliders.
		Transform ui = Obj("Game_UI", gameRoot.transform, 0, -1000, 0).transform;
		ui.gameObject.Add<UIRoot>();
		GameObject injury = Sprite("InjuryFlash", ui, "injury-flash").gameObject;
		injury.SetActive(false);
		player.Add<TurboBlaster>()
			.Set("target", creature.transform)
			.Set("blastPrefab", blast)
			.Set("injuryFlash", injury)
			.Set("_ac", new AudioClip("blaster-fire", 0.3f));

		UILabel score = Label("Score_Label", ui, "0");
		GameObject ticks = Obj("Health", ui);
		UISprite[] healthTicks = new UISprite[3];
		for (int i = 0; i < 3; i++) {
			healthTicks[i] = Sprite("Health_" + (i + 1), ticks.transform, "health-green");
		}

		GameObject hud = Obj("HUD", ui);
		UILabel hudLabel = Label("HUD_Label", hud.transform, "", 0);
		hudLabel.gameObject.Add<TweenColor>().enabled = false;
		hud.Add<HUD>().Set("hudContainer", hud).Set("label", hudLabel);

		UILabel combo = Label("Combo_Label", ui, "x1");
		combo.gameObject.Add<AudioSource>();
		combo.gameObject.Add<Game_ComboController>()
			.Set("_comboDisplay", combo)
			.Set("_Audio_MultiUP", new AudioClip("multiplier-up", 0.5f));
		combo.gameObject.SetActive(false);

		UILabel level = Label("LevelUp_Label", ui, "LEVEL UP!");
		level.transform.localPosition = new Vector3(0, 500, 0);
		TweenPosition levelTween = level.gameObject.Add<TweenPosition>();
		levelTween.Set("from", level.transform.localPosition).Set("to", new Vector3(0, 200, 0)).Set("duration", 0.5f).enabled = false;
		level.gameObject.Add<Game_LevelController>();

		GameObject endUnlocked = Popup("Popup_EndUnlocked", ui, "GAME OVER", "btn_Unlocked");
		GameObject[] popups = {
			Popup("Popup_EndLocked", ui, "GAME OVER\nScan the special trigger to unlock the full game!", "btn_Locked"),
			endUnlocked,
			Popup("Popup_StartLocked", ui, "Blast Elementor for 30 seconds!", "btn_LockGame_Launch", "btn_MainMenu"),
			Popup("Popup_StartUnlocked", ui, "Blast Elementor until your health runs out!", "btn_UnlockGame_Launch", "btn_MainMenu"),
			Popup("Popup_StartUnlockedSpecial", ui, "Special game"),
		};

		gameRoot.Add<GameManager>()
			.Set("UI_POPUP_Manager", popups)
			.Set("UI_LABEL_Scoring", new UILabel[] { Label("High_Score_Label", endUnlocked.transform, ""), Label("Your_Score_Label", endUnlocked.transform, "") })
			.Set("_hurt", new AudioClip("hurt", 0.5f))
			.Set("_rock", new AudioClip("rock-explosion", 0.5f))
			.Set("_shake", shake)
			.Set("myRoot", gameRoot)
			.Set("ixritro", parent == null ? null : parent.gameObject.GetComponent<IXRITRO3DContentInitializer>())
			.Set("elementor", creature.GetComponent<Elementor>())
			.Set("hud", hud.GetComponent<HUD>())
			.Set("healthTicks", healthTicks)
			.Set("scoreLabel", score);
		return gameRoot;
	}

	private static void BuildPlayGame () {
		GameObject gameRoot = BuildGame(null);
		Transform hud = gameRoot.transform.Find("Game_UI");

		GameObject unlockRoot = Obj("Unlock_Root", null, 0, -1000, 0);
		unlockRoot.Add<UIRoot>();
		// The AR camera for the unlock scan, under its own name: ARCamera - 2 is the AR view's.
		GameObject unlockCamera = Obj("Unlock_ARCamera", unlockRoot.transform);
		unlockCamera.Add<Camera>();
		unlockCamera.Add<QCARBehaviour>();
		GameObject question = Obj("Unlock_UI", unlockRoot.transform);
		UILabel text = Label("Unlock_Text", question.transform, "Unlock the full game by scanning a special trigger. Ready?");
		GameObject yes = Button("btn_Yes", question.transform);
		GameObject no = Button("btn_No", question.transform);
		GameObject unlocked = Popup("Unlocked_PopUp", unlockRoot.transform, "GAME UNLOCKED!", "btn_StartGameUnlocked");

		GameObject tracker = Obj("Unlock_Tracker", null, 0, 0, 10);
		tracker.Add<TrackableBehaviour>().mTrackableName = "MS5_Unlock";
		tracker.Add<GameTrackable_EventHandler>();

		Obj("Gameflow_Manager").Add<Game_UnlockManager>()
			.Set("game_Root", gameRoot)
			.Set("unlock_Root", unlockRoot)
			.Set("ui_Root", question)
			.Set("unlocked_PopUp", unlocked)
			.Set("unlocked_Combo", hud.Find("Combo_Label").gameObject)
			.Set("ui_ToHide", new GameObject[] { hud.Find("Score_Label").gameObject, hud.Find("Health").gameObject })
			.Set("updateText", text)
			.Set("_tracker", tracker)
			.Set("yes_Btn", yes)
			.Set("no_Btn", no);
	}

	private static void BuildGameTarget (IXRITROSceneController controller, Animation hexes) {
		IXRITROConversation intro = Conversation("Conversation_Game", controller.transform,
			Forge, "Elementor is attacking the city!",
			Steel, "Tap to fire the Turbo Blaster at him!",
			Forge, "Great blasting, Max. Let's get back to the mission.");
		intro.Enhance<GameIntro_ConversationEnhancement>(1);
		intro.Enhance<GameOver_ConversationEnhancement>(2, true);
		Target("ImageTarget - 5 - Game", "MS5_Game", controller, hexes, "DuringShowContent", "TurboGame", intro, "", "");
	}
}
