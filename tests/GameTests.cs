/*
 * Checks of the game mode, mostly by running scripts in the Start_PlayGame scene through
 * PlayerRun.Run. Some tests pass one data folder to several runs, so the saved unlock and the high
 * score in playerprefs.txt carry from one run to the next. Unlock is a shared prefix that answers
 * yes, scans MS5_Unlock and starts the unlocked game, and Taps builds runs of centre taps.
 * GameRulesTests instead loads the scene in this process through EngineRun, replays the Unlock
 * commands through Program's private Command method and raises the score directly.
 */
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

public class GameTests {
	/// <summary>
	/// The prefix ends in "; ", so scripts append to it directly, and GameRulesTests trims that
	/// ending before splitting it.
	/// </summary>
	internal const string Unlock = "wait 1; press btn_Yes; found MS5_Unlock; wait 1; press btn_StartGameUnlocked; wait 1; ";

	private static string Taps (int count) {
		// For example, Taps(2) gives "tap 640 360; tap 640 360; ", two taps at the screen centre.
		return string.Concat(Enumerable.Repeat("tap 640 360; ", count));
	}

	[Fact]
	public void ScanningTheMarkerUnlocksTheGameForGoodAndNoTakesTheLockedPath () {
		string data = PlayerRun.NewDataFolder();
		// Finding MS5_Unlock before answering yes only reports that no target is in view. After
		// yes, the second find sends the unlock event and shows the unlocked popup.
		string output = PlayerRun.Run("wait 1; screen; found MS5_Unlock; press btn_Yes; wait 1; screen; found MS5_Unlock; wait 1; screen; press btn_StartGameUnlocked; wait 1; screen", "Start_PlayGame", data);
		string[] screens = output.Each("screen");
		Assert.Contains("screen: btn_Yes", screens[0]);
		Assert.Contains("screen: btn_No", screens[0]);
		Assert.DoesNotContain("Score_Label", screens[0]);
		Assert.Contains("player: no image target MS5_Unlock in view", output.Each("found MS5_Unlock")[0]);
		Assert.Contains("Now point your device", screens[1]);
		Assert.Contains("flurry: event Game Unlocked", output.Each("found MS5_Unlock")[1]);
		Assert.Contains("screen: Unlocked_PopUp_Text \"GAME UNLOCKED!\"", screens[2]);
		Assert.Contains("screen: Popup_StartUnlocked_Text", screens[3]);
		// A fresh run on the same data folder opens straight on the unlocked start popup, which
		// shows the unlock is stored there.
		Assert.Contains("screen: Popup_StartUnlocked_Text", PlayerRun.Run("wait 1; screen", "Start_PlayGame", data));
		// Without the shared folder, answering No gives only the locked start popup.
		string locked = PlayerRun.Run("wait 1; press btn_No; wait 1; screen", "Start_PlayGame");
		Assert.Contains("screen: Popup_StartLocked_Text", locked);
		Assert.DoesNotContain("Popup_StartUnlocked_Text", locked);
	}

	[Fact]
	public void LockedGameEndsAfterThirtySecondsAndLeavesForTheStartScene () {
		// At 29 s there is no end popup, and at 37 s there is one with three green health icons.
		// btn_Locked then leads to the menu.
		string output = PlayerRun.Run("wait 1; press btn_No; press btn_LockGame_Launch; wait 29; screen; wait 8; screen; press btn_Locked; wait 1; screen", "Start_PlayGame");
		string[] screens = output.Each("screen");
		Assert.DoesNotContain("Popup_EndLocked", screens[0]);
		Assert.Contains("screen: Popup_EndLocked_Text", screens[1]);
		Assert.Equal(3, Regex(screens[1], "health-green"));
		Assert.Contains("screen: Menu_Label", screens[2]);
		Assert.Contains("screen: Menu_Label", PlayerRun.Run("wait 1; key Escape; wait 1; screen", "Start_PlayGame"));
	}

	/// <summary>
	/// Counts the matches of the pattern in the text.
	/// </summary>
	private static int Regex (string text, string pattern) {
		return System.Text.RegularExpressions.Regex.Matches(text, pattern).Count;
	}

