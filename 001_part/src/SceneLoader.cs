using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// SceneLoader streams in Unity scenes from the website containing the app.
/// Once downloaded, the scene will be saved to the device.
/// </summary>
public class SceneLoader : MonoBehaviour {

	public static bool streamingEnabled;
	public string baseURL;
	public string version;
	public string platform = "Android";
	
	public static bool isLoading;
	public static string sceneName;

	/// <summary>
	/// Loading Event
	/// </summary>
	public static event System.Action loadingBegan;
	public static event System.Action loadingComplete;
	public static event System.Action<float> progressUpdate;

	/// <summary>
	/// Scene loading event for if the scene doesn't load for some reason (no network access?)
	/// </summary>
	public event System.Action downloadError;

	// Scene loader monobehavior instance
	private static SceneLoader instance = null;

	/// <summary>
	/// Creating the component runs Awake, which sets instance before it is returned.
	/// </summary>
	public static SceneLoader Instance{
		get {
			if (instance == null) {
				GameObject go = new GameObject("SceneLoader");
				go.AddComponent<SceneLoader> ();
			}

			return instance;
		}
	}

	// Attempt to stream and cache the scene to download from, then load when available
	public static void cacheThenLoadScene(params string[] names) {
		Instance.StartCoroutine(cacheThenLoad (names));
	}

	/// <summary>
	/// Each scene is fully downloaded before its load starts. The next download waits for that
	/// download only, not for the load. The first scene replaces the current level; the rest are
	/// added.
	/// </summary>
	public static IEnumerator cacheThenLoad(params string[] names) {
		Instance._scenesToLoad = names.Length;
		// isLoading becomes true only when loadingBegan has a subscriber; loadingComplete works
		// the same way.
		if (loadingBegan != null) {
			loadingBegan ();
			isLoading = true;
		}

		for (int i = 0; i < names.Length; i++) {
			yield return Instance.StartCoroutine(instance.streamScene (names[i], false, false));

			if (i == 0) {
				Instance.StartCoroutine(instance.streamScene (names[i], true, false));
			} else {
				Instance.StartCoroutine(instance.streamScene (names[i], true, true));
			}
		}
	}

	// Internal
	private int _scenesToLoad;
	private float _progress;
	private float _lastProgress; // Save unity progress at the time it ended

	void Awake () {
		instance = this;
		
		ConfigFileParser cfg = new ConfigFileParser("Build/streaming");
		ConfigFileParser version = new ConfigFileParser("Build/version");
		
		this.version = version["version"];
		
		// Only the exact string "true" enables streaming.
		if (cfg["enabled"] == "true") {
			streamingEnabled = true;
		} else {
			streamingEnabled = false;
		}
		this.baseURL = cfg["url"];
		// Keeps the loader alive across the level loads it starts.
		DontDestroyOnLoad (instance);
	}

	void Start () {
		// Make sure we can lazy load in the background
		Application.backgroundLoadingPriority = ThreadPriority.Low;
	}

	void OnLevelWasLoaded () {
		_progress = 0;
		_lastProgress = 0;

		if (loadingComplete != null) {
			loadingComplete();
			isLoading = false;
		}
	}

	/// <summary>
	/// Loads the scene with the specific path from Assets (level scene names can be found in build for both the scene, and
	/// the assetbundle names
	/// </summary>
	/// <param name="names">Names.</param>
	public static void loadScene(params string[] names) {
		Instance._scenesToLoad = names.Length;
		if (loadingBegan != null) {
			loadingBegan ();
			isLoading = true;
		}
		Debug.Log ("Loading " + Instance._scenesToLoad);
		
		for (int i = 0; i < names.Length; i++) {
			if (i == 0) {
				SceneLoader.sceneName = names[0];
				Instance.StartCoroutine(instance.streamScene (names[i], true, false));
			} else {
				Instance.StartCoroutine(instance.streamScene (names[i], true, true));
			}
		}
	}
	
	/// <summary>
	/// Loading the scene named [name] (the name you see in Build/scene), using streaming frorm
	/// the URL specified in Config/Build/streaming
	/// </summary>
	/// <param name="name">Name.</param>
	/// <param name="loadImmediately">If set to <c>true</c> load immediately.</param>
	/// <param name="loadAdditive">If set to <c>true</c> load additive.</param>
	public IEnumerator streamScene (string name, bool loadImmediately, bool loadAdditive) {
		yield return StartCoroutine (streamBundle (name, loadImmediately, loadAdditive));
	}

