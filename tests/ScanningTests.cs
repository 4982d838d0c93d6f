/*
 * Drives the player process through scripted marker scans and checks the printed screens and
 * object states. Each test joins commands with "; ", which PlayerRun.Run turns into input lines,
 * and Each or After then cut the output into what each command printed. Every script starts with
 * MenuClosed so markers can be found.
 */
using System.Text.RegularExpressions;
using Xunit;

public class ScanningTests {
	/// <summary>
	/// Waits, closes the start menu, then waits again before any marker is found.
	/// </summary>
	private const string MenuClosed = "wait 1; press Menu_Main; wait 1; ";

	[Fact]
	public void FoundTargetLoadsItsContentOnceShowsInfoAndLostHidesIt () {
		string output = PlayerRun.Run(MenuClosed +
			"found MS1_TurboCycle; wait 0.5; show Hexes; show TurboCycle; screen; " +
			"lost MS1_TurboCycle; wait 0.1; show TurboCycle; wait 0.5; screen; " +
			"found MS1_TurboCycle; wait 1; press InfoPopup; wait 1; screen; " +
			"found MS3_MaxFloor; wait 1; show TurboCycle; show Max_StreetClothes");
		// Each keeps run order: shows[0] follows the first find, shows[1] follows lost, and
		// shows[2] follows the MS3 find.
		string[] shows = output.Each("show TurboCycle");
		string[] screens = output.Each("screen");
		Assert.Contains("clip hide", output.After("show Hexes"));
		Assert.Contains("position (0.0, 0.0, 10.0)", shows[0]);
		Assert.Contains("renderer on", shows[0]);
		Assert.Contains("screen: Info_Title \"TURBO CYCLE\"", screens[0]);
		// The experience event must fire exactly once, even though the same marker is found twice.
		Assert.Single(Regex.Matches(output, "flurry: event N-Tek experience: TurboCycle"));
		Assert.Contains("renderer off", shows[1]);
		Assert.DoesNotContain("Info_Title", screens[1]);
		Assert.DoesNotContain("Info_Title", screens[2]);
		// Finding another marker is expected to remove the TurboCycle object entirely.
		Assert.Contains("player: no object TurboCycle", shows[2]);
		Assert.Contains("position (0.0, 0.0, 10.0)", output.After("show Max_StreetClothes"));
	}

	[Fact]
	public void ConversationPlaysStepByStepThenAttachesTheContent () {
		string output = PlayerRun.Run(MenuClosed + "wait 1; press btn_Continue; wait 2; screen; press btn_Continue; wait 1; press btn_Continue; wait 1; " +
			"found MS2_Steel; wait 1.5; screen; press btn_Continue; wait 1; screen; press btn_Continue; wait 1; screen; " +
			"press btn_Continue; wait 1; screen; show Steel; " +
			"found MS6_CommandCenter; wait 2; press btn_Continue; wait 2; screen");
		string[] screens = output.Each("screen");
		Assert.Contains("screen: Narrative_Text \"Each marker holds a piece of the mission.\"", screens[0]);
		Assert.Contains("screen: Narrative_Text \"Max, it's me. Watch this.\"", screens[1]);
		Assert.Contains("screen: Portrait_Steel", screens[1]);
		// The reveal event must appear neither before the Steel marker is found nor in the fourth
		// screen, so it fires only after the last conversation step.
		Assert.DoesNotContain("flurry: event N-Tek experience: SteelReveal", output.Substring(0, output.IndexOf("> wait 1.5")) + screens[3]);
		Assert.Contains("Turbo mode, engage!", screens[2]);
		Assert.Contains("screen: Portrait_Forge", screens[3]);
		Assert.DoesNotContain("Narrative_Text", screens[4]);
		Assert.Contains("flurry: event N-Tek experience: SteelReveal", output);
		Assert.Contains("position (0.0, 0.0, 10.0)", output.After("show Steel"));
		// The command center content should prompt a tap and show no continue button.
		Assert.Contains("Tap the screen to watch", screens[5]);
		Assert.DoesNotContain("btn_Continue", screens[5]);
	}

	[Fact]
	public void HomeAndBackReturnToTheMenuAndBackOnTheMenuQuits () {
		string output = PlayerRun.Run(MenuClosed +
			"found MS1_TurboCycle; wait 1; press btn_Home; wait 1; screen; show TurboCycle; " +
			"press Menu_Main; wait 2; screen; key Escape; wait 1; screen; key Escape; wait 1; screen");
		// Escape during the conversation returns to the menu, and Escape on the menu quits, so the
		// last screen command never runs: only three screens print and the output ends at session
		// end.
		string[] screens = output.Each("screen");
		Assert.Contains("screen: Menu_Label", screens[0]);
		Assert.DoesNotContain("Info_Title", screens[0]);
		Assert.Contains("player: no object TurboCycle", output.After("show TurboCycle"));
		Assert.Contains("Narrative_Text \"Agent, the N-Tek", screens[1]);
		Assert.Contains("screen: Menu_Label", screens[2]);
		Assert.DoesNotContain("Narrative_Text", screens[2]);
		Assert.Equal(3, screens.Length);
		Assert.EndsWith("flurry: session end\n", output);
	}

	[Fact]
	public void GhostTrackerShowsWhileNothingIsTrackedAndNoConversationPlays () {
		string output = PlayerRun.Run(MenuClosed +
			"screen; press btn_Continue; wait 1; press btn_Continue; wait 1; press btn_Continue; wait 1; screen; " +
			"found MS1_TurboCycle; wait 0.5; screen");
		// The ghost tracker stays hidden while the opening conversation plays, shows at half alpha
		// once it ends with nothing tracked, and hides again when a marker is found.
		string[] screens = output.Each("screen");
		Assert.DoesNotContain("GhostTracker", screens[0]);
		Assert.Contains("screen: GhostTracker [ghost-tracker] alpha 0.50", screens[1]);
		Assert.DoesNotContain("GhostTracker", screens[2]);
	}
}
