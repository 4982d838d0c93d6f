/*
 * Exercises the in-process engine loaders: scene streaming and caching, asset bundle sources, the
 * language setting with its metrics key, native popups and small helpers. Every test class in the
 * "engine" collection shares one LocalServer, so tests put files under its root and delete them to
 * steer downloads. Each test works inside an EngineRun, advancing frames with Frames or Until and
 * reading printed lines through lines and Output. The scene test removes its static event handlers
 * in a finally block, and the language test restores dataPath, so later tests in the collection do
 * not inherit them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Binds the "engine" collection name to one shared LocalServer; xUnit runs tests in the same
/// collection one after another, which matters because the loaders and Application settings touched
/// here are static.
/// </summary>
[CollectionDefinition("engine")]
public class EngineCollection : ICollectionFixture<LocalServer> {
}

[Collection("engine")]
public class LoadingTests {
	/// <summary>
	/// Fixture injected by xUnit; files given to Put land under its root, which is where the tests
	/// delete them to make a later download fail.
	/// </summary>
	private readonly LocalServer server;

	public LoadingTests (LocalServer server) {
		this.server = server;
	}

	/// <summary>
	/// One engine run covers additive loading, a full streamed load with events, a 404 cache
	/// request, an offline load, a scene included in the build, and a cache-then-load after the
	/// server copy is gone.
	/// </summary>
	[Fact]
	public void SceneLoaderStreamsCachesAndLoadsScenesTheBuildLacks () {
		using (EngineRun run = new EngineRun()) {
			// The third argument true registers these as scenes the build lacks; Local below omits
			// it and is loaded locally. Missing and Offline get no server file, so fetching them
			// fails.
			foreach (string name in new[] { "Streamed", "Added", "Offline", "Missing" }) {
				// Copies the loop variable so each root-creating lambda captures its own name.
				string scene = name;
				Engine.RegisterScene(scene, () => new GameObject(scene + "Root"), true);
			}
			Engine.RegisterScene("Local", () => new GameObject("LocalRoot"));
			// The leading 1 in the server path is the same number that ends the SceneCache_ keys
			// checked below.
			server.Put("1/Android/Streamed.unity3d", "Streamed\n");
			server.Put("1/Android/Added.unity3d", "Added\n");
			SceneLoader.loadSceneAdditive("Added");
			run.Until(() => GameObject.Find("AddedRoot") != null);
			// Extra frames let the loader print its remaining progress lines before they are
			// checked.
			run.Frames(10);
			const string progressLine = "log: (Unity) scene loading progress: ";
			// Each progress value is parsed with the invariant culture, so a decimal point reads
			// the same on any machine, and must not exceed 1; "0.9" passes, while "1.5" would
			// fail.
			Assert.All(run.lines.FindAll(l => l.StartsWith(progressLine)), l => Assert.True(float.Parse(l.Substring(progressLine.Length), System.Globalization.CultureInfo.InvariantCulture) <= 1, l));
			List<string> events = new List<string>();
			// The handlers are kept in variables so the finally block can unsubscribe these exact
			// delegates from the static events.
			Action began = () => events.Add("began"), complete = () => events.Add("complete");
			Action<float> progress = p => events.Add("progress");
			SceneLoader.loadingBegan += began;
			SceneLoader.loadingComplete += complete;
			SceneLoader.progressUpdate += progress;
			try {
				SceneLoader.loadScene("Streamed");
				run.Until(() => GameObject.Find("StreamedRoot") != null);
				run.Frames(10);
				// A successful streamed load is expected to mark the scene cached under
				// SceneCache_<name>_1 with value 1.
				Assert.Equal(1, PlayerPrefs.GetInt("SceneCache_Streamed_1"));
				Assert.Equal("Streamed", Application.loadedLevelName);
				// The HashSet collapses repeated progress events, so any number of them matches a
				// single entry; the next line requires began to come first.
				Assert.Equal(new[] { "began", "progress", "complete" }, new HashSet<string>(events));
				Assert.Equal("began", events[0]);

				SceneLoader.loadSceneAdditive("Added");
				run.Until(() => GameObject.Find("AddedRoot") != null);
				// Additive loading must keep the root of the streamed scene loaded before it.
				Assert.NotNull(GameObject.Find("StreamedRoot"));

				bool failed = false;
				// downloadError hangs off the loader instance, unlike the static events subscribed
				// above.
				SceneLoader.Instance.downloadError += () => failed = true;
				SceneLoader.cacheScene("Missing");
				// Missing has no server file, so cacheScene must end in the 404 download error.
				run.Until(() => failed);
				Assert.Contains("error: ERROR DOWNLOADING: 404", run.Output);

				failed = false;
				// While offline, after 30 frames the load must have reported an error, created no
				// root and left no cache entry; PlayerPrefs.GetInt returns 0 for an absent key.
				Application.offline = true;
				SceneLoader.loadSceneAdditive("Offline");
				run.Frames(30);
				Assert.True(failed);
				Assert.Null(GameObject.Find("OfflineRoot"));
				Assert.Equal(0, PlayerPrefs.GetInt("SceneCache_Offline_1"));
				Application.offline = false;

				// Local was registered without the flag, so it loads from the build; the
				// SceneLoader object is expected to survive this non-additive load.
				SceneLoader.loadScene("Local");
				run.Until(() => GameObject.Find("LocalRoot") != null);
				Assert.Contains("log: Loading scene locally", run.Output);
				Assert.NotNull(GameObject.Find("SceneLoader"));

				// With the server copy deleted, Added can only come from the cache filled earlier.
				// Waiting also for LocalRoot to vanish checks that this load replaced the Local
				// scene instead of adding to it.
				File.Delete(Path.Combine(server.root, "1", "Android", "Added.unity3d"));
				SceneLoader.cacheThenLoadScene("Added");
				run.Until(() => GameObject.Find("AddedRoot") != null && GameObject.Find("LocalRoot") == null);
			} finally {
				// Unsubscribing in finally keeps these static handlers from firing in later tests,
				// even when an assertion failed.
				SceneLoader.loadingBegan -= began;
				SceneLoader.loadingComplete -= complete;
				SceneLoader.progressUpdate -= progress;
			}
		}
	}

	/// <summary>
	/// Checks the bundle sources across two engine runs: a file in streaming assets, a server
	/// download that is then cached in persistent data, and finally that cached copy alone.
	/// </summary>
	[Fact]
	public void BundleLoaderTakesLocalThenCachedThenDownloadedBundles () {
		string local = Path.Combine(Application.streamingAssetsPath, "Bundles", "local.asset");
		Directory.CreateDirectory(Path.GetDirectoryName(local));
		File.WriteAllText(local, "LocalMain\n");
		server.Put("remote.asset", "RemoteMain\n");
		string persistent;
		using (EngineRun run = new EngineRun()) {
			// The persistent path is saved so the second run can look in the same cache folder.
			persistent = Application.persistentDataPath;
			BundleLoader loader = BundleLoader.Instance;
			loader.StartCoroutine(loader.Preload("local", "remote"));
			// Preload is done once remote appears in Bundles. Its downloaded copy must be written
			// under persistent Bundles, and the download version recorded as 1.
			run.Until(() => BundleLoader.Bundles.ContainsKey("remote"));
			Assert.Contains("log: Loading asset bundle from disk: " + local, run.Output);
			Assert.True(File.Exists(Path.Combine(persistent, "Bundles", "remote.asset")));
			Assert.Equal(1, PlayerPrefs.GetInt("LastAssetBundleDownloadVersion"));

			// Instantiating uses up the bundle: its entry becomes null, so a second call returns
			// null and logs an error.
			GameObject clone = BundleLoader.InstantiateMainAsset("remote");
			Assert.Equal("RemoteMain(Clone)", clone.name);
			Assert.Null(BundleLoader.Bundles["remote"]);
			Assert.Null(BundleLoader.InstantiateMainAsset("remote"));
			Assert.Contains("error: Bundle has not been loaded, or has already been instantiated", run.Output);

			// Unload keeps the key but nulls its value; LoadAsset then refills it from the local
			// file.
			BundleLoader.Unload("local");
			Assert.Null(BundleLoader.Bundles["local"]);
			loader.LoadAsset("local");
			run.Until(() => BundleLoader.Bundles["local"] != null);
			Assert.Null(BundleLoader.InstantiateMainAsset("never-loaded"));

			// Failed loads still add their key with a null value, which is why Until waits on
			// ContainsKey and not on a non-null entry.
			loader.LoadAsset("missing");
			run.Until(() => BundleLoader.Bundles.ContainsKey("missing"));
			Assert.Null(BundleLoader.Bundles["missing"]);
			Assert.Contains("error: Error downloading: 404", run.Output);

			Application.offline = true;
			loader.LoadAsset("offline");
			run.Until(() => BundleLoader.Bundles.ContainsKey("offline"));
			Assert.Null(BundleLoader.Bundles["offline"]);
			Assert.Contains("error: Error downloading: No network connection", run.Output);
		}
		// Removing both the local file and the server copy leaves the persistent cache as the only
		// source for the second run.
		File.Delete(local);
		File.Delete(Path.Combine(server.root, "remote.asset"));
		using (EngineRun run = new EngineRun()) {
			// The saved path is set again so this run looks in the first run's cache.
			Application.persistentDataPath = persistent;
			BundleLoader.Instance.LoadAsset("remote");
			run.Until(() => BundleLoader.Bundles.ContainsKey("remote"));
			Assert.Contains("log: Loading cached asset bundle from disk", run.Output);
			Assert.NotNull(BundleLoader.Bundles["remote"]);
		}
	}

	[Fact]
	public void LanguageFollowsTheConfigurationAndMetricsUsesItsKey () {
		string data = Application.dataPath;
		// The fresh data folder gets a language file naming french, plus the french metrics key
		// file copied from the real data folder.
		string french = PlayerRun.NewDataFolder();
		Directory.CreateDirectory(Path.Combine(french, "Resources", "Config"));
		File.WriteAllText(Path.Combine(french, "Resources", "Config", "language.txt"), "language:french\n");
		File.Copy(Path.Combine(data, "Resources", "Config", "flurry_fre.txt"), Path.Combine(french, "Resources", "Config", "flurry_fre.txt"));
		using (EngineRun run = new EngineRun()) {
			try {
				Application.dataPath = french;
				// The true argument lets Activator call a non-public constructor, so the manager
				// rereads the configuration; the finally block does the same after restoring
				// dataPath.
				Activator.CreateInstance(typeof(LanguageManager), true);
				Assert.Equal(LanguageManager.Lang.French, LanguageManager.appLanguage);
				Metrics.Event("Scanned");
				Metrics.TimedEvent("Playing");
				// Starting the same timed event twice is expected to print one start and one end
				// line.
				Metrics.TimedEvent("Playing");
				// Each active component gets a pause, a resume and a quit, which should print
				// session end, a new session start with the same key, and a final session end.
				foreach (Component c in Engine.ActiveComponents()) {
					Engine.Send(c, "OnApplicationPause", true);
					Engine.Send(c, "OnApplicationPause", false);
					Engine.Send(c, "OnApplicationQuit");
				}
				Assert.Equal(new[] {
					"flurry: session start FRENCHKEY0001", "flurry: event Scanned", "flurry: timed event start Playing", "flurry: timed event end Playing",
					"flurry: session end", "flurry: session start FRENCHKEY0001", "flurry: session end" }, run.lines.FindAll(l => l.StartsWith("flurry: ")));
			} finally {
				Application.dataPath = data;
				Activator.CreateInstance(typeof(LanguageManager), true);
			}
			Assert.Equal(LanguageManager.Lang.English, LanguageManager.appLanguage);
		}
	}

	[Fact]
	public void NativePopupShowsTheAlertOnTheDeviceAndADialogInTheEditor () {
		// On the device the popup becomes a native alert, and the Android manager's Button and
		// Cancel calls simulate the user's choice.
		using (EngineRun run = new EngineRun()) {
			string pressed = "";
			NativePopup.Create("Quit", "Leave the mission?", "Yes", "No", () => pressed += "yes ", () => pressed += "no ");
			Assert.Contains("device: alert Quit: Leave the mission? [Yes|No]", run.Output);
			EtceteraAndroidManager.Button("No");
			NativePopup.Create("Quit", "Leave the mission?", "Yes", "No", () => pressed += "yes ", () => pressed += "no ");
			// Cancel runs neither callback, so pressed gains nothing from this popup.
			EtceteraAndroidManager.Cancel();
			// A null second callback leaves the alert with only its first button, as the next
			// assertion shows.
			NativePopup.Create("Saved", "Photo saved.", "OK", "Cancel", () => pressed += "ok ", null);
			Assert.Contains("device: alert Saved: Photo saved. [OK]", run.Output);
			EtceteraAndroidManager.Button("OK");
			Assert.Equal("no ok ", pressed);

			// In the editor the popup is drawn in the scene and pauses time. The press at 640,280
			// should hit No, after which time resumes and the NativeEditorPopup object is gone.
			Application.isEditor = true;
			NativePopup.Create("Quit", "Leave the mission?", "Yes", "No", () => pressed += "yes ", () => pressed += "no ");
			run.Frames(2);
			Assert.Equal(0, Time.timeScale);
			Input.Press(640, 280);
			run.Frames(1);
			Input.Release();
			run.Frames(1);
			Assert.Equal("no ok no ", pressed);
			Assert.Equal(1, Time.timeScale);
			Assert.Null(GameObject.Find("NativeEditorPopup"));
		}
	}

	[Fact]
	public void HelpersConvertColoursFilterValuesAndScaleForTheDevice () {
		using (EngineRun run = new EngineRun()) {
			// Six or eight hex digits, with or without a leading #, convert to a colour whose last
			// pair is alpha (00 gives 0). Other input gives white and logs an error; "x00ff00" and
			// "fff" make the two counted below.
			Assert.Equal(new Color(1, 0, 0, 1), "ff0000".hexToColor());
			Assert.Equal(new Color(0, 1, 0, 1), "#00ff00".hexToColor());
			Assert.Equal(new Color(0, 0, 1, 0), "0000ff00".hexToColor());
			Assert.Equal(new Color(1, 1, 1, 0), "#ffffff00".hexToColor());
			Assert.Equal(Color.white, "x00ff00".hexToColor());
			Assert.Equal(Color.white, "fff".hexToColor());
			Assert.Equal(2, run.lines.FindAll(l => l == "error: Invalid hex string").Count);

			// With size 10, the first update of 1 is expected to return 1/3. The angle filter
			// reads 350 as -10 degrees, giving -3.333, and the vector filter turns 3 into 1.
			Assert.Equal(1 / 3f, new FloatFilter(10).Update(1), 4);
			Assert.Equal(-10 / 3f, new AngleFilter(10).Update(350), 3);
			Assert.Equal(3 / 3f, new Vector3Filter(10).Update(new Vector3(3, 0, 0)).x, 4);
			// Starting from identity in holder, one update toward a 90-degree yaw should land on
			// 90 to two decimal places.
			QuaternionFilter turn = new QuaternionFilter(30);
			turn.holder = Quaternion.identity;
			Assert.Equal(90, turn.Update(Quaternion.Euler(0, 90, 0)).eulerAngles.y, 2);

			// Expected factors for the test engine's screen: density 2 and resolution 1.25.
			Assert.Equal(2, PlatformUtils.densityFactor);
			Assert.Equal(1.25f, PlatformUtils.resolutionFactor);
		}
	}
}
