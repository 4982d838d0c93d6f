/*
 * Runs the player through its opening: the start menu label, then the first narrative line with
 * the Forge portrait after the menu closes, then the second line after continue.
 */
using Xunit;

public class StartSceneTests {
	[Fact]
	public void MenuCloseTypesTheStartupNarrativeAndContinueMovesOn () {
		string output = PlayerRun.Run("wait 2; screen; press Menu_Main; wait 5; screen; press btn_Continue; wait 4; screen");
		string[] screens = output.Each("screen");
		string menu = screens[0];
		Assert.Contains("screen: Menu_Label \"TAP TO START SCANNING\"", menu);
		Assert.DoesNotContain("Narrative_Text", menu);
		string first = screens[1];
		Assert.Contains("screen: Narrative_Text \"Agent, the N-Tek network needs you. Point your device at a mission marker.\"", first);
		Assert.Contains("screen: Portrait_Forge", first);
		Assert.DoesNotContain("screen: Menu_Label", first);
		Assert.Contains("screen: Narrative_Text \"Each marker holds a piece of the mission.\"", screens[2]);
	}
}
