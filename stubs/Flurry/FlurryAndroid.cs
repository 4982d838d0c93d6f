// Stand-in for the Flurry analytics plug-in: records sessions and events and prints flurry: lines.
using UnityEngine;

public class FlurryAndroid {
	public static void setContinueSessionMillis (long milliseconds) {
	}

	public static void onStartSession (string apiKey, bool initializeInAppBilling, bool enableTestAds) {
		Engine.Print("flurry: session start " + apiKey);
	}

	public static void onEndSession () {
		Engine.Print("flurry: session end");
	}

	public static void logEvent (string eventName, bool isTimed) {
		Engine.Print("flurry: " + (isTimed ? "timed event start " : "event ") + eventName);
	}

	public static void endTimedEvent (string eventName) {
		Engine.Print("flurry: timed event end " + eventName);
	}
}
