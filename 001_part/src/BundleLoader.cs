/*
 * Loads named asset bundles into a shared dictionary. Each bundle comes from the streaming assets
 * folder first, then from a copy downloaded earlier into persistent storage, and otherwise from an
 * HTTP download that is saved there. Awake reads the base URL and build version from config, and
 * the last download version from PlayerPrefs. A saved copy is used only while the build version
 * does not exceed that stored version. Load is a coroutine and must be run through StartCoroutine.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public partial class BundleLoader : MonoBehaviour {

	private static BundleLoader _instance;
	private Dictionary<string, AssetBundle> _bundles;
	private string _baseURL;
	private int _version;
	private int _lastVersion;

	public static BundleLoader Instance {
		get {
			// AddComponent runs Awake at once, which sets _instance, so the getter returns the new
			// component.
			if (_instance == null) {
				GameObject go = new GameObject("BundleLoader");
				go.AddComponent<BundleLoader>();
			}
			return _instance;
		}
	}

	public static Dictionary<string, AssetBundle> Bundles {
		get {
			return Instance._bundles;
		}
	}

	void Awake () {
		_instance = this;
		_bundles = new Dictionary<string, AssetBundle>();

		ConfigFileParser cfg = new ConfigFileParser("Build/streaming");
		ConfigFileParser version = new ConfigFileParser("Build/version");

		// The asset name is appended straight after this value, so any separator must be part of
		// the configured url.
		_baseURL = "http://" + cfg["url"] ;
		// Non-numeric text here throws.
		_version = System.Convert.ToInt32(version["version"]);
		_lastVersion = PlayerPrefs.GetInt("LastAssetBundleDownloadVersion", 0);
	}

	public IEnumerator Preload(params string[] assets) {
		foreach (string asset in assets) {
			// Yielding the started coroutine waits for each load to finish, so assets load one
			// after another.
			yield return StartCoroutine(Load(asset));
		}
		yield return null;
	}

	public void LoadAsset (string asset) {
		StartCoroutine(Load (asset));
	}

	public IEnumerator Load(string asset) {
		string path = Application.streamingAssetsPath + "/Bundles/" + asset + ".asset";		
		string streamedPath = Application.persistentDataPath + "/Bundles/" + asset + ".asset";

		Debug.Log("CHECKING FOR FILE:");

		AssetBundle bundle;

		// The order of checks gives priority to the streaming assets folder over the persistent
		// copy, and to the persistent copy over the network.
		if (File.Exists(path)) {
			Debug.Log ("Loading asset bundle from disk: " + path) ;
			bundle  = AssetBundle.CreateFromFile(path);
		} else if (File.Exists(streamedPath) && _version <= _lastVersion) {
			Debug.Log ("Loading cached asset bundle from disk: " + streamedPath);
			bundle = AssetBundle.CreateFromFile(streamedPath);
		} else {
			Debug.Log("Bundle not found, trying to download: " + _baseURL + asset + ".asset");

			WWW download = new WWW (_baseURL + asset + ".asset");

			yield return download;

			if (download.error == null) {
				if (!Directory.Exists(Application.persistentDataPath + "/Bundles/")) {
					Debug.Log("Creating Bundles directory");
					Directory.CreateDirectory(Application.persistentDataPath + "/Bundles/");
				}
				
				File.WriteAllBytes(streamedPath, download.bytes);
				
				Debug.Log("Download completed: " + streamedPath);
				
				if (File.Exists(streamedPath)) {
						
					bundle = AssetBundle.CreateFromFile(streamedPath);
					
					// For example, build 5 with last download 4 ignores saved copies and downloads
					// again. It then stores 5, so later loads reuse the saved files.
					if (_version > _lastVersion) {
						PlayerPrefs.SetInt("LastAssetBundleDownloadVersion", _version);
					}
				} else {
					Debug.LogError("Writing downloaded bundle to disk failed!");
					bundle = null;
				}
			} else {
				Debug.LogError("Error downloading: " + download.error);
				Debug.Log("SKIPPED DOWNLOAD BUT NOT ON DISK");
				bundle = null;
			}

			download.Dispose();
			download = null;

		}	

		// Failed loads store null, which isBundleAvailable reports as unavailable.
		_bundles[asset] = bundle;

		yield return null;
	}

	public static GameObject InstantiateMainAsset (string name, bool unloadBundle = true) {
		return InstantiateMainAsset<GameObject>(name, unloadBundle);
	}
	
	public static void Unload(string name) {
		if (Instance._bundles.ContainsKey(name) && Instance._bundles[name] != null) {
			// Unload(false) frees the bundle but keeps objects already loaded from it.
			Instance._bundles[name].Unload(false);
			Instance._bundles[name] = null;
		}
	}

	private static bool isBundleAvailable(string name) {
		if (!Instance._bundles.ContainsKey(name) || Instance._bundles[name] == null) {
			Debug.LogError("Bundle has not been loaded, or has already been instantiated");
			return false;
		}
		
		return true;
	}

}
