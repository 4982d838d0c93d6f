/*
 * Wraps Flurry analytics on Android in a lazily created singleton. It chooses a config by app
 * language and starts a session with that config's "android" key. The session ends on pause or
 * quit and starts again on resume. Event logs a plain event. TimedEvent toggles per name: the
 * first call starts a timed event and the next call ends it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Metrics: MonoBehaviour {
	
	ConfigFileParser _cfp;

	private List<string> createdTimedEvents;

	private static Metrics _instance = null;
	public static Metrics Instance {
		get {
			if (_instance == null) {
				GameObject go = GameObject.Find("Metrics");
				
				if (go == null) {
					go = new GameObject("Metrics");
				}
				
				// AddComponent runs Awake immediately, which assigns _instance before the getter
				// returns.
				go.AddComponent<Metrics>();
			}
			return _instance;
		}
	}
	
	void Awake() {
		_instance = this;
		
		InitFromConfig();
	}
	
	void InitFromConfig() {
		createdTimedEvents = new List<string>();
		// Reading appLanguage runs LanguageManager's static constructor if it has not run yet.
		if (LanguageManager.appLanguage == LanguageManager.Lang.English) {
			_cfp = new ConfigFileParser ("flurry");
		}
		else if(LanguageManager.appLanguage == LanguageManager.Lang.French)
		{
			_cfp = new ConfigFileParser ("flurry_fre");
		}
		else
		{
			_cfp = new ConfigFileParser ("flurry");
		}
		// A session continues if the app comes back within 60,000 ms.
		FlurryAndroid.setContinueSessionMillis (60 * 1000);
		
		FlurryAndroid.onStartSession (_cfp["android"], false, false);
	}
	
	void OnApplicationQuit() {
		FlurryAndroid.onEndSession();
	}
	
	void OnApplicationPause(bool paused) {
		if (!paused) {
			FlurryAndroid.onStartSession (_cfp["android"], false, false);
		} else {
			FlurryAndroid.onEndSession();
		}
	}
	
	public static void Event(string eventName) {
		Instance.NormalEvent(eventName);
	}
	
	public static void TimedEvent(string eventName) {
		// Names are matched lowercased, so "Level" followed by "LEVEL" ends the timed event that
		// the first call started.
		if (Instance.createdTimedEvents.Contains (eventName.ToLower ())) {
			Instance.createdTimedEvents.Remove(eventName.ToLower());
			FlurryAndroid.endTimedEvent (eventName);
		} else {
			Instance.createdTimedEvents.Add(eventName.ToLower());
			FlurryAndroid.logEvent (eventName, true);
		}

		Debug.Log ("Logging timed event: " + eventName);
		Debug.Log ("Timed events: " + Instance.createdTimedEvents.Count);
	}

	private void NormalEvent (string eventName) {
		FlurryAndroid.logEvent (eventName, false);
		Debug.Log ("Logging untimed event: " + eventName);
	}
}