	private IEnumerator streamBundle (string name, bool loadImmediately, bool loadAdditive) {
						
		string url = "http://" + baseURL + "/" + version + "/" + platform + "/" + name + ".unity3d";

		AssetBundle scene = null;

		// Skipped when streaming is off or the scene is already loadable, either built in or from
		// a loaded bundle.
		if (streamingEnabled && !Application.CanStreamedLevelBeLoaded (name)) {

			Debug.Log ("Trying to load " + name + " from " + url);

			// The version with its dots removed ("1.2.3" gives 123) is the cache version and the
			// PlayerPrefs key suffix; a non-numeric version throws. Offline without a cached flag,
			// downloadError fires and nothing loads.
			if (!isSceneCached (name, System.Convert.ToInt32(version.Replace(".", String.Empty))) && Application.internetReachability == NetworkReachability.NotReachable) {
				if (downloadError != null) {
					this.downloadError();
				}

				yield break;
			}

			WWW download = WWW.LoadFromCacheOrDownload (url, System.Convert.ToInt32(version.Replace(".",  String.Empty)));

			// Polls every 0.1 s and reports download progress.
			while (!download.isDone) {
				yield return new WaitForSeconds(0.1f);
				UpdateProgress(download.progress);
				yield return null;
			}

			yield return download;			

			if (download.error != null) {
				Debug.LogError ("ERROR DOWNLOADING: " + download.error);

				if (downloadError != null) {
					this.downloadError();
				}

				yield break;
			}

			// Flagged only after a download with no error.
			setSceneCached (name, System.Convert.ToInt32(version.Replace(".",  String.Empty)));

			Debug.Log ("Flagged " + name + " v." + version + " as cached");
			
			// Reading assetBundle loads the bundle, which is what lets the level load by name
			// below.
			if (!Application.CanStreamedLevelBeLoaded (name)) {
				scene = download.assetBundle;
			}
		} else {
			Debug.Log ("Loading scene locally");
		}

		// With loadImmediately false the scene is only downloaded and cached.
		if (loadImmediately && !loadAdditive) {
			
			AsyncOperation load = Application.LoadLevelAsync (name);

			StartCoroutine(progressDequeue(load));
		} else if (loadImmediately && loadAdditive) {
			
			AsyncOperation load = Application.LoadLevelAdditiveAsync (name);
			
			StartCoroutine(progressDequeue (load));
			
		}
		
		// Wait for next frame before continuing
		yield return null;		
	}

	/// <summary>
	/// start downloading all scenes passed as an array and cache them.
	/// </summary>
	/// <param name="names"></param>
	public static void cacheScene(params string[] names) {

		// Starts every download at once; nothing is loaded.
		Instance._scenesToLoad = names.Length;
		for (int i = 0; i < names.Length; i++) {
			Instance.StartCoroutine(instance.streamScene (names[i], false, false));
		}
	}

	/// <summary>
	/// load scene passed as parameter with additive mode
	/// </summary>
	/// <param name="name"></param>
	public static void loadSceneAdditive(params string[] names) {

		Instance._scenesToLoad = names.Length;
		for (int i = 0; i < names.Length; i++) {
			Instance.StartCoroutine(instance.streamScene (names[i], true, true));
			
		}
	}

	/// <summary>
	/// Check whether the scene is flagged as cached
	/// </summary>
	/// <param name="name"></param>
	/// <param name="appVersion"></param>
	private bool isSceneCached (string name, int appVersion) {
		// Key looks like "SceneCache_Level1_123".
		if (PlayerPrefs.GetInt("SceneCache_" + name + "_" + appVersion, 0) > 0) {
			Debug.Log ("Found scene " + name + " as cached");
			return true;
		}
		
		Debug.Log ("Didn't find scene " + name + " as cached");
		return false;
	}

	/// <summary>
	/// Flag the scene as downloaded/cached/downloadable
	/// </summary>
	/// <param name="name"></param>
	/// <param name="appVersion"></param>
	private void setSceneCached (string name, int appVersion) {
		PlayerPrefs.SetInt("SceneCache_" + name + "_" + appVersion, 1);
		// Written to disk at once, so the flag survives an abrupt exit.
		PlayerPrefs.Save ();
	}

	private IEnumerator progressDequeue (AsyncOperation scene) {
		while (!scene.isDone) {
			yield return new WaitForSeconds(0.1f);
			UpdateProgress(scene.progress);
			yield return null;
		}

		// Each finished load adds 1, so overall progress is (finished + current) / scenes: with 3
		// scenes and the second at 0.5, (1 + 0.5) / 3 = 0.5.
		_lastProgress++;
		yield return null;
	}

	private void UpdateProgress (float progress) {
		_progress = _lastProgress + progress;

		Debug.Log ("(Unity) scene loading progress: " + _progress);

		if (progressUpdate != null) {
			// Clamped to 0..1, because download progress also feeds _progress and can push the sum
			// past the count.
			progressUpdate(Mathf.Clamp01(_progress / _scenesToLoad));
		}
	}
	
}