	[Fact]
	public void BlastsScoreCombosRiseLevelsUpAndRocksHurt () {
		StringBuilder watch = new StringBuilder();
		// Together the samples cover 150 × 0.1 s = 15 s of screens and camera shows.
		for (int i = 0; i < 150; i++) {
			watch.Append("wait 0.1; screen; show Game Camera; ");
		}
		// One tap gives a score of 20 and no level-up. After 40 more taps the combo reads x2 in
		// green. After 120 more taps the level-up label ends at y -800.
		string output = PlayerRun.Run(Unlock + "press btn_UnlockGame_Launch; wait 2.5; tap 640 360; show TurboBlast(Clone); wait 0.5; screen; show Elementor; " +
			Taps(40) + "wait 0.5; screen; " + Taps(120) + watch + "show LevelUp_Label", "Start_PlayGame");
		string[] screens = output.Each("screen");
		Assert.Contains("show: TurboBlast(Clone) active", output.After("show TurboBlast(Clone)"));
		Assert.Contains("screen: Score_Label \"20\"", screens[0]);
		Assert.DoesNotContain("LevelUp_Label", screens[0]);
		Assert.Contains("clip stagger", output.Each("show Elementor")[0]);
		Assert.Contains("screen: Combo_Label \"x2\" color green", screens[1]);
		Assert.Contains("position (0.0, -800.0, 0.0)", output.After("show LevelUp_Label"));
		// Skip(2) ignores the two fixed screens and takes the first sample with a red icon. In it
		// Health_3 is red, Health_1 is still green, and the combo is back to x1.
		string hurt = screens.Skip(2).First(s => s.Contains("health-red"));
		Assert.Contains("screen: Health_3 [health-red]", hurt);
		Assert.Contains("screen: Health_1 [health-green]", hurt);
		Assert.Contains("screen: Combo_Label \"x1\"", hurt);
		// At least one camera sample must be away from (0, 14, 0).
		Assert.Contains(output.Each("show Game Camera"), s => !s.Contains("position (0.0, 14.0, 0.0)"));
	}

	[Fact]
	public void UnlockedGameEndsWithTheLastTickAndComparesTheHighScore () {
		string data = PlayerRun.NewDataFolder();
		// The play part is 160 quick taps, then 400 taps 0.1 s apart (40 s), then 60 s of waiting
		// before the result screen.
		string play = "press btn_UnlockGame_Launch; wait 2.5; " + Taps(160) + string.Concat(Enumerable.Repeat("tap 640 360; wait 0.1; ", 400)) + "wait 60; screen; ";
		string output = PlayerRun.Run(Unlock + play + "press btn_Unlocked; wait 1; screen; press btn_UnlockGame_Launch; wait 2.5; tap 640 360; wait 0.5; screen", "Start_PlayGame", data);
		string[] screens = output.Each("screen");
		// The label text holds a backslash and n as two characters. The C# literal "\\\\n" becomes
		// the regex \\n, which matches them, and the group captures the digits after them.
		int score = int.Parse(System.Text.RegularExpressions.Regex.Match(screens[0], "YOUR SCORE\\\\n(\\d+)").Groups[1].Value);
		Assert.True(score > 4000);
		// On the first play the score is shown in green and equals the stored high score.
		Assert.Contains("screen: Your_Score_Label \"YOUR SCORE\\n" + score + "\" color green", screens[0]);
		Assert.Contains("screen: High_Score_Label \"HIGH SCORE\\n" + score + "\"", screens[0]);
		Assert.Equal(3, Regex(screens[0], "health-red"));
		Assert.Contains("screen: Popup_StartUnlocked_Text", screens[1]);
		Assert.Equal(3, Regex(screens[1], "health-green"));
		Assert.Contains("screen: Score_Label \"20\"", screens[2]);
		// The "\n" after "x1" requires the label line to end there, with no colour suffix.
		Assert.Contains("screen: Combo_Label \"x1\"\n", screens[2]);
		string prefs = Path.Combine(data, "playerprefs.txt");
		// The stored high score is a tab-separated line in playerprefs.txt. Rewriting it to 999999
		// makes the next run lose, so the high score label shows 999999 and the player's score
		// turns red.
		File.WriteAllText(prefs, File.ReadAllText(prefs).Replace("Game_HighScore\t" + score, "Game_HighScore\t999999"));
		// No Unlock prefix is needed, because the unlock is read from the same data folder.
		string again = PlayerRun.Run("wait 1; " + play, "Start_PlayGame", data).Each("screen")[0];
		Assert.Contains("screen: High_Score_Label \"HIGH SCORE\\n999999\"", again);
		Assert.Contains("\" color red", again.Split('\n').Single(l => l.Contains("Your_Score_Label")));
	}

