// Stand-in for the Flurry analytics plug-in: records sessions and events and prints flurry: lines.
using System.Collections.Generic;
using UnityEngine;

public class FlurryAndroid {
	public static readonly List<string> events = new List<string>();
	public static string sessionKey;

	public static void setContinueSessionMillis (long milliseconds) {
	}

	public static void onStartSession (string apiKey, bool initializeInAppBilling, bool enableTestAds) {
		sessionKey = apiKey;
		Engine.Print("flurry: session start " + apiKey);
	}

	public static void onEndSession () {
		sessionKey = null;
		Engine.Print("flurry: session end");
	}

	public static void logEvent (string eventName, bool isTimed) {
		events.Add(eventName);
		Engine.Print("flurry: " + (isTimed ? "timed event start " : "event ") + eventName);
	}

	public static void endTimedEvent (string eventName) {
		Engine.Print("flurry: timed event end " + eventName);
	}
}
