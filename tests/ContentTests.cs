/*
 * End-to-end checks of the AR content. Each test builds a script of waits, presses, target finds
 * and losses, taps and show queries, runs it through PlayerRun.Run, and looks for text in the
 * printed output: clips, audio, light levels, positions and Euler angles. The scripts share the
 * prefixes MenuClosed and SteelShown and extend them. CameraMotionTests drive the engine in this
 * process instead. They call Engine.Reset, Frame and LoadNow directly, and they restore the global
 * output sink and gyroscope flag themselves.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ContentTests {
	/// <summary>
	/// The prefix ends in "; ", so any script text can be appended to it directly.
	/// </summary>
	private const string MenuClosed = "wait 1; press Menu_Main; wait 1; ";
	/// <summary>
	/// Steel's checks start once the target is found and btn_Continue has been pressed three times,
	/// a second apart.
	/// </summary>
	private const string SteelShown = MenuClosed + "found MS2_Steel; wait 1; press btn_Continue; wait 1; press btn_Continue; wait 1; press btn_Continue; ";

	[Fact]
	public void TapOnTheCycleActivatesItOnlyWhenNothingPlays () {
		// The shows are read by index in script order. After the off-centre tap at (100, 100) the
		// clip is still none, the centre tap starts activate, and 2.5 s later the clip is back to
		// none.
		string output = PlayerRun.Run(MenuClosed + "found MS1_TurboCycle; wait 1; tap 100 100; show TurboCycle; tap 640 360; show TurboCycle; wait 2.5; show TurboCycle");
		string[] shows = output.Each("show TurboCycle");
		Assert.Contains("clip none", shows[0]);
		Assert.Contains("clip activate", shows[1]);
		Assert.Contains("clip none", shows[2]);
	}

	[Fact]
	public void SteelEntersIdlesActivatesWavesAndLosingSilencesHim () {
		// Timeline: 1 s after the prefix Steel enters with its sound, 2 s later he idles, 2.5 s
		// later he activates with the fold-arms sound, and 2 s later he waves. After the target is
		// lost, the last controller show is checked.
		string output = PlayerRun.Run(SteelShown + "wait 1; show Steel; show SteelController; wait 2; show Steel; wait 2.5; show Steel; show SteelController; " +
			"wait 2; show Steel; show SteelController; lost MS2_Steel; show SteelController");
		string[] steel = output.Each("show Steel"), sounds = output.Each("show SteelController");
		Assert.Contains("clip enter", steel[0]);
		Assert.Contains("audio steel-enter", sounds[0]);
		Assert.Contains("clip idle", steel[1]);
		Assert.Contains("clip activate", steel[2]);
		Assert.Contains("audio steel-fold-arms", sounds[1]);
		Assert.Contains("clip wave", steel[3]);
		Assert.Contains("audio steel-wave", sounds[2]);
		// After the loss, the last controller show must contain "audio none" exactly three times.
		Assert.Equal(3, System.Text.RegularExpressions.Regex.Matches(sounds[3], "audio none").Count);
	}

	[Fact]
	public void TapOnMaxDimsTheLightGrowsTheFieldAndSwapsThePhaseAndLosingResets () {
		// Timeline: 0.4 s after the tap the light is at 0, 0.5 s later the field is at scale 1.5,
		// and 3 s later the light is back at 0.5, the clothes are swapped and the field is
		// inactive. A second tap, then losing the target, leaves light 0.5 and field scale zero.
		string output = PlayerRun.Run(MenuClosed + "found MS3_MaxFloor; wait 1; tap 640 360; wait 0.4; show Scene Light; wait 0.5; show ForceField; wait 3; " +
			"show Scene Light; show MaxFloor_StreetClothes; show MaxFloor_BaseModel; show ForceField; tap 640 360; wait 0.6; lost MS3_MaxFloor; wait 0.1; show Scene Light; show ForceField");
		string[] light = output.Each("show Scene Light"), field = output.Each("show ForceField");
		Assert.Contains("light 0.00", light[0]);
		Assert.Contains("scale (1.5, 1.5, 1.5)", field[0]);
		Assert.Contains("light 0.50", light[1]);
		Assert.Contains("MaxFloor_StreetClothes inactive", output.After("show MaxFloor_StreetClothes"));
		Assert.Contains("MaxFloor_BaseModel active", output.After("show MaxFloor_BaseModel"));
		Assert.Contains("ForceField inactive", field[1]);
		Assert.Contains("light 0.50", light[2]);
		Assert.Contains("scale (0.0, 0.0, 0.0)", field[2]);
	}

	[Fact]
	public void SmallContentScriptsPlaceTurnAndReplay () {
		string cycle = PlayerRun.Run(MenuClosed + "found MS1_TurboCycle; wait 1; show Trail(Clone); show Hexes");
		// Exactly three lines after the Trail(Clone) query must report an active clone.
		Assert.Equal(3, cycle.After("show Trail(Clone)").Split('\n').Count(l => l.StartsWith("show: Trail(Clone) active")));
		Assert.Contains("show: Trail(Clone) active position (1.0, -0.5, 10.0)", cycle);
		Assert.Contains("position (0.0, 173.2, 300.0)", cycle.After("show Hexes"));
		string steel = PlayerRun.Run(SteelShown + "wait 0.5; show Cube; wait 2; show Cube");
		// The Z angle of each Cube show is parsed with the invariant culture, so the decimal point
		// reads the same under any locale.
		float[] z = steel.Each("show Cube").Select(l => float.Parse(System.Text.RegularExpressions.Regex.Match(l, "euler \\(0\\.0, 0\\.0, ([0-9.]+)\\)").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
		// The two shows are 2 s apart. With precision 0 the difference is rounded to a whole
		// number before comparing, so anything from 29.5 to 30.5 passes, which is 15 degrees a
		// second.
		Assert.Equal(30, z[1] - z[0], 0);
		string max = PlayerRun.Run(MenuClosed + "found MS3_MaxFloor; wait 1; hold btn_GyroRight 0.5; show Drag_Halo; wait 1; show Drag_Halo");
		// The pattern accepts a Y angle from 10.0 to 29.9 after holding for 0.5 s, and the second
		// show, 1 s later, must read exactly 32.0.
		Assert.Matches("euler \\(0\\.0, (1[0-9]|2[0-9])\\.[0-9], 0\\.0\\)", max.Each("show Drag_Halo")[0]);
		Assert.Contains("euler (0.0, 32.0, 0.0)", max.Each("show Drag_Halo")[1]);
		string center = PlayerRun.Run(MenuClosed + "found MS6_CommandCenter; wait 1; show Hex_Left; show Hex_TopRight; tap 640 360; show Hologram; orient Portrait; wait 1; show InfoPanel; orient LandscapeLeft; wait 1; show InfoPanel");
		Assert.Contains("position (-272.0, 0.0, 265.0)", center.After("show Hex_Left"));
		Assert.Contains("position (272.0, 153.0, 265.0)", center.After("show Hex_TopRight"));
		Assert.Contains("clip spin", center.After("show Hologram"));
		// The info panel follows the orientation. In Portrait it sits at (0, 4, 10) turned 90
		// degrees about Z, and in LandscapeLeft at (4, 0, 10) with no turn.
		Assert.Contains("position (0.0, 4.0, 10.0) euler (0.0, 0.0, 90.0)", center.Each("show InfoPanel")[0]);
		Assert.Contains("position (4.0, 0.0, 10.0) euler (0.0, 0.0, 0.0)", center.Each("show InfoPanel")[1]);
	}

	[Fact]
	public void TurnButtonsTurnTheCameraAndAGyroscopeReplacesThem () {
		// Angles wrap into 0..360. Y 298 is 62 degrees below 0 after the 1 s hold, and X 275 is 85
		// degrees below 0 after the 2 s hold.
		string output = PlayerRun.Run("wait 1; hold btn_GyroLeft 1; show ARCamera - 2; hold btn_GyroUp 2; show ARCamera - 2");
		Assert.Contains("euler (0.0, 298.0, 0.0)", output.Each("show ARCamera - 2")[0]);
		Assert.Contains("euler (275.0, 298.0, 0.0)", output.Each("show ARCamera - 2")[1]);
		// With the "--gyro" argument the screen lists no btn_Gyro controls, and the camera's Z
		// angle follows the orientation: 90 at first, 0 in Portrait and 270 in LandscapeRight.
		string gyro = PlayerRun.Run("wait 1; screen; show ARCamera - 2; orient Portrait; show ARCamera - 2; orient LandscapeRight; show ARCamera - 2", "--gyro");
		Assert.DoesNotContain("btn_Gyro", gyro.After("screen"));
		Assert.Contains("euler (0.0, 0.0, 90.0)", gyro.Each("show ARCamera - 2")[0]);
		Assert.Contains("euler (0.0, 0.0, 0.0)", gyro.Each("show ARCamera - 2")[1]);
		Assert.Contains("euler (0.0, 0.0, 270.0)", gyro.Each("show ARCamera - 2")[2]);
	}

	[Fact]
	public void CommandCentreTapPlaysTheVideoThenTheSecondConversationAndMayReplay () {
		string narrativeEnded = MenuClosed + "press btn_Continue; wait 1; press btn_Continue; wait 1; press btn_Continue; wait 1; ";
		// Taps are read in order. Taps[0] comes before any continue and plays nothing. Taps[1],
		// [2] and [3] each follow a continue and play Video.mp4. Taps[4] follows btn_Home and
		// plays nothing.
		string output = PlayerRun.Run(narrativeEnded + "found MS6_CommandCenter; wait 2; tap 640 360; press btn_Continue; wait 2; tap 640 360; wait 2; screen; " +
			"press btn_Continue; wait 2; tap 640 360; press btn_Continue; wait 2; tap 640 360; press btn_Home; wait 1; tap 640 360");
		string[] taps = output.Each("tap 640 360");
		Assert.DoesNotContain("device: movie", taps[0]);
		Assert.Contains("device: movie Video.mp4", taps[1]);
		Assert.Contains("That was the mission. Good luck out there.", output.After("screen"));
		Assert.Contains("device: movie Video.mp4", taps[2]);
		Assert.Contains("device: movie Video.mp4", taps[3]);
		Assert.DoesNotContain("device: movie", taps[4]);
		// Here the command centre is lost after one continue, so tapping the cycle must not play
		// the movie, and after Escape btn_Continue is active.
		string unarmed = PlayerRun.Run(narrativeEnded + "found MS6_CommandCenter; wait 2; press btn_Continue; wait 1; lost MS6_CommandCenter; found MS1_TurboCycle; wait 1; tap 640 360; key Escape; wait 1; show btn_Continue");
		Assert.DoesNotContain("device: movie", unarmed);
		Assert.Contains("show: btn_Continue active", unarmed.After("show btn_Continue"));
	}
}

/// <summary>
/// Tests in one xUnit collection do not run in parallel, which matters because these change static
/// Engine, SystemInfo and Application state.
/// </summary>
[Collection("engine")]
public class CameraMotionTests {
	[Fact]
	public void GyroscopeSetsWorldCentreModeNoneUntilTheCameraGoes () {
		Engine.Reset();
		Engine.output = _ => { };
		SystemInfo.supportsGyroscope = true;
		Application.persistentDataPath = PlayerRun.NewDataFolder();
		try {
			Scenes.Register();
			Engine.LoadNow("Start", false);
			Engine.Frame();
			// With a gyroscope, one frame of the Start scene sets the world centre mode to NONE,
			// and loading Start_PlayGame brings FIRST_TARGET back.
			Assert.Equal(QCARBehaviour.WorldCenterMode.NONE, QCARManager.Instance.WorldCenterMode);
			Engine.LoadNow("Start_PlayGame", false);
			Assert.Equal(QCARBehaviour.WorldCenterMode.FIRST_TARGET, QCARManager.Instance.WorldCenterMode);
		} finally {
			// The finally block restores the gyroscope flag and console output so that later tests
			// in the process see defaults.
			SystemInfo.supportsGyroscope = false;
			Engine.output = System.Console.WriteLine;
		}
	}

	[Fact]
	public void TogglePauseRotationStopsAndResumesTheCube () {
		Engine.Reset();
		Engine.output = _ => { };
		GameObject cube = new GameObject("Cube");
		CubeRotator rotator = cube.AddComponent<CubeRotator>();
		for (int i = 0; i < 30; i++) {
			Engine.Frame();
		}
		rotator.togglePauseRotation();
		// The Z angle is taken while paused, so both later checks are measured from it.
		float paused = cube.transform.eulerAngles.z;
		for (int i = 0; i < 30; i++) {
			Engine.Frame();
		}
		// Thirty frames while paused must leave the angle unchanged to three decimals.
		Assert.Equal(paused, cube.transform.eulerAngles.z, 3);
		rotator.togglePauseRotation();
		for (int i = 0; i < 30; i++) {
			Engine.Frame();
		}
		// Resuming for thirty more frames must add 15 degrees, compared to one decimal.
		Assert.Equal(paused + 15, cube.transform.eulerAngles.z, 1);
		Engine.output = System.Console.WriteLine;
	}
}
