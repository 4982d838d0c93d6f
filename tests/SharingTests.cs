/*
 * Checks photo capture and sharing, mostly by running the player process against one data folder
 * and inspecting the files it writes there. Tracked closes the menu and finds a marker so the
 * screenshot button is on screen. NativeSharingTests runs in the engine collection instead,
 * sending native messages straight to NativeSharing and recording which events fire.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SharingTests {
	private const string Tracked = "wait 1; press Menu_Main; wait 1; found MS1_TurboCycle; wait 1; ";

	/// <summary>
	/// Reads a PNG header: after the 8-byte signature and the IHDR length and type, width is
	/// big-endian in bytes 16–19 and height in 20–23; bytes 00 00 05 00 give 1280.
	/// </summary>
	private static int[] PngSize (string path) {
		byte[] d = File.ReadAllBytes(path);
		return new[] { d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19], d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23] };
	}

	[Fact]
	public void PhotoIsAPngOfTheScreenTurnedInPortraitAndThePreviewCloses () {
		string data = PlayerRun.NewDataFolder();
		string first = PlayerRun.Run(Tracked + "press btn_Screenshot; wait 1", "", data);
		// Single also asserts that exactly one screenshot exists.
		string landscape = Directory.GetFiles(data, "screenshot*.png").Single();
		Assert.Equal(new[] { 1280, 720 }, PngSize(landscape));
		string output = PlayerRun.Run(Tracked + "orient Portrait; screen; press btn_Screenshot; wait 1; screen; tap 160 630; wait 1; screen", "", data);
		// The second run reuses the folder yet still finds one file, under another name, so the
		// new photo replaces the earlier one.
		string portrait = Directory.GetFiles(data, "screenshot*.png").Single();
		Assert.NotEqual(landscape, portrait);
		Assert.Equal(new[] { 720, 1280 }, PngSize(portrait));
		// The photo path is kept in the player prefs file as a tab-separated PhotoPath entry.
		Assert.Contains("PhotoPath\t" + portrait, File.ReadAllText(Path.Combine(data, "playerprefs.txt")));
		string[] screens = output.Each("screen");
		Assert.Contains("screen: btn_Screenshot", screens[0]);
		Assert.Contains("screen: btn_Share", screens[1]);
		Assert.DoesNotContain("btn_Screenshot", screens[1]);
		Assert.Contains("screen: btn_Screenshot", screens[2]);
		Assert.DoesNotContain("btn_Share", screens[2]);
	}

	[Fact]
	public void ShareAsksTheAgeOnceAndOnlyLetsThirteenAndOverShare () {
		string data = PlayerRun.NewDataFolder();
		// The first answer is not a valid MMDDYYYY date, cancel refuses sharing, the next answer
		// is too young, and the last one is old enough.
		string output = PlayerRun.Run(Tracked + "press btn_Screenshot; wait 1; " +
			"press btn_Share; answer 13131313; button OK; press btn_Share; cancel; button OK; " +
			"press btn_Share; answer 06152020; button OK; press btn_Share; answer 06152000; press btn_Share", "", data);
		string photo = Directory.GetFiles(data, "screenshot*.png").Single();
		Assert.Contains("device: alert Error: You are required to enter your birthdate in the format: MMDDYYYY", output.After("answer 13131313"));
		Assert.Contains("device: alert Sorry: We are not permitted to let you share photos unless you enter your age.", output.After("cancel"));
		string young = output.After("answer 06152020");
		Assert.Contains("device: alert Sorry: You are not of age to share images.", young);
		// Even when sharing is refused, the photo is expected to be copied into the Gallery
		// folder.
		Assert.True(File.Exists(Path.Combine(data, "Gallery", Path.GetFileName(photo))));
		Assert.DoesNotContain("device: share", young);
		Assert.Contains("device: share " + photo + " share text Mail Subject", output.After("answer 06152000"));
		// Once an age has passed, a later share skips the prompt and shares at once.
		string again = output.Each("press btn_Share").Last();
		Assert.DoesNotContain("device: prompt", again);
		Assert.Contains("device: share " + photo, again);
	}

	[Fact]
	public void ShareResultsReachTheirEventsAndMetrics () {
		// The share and sharefail commands simulate the native result: a success raises its
		// metrics event, while a failure is only logged.
		string output = PlayerRun.Run(Tracked + "press btn_Screenshot; wait 1; share Mail; sharefail Twitter");
		Assert.Contains("flurry: event MailStart", output.After("share Mail"));
		Assert.Contains("log: Action Failed : Twitter", output.After("sharefail Twitter"));
		Assert.DoesNotContain("flurry: event", output.After("sharefail Twitter"));
	}

	[Fact]
	public void TestButtonsShareTakePhotosAndRemoveOthers () {
		string data = PlayerRun.NewDataFolder();
		// The Start_Test argument turns on the test buttons; the last run, without it, finds
		// Button_share inactive.
		string output = PlayerRun.Run(Tracked + "press Button_photo; wait 1; press Button_share; press Button_test; show Button_test", "Start_Test", data);
		string photo = Directory.GetFiles(data, "screenshot*.png").Single();
		Assert.Contains("device: share " + photo, output.After("press Button_share"));
		Assert.Contains("player: no object Button_test", output.After("show Button_test"));
		Assert.Contains("player: no active object Button_share", PlayerRun.Run(Tracked + "press btn_Screenshot; wait 1; press Button_share"));
	}
}

[Collection("engine")]
public class NativeSharingTests {
	[Fact]
	public void EachActionRaisesItsOwnSuccessAndFailureEvents () {
		// Reset clears the state left by earlier engine tests. Each message is expected to raise
		// the general shared event with the action name first, then the action's own event.
		Engine.Reset();
		NativeSharing sharing = NativeSharing.Instance;
		string raised = "";
		sharing.SavedSuccess += () => raised += "saved ";
		sharing.SavedFailed += () => raised += "not-saved ";
		sharing.TextMessageSuccess += () => raised += "text ";
		sharing.EmailFailed += () => raised += "mail-failed ";
		sharing.SharedSuccess += name => raised += "ok:" + name + " ";
		sharing.SharedFailed += name => raised += "failed:" + name + " ";
		com.unity3d.player.UnityPlayer.UnitySendMessage("NativeSharing", "Action_Succeeded", "CameraRoll");
		com.unity3d.player.UnityPlayer.UnitySendMessage("NativeSharing", "Action_Failed", "CameraRoll");
		com.unity3d.player.UnityPlayer.UnitySendMessage("NativeSharing", "Action_Succeeded", "Text");
		com.unity3d.player.UnityPlayer.UnitySendMessage("NativeSharing", "Action_Failed", "Mail");
		Assert.Equal("ok:CameraRoll saved failed:CameraRoll not-saved ok:Text text failed:Mail mail-failed ", raised);
		Assert.Equal("UIActivityTypePostToFacebook", NativeSharing.ACTVT_FACEBOOK);
		Assert.Equal("UIActivityTypeMessage", NativeSharing.ACTVT_SMS);
	}
}