	[Fact]
	public void GameTargetPlaysTheGameInsideTheArViewAndGoesBack () {
		string start = "wait 1; press Menu_Main; wait 1; found MS5_Game; wait 0.5; show Elementor; wait 2; show ARCamera - 2; ";
		// While the game runs, finding MS1_TurboCycle only reports that no AR camera is running.
		// After the game ends and btn_Locked is pressed, the AR camera is active, Game_Root is
		// inactive, and the same find sends the experience event.
		string output = PlayerRun.Run(start + "found MS1_TurboCycle; press btn_Continue; wait 2; screen; wait 27; screen; wait 8; screen; press btn_Locked; wait 1; screen; show ARCamera - 2; show Game_Root; found MS1_TurboCycle");
		Assert.Contains("clip enter", output.After("show Elementor"));
		Assert.Contains("show: ARCamera - 2 inactive", output.Each("show ARCamera - 2")[0]);
		Assert.Contains("player: no AR camera is running", output.Each("found MS1_TurboCycle")[0]);
		Assert.Contains("flurry: event N-Tek experience: TurboCycle", output.Each("found MS1_TurboCycle")[1]);
		// Skip(1) drops the first screen, which is checked separately for HUD_Label, so screens[0]
		// is the one taken 2 s after continuing.
		string[] screens = output.Each("screen").Skip(1).ToArray();
		Assert.Contains("screen: HUD_Label", output.Each("screen")[0]);
		Assert.Contains("Tap to fire the Turbo Blaster", screens[0]);
		Assert.DoesNotContain("Popup_EndLocked", screens[0]);
		Assert.Contains("screen: Popup_EndLocked_Text", screens[1]);
		Assert.DoesNotContain("Narrative_Text", screens[2]);
		Assert.DoesNotContain("Score_Label", screens[2]);
		Assert.Contains("show: ARCamera - 2 active", output.Each("show ARCamera - 2")[1]);
		Assert.Contains("show: Game_Root inactive", output.After("show Game_Root"));
		// Three continues from the game target end the narrative without a Score_Label and leave
		// the AR camera active.
		string ending = PlayerRun.Run(start + "press btn_Continue; wait 2; press btn_Continue; wait 2; press btn_Continue; wait 1; screen; show ARCamera - 2");
		Assert.DoesNotContain("Score_Label", ending.After("screen"));
		Assert.Contains("show: ARCamera - 2 active", ending.Each("show ARCamera - 2")[1]);
	}
}

[Collection("engine")]
public class GameRulesTests {
	[Fact]
	public void ComboClimbsToTheTopTierAndShowsX10 () {
		using (EngineRun run = new EngineRun()) {
			Scenes.Register();
			UnityEngine.Engine.LoadNow("Start_PlayGame", false);
			// Command is a private static method on Program, so it is reached by reflection with
			// non-public static binding flags.
			System.Reflection.MethodInfo command = typeof(Program).GetMethod("Command", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
			// Trimming the final "; " and splitting on "; " gives single commands such as "wait 1"
			// and "press btn_Yes", each passed to Command.
			foreach (string line in GameTests.Unlock.TrimEnd(' ', ';').Split("; ")) {
				command.Invoke(null, new object[] { line });
			}
			// 1001 increments of 20 must take the combo to its top tier, shown as "x10" in black.
			for (int i = 0; i < 1001; i++) {
				GameManager.Instance.IncrementScore(20);
			}
			UILabel label = UnityEngine.GameObject.Find("Combo_Label").GetComponent<UILabel>();
			Assert.Equal("x10", label.text);
			Assert.Equal(UnityEngine.Color.black, label.color);
		}
	}
}
