using UnityEngine;

/// <summary>
/// This class provides access to various platform utilities (i.g. densityFactor)
/// </summary>
public static class PlatformUtils {

	/// <summary>
	/// Reference width for resolutionFactor; a 2048x1536 screen gives 2.0.
	/// </summary>
	private const float BASE_RESOLUTION = 1024;

	/// <value> Density factor, which can be used to keep initial size of UI elements smaller. </value>
	public static float densityFactor {
		get {
			// The editor has no Android activity, so it returns 1.0 before touching the Java
			// bridge.
			if (Application.isEditor) {
				return 1.0f;
			}

			if (!densityFactor_.HasValue) {
				AndroidJavaObject resources = activity.Call<AndroidJavaObject>("getResources");
				AndroidJavaObject displayMetrics = resources.Call<AndroidJavaObject>("getDisplayMetrics");

				int density = displayMetrics.Get<int>("densityDpi");
				// 120 dpi maps to 1.0, so a 240 dpi screen gives 2.0. The value is cached after
				// the first read.
				densityFactor_ = density / 120.0f;
			}

			return densityFactor_.Value;
		}
	}

	/// <value> Larger of device dimensions relative to the base resolution. </value>
	public static float resolutionFactor {
		get {
			if (!resolutionFactor_.HasValue) {
				// Computed once on first access, so a later change in resolution is not picked up.
				resolutionFactor_ = Mathf.Max(Screen.width, Screen.height) / BASE_RESOLUTION;
			}

			return resolutionFactor_.Value;
		}
	}

	private static float? densityFactor_ = null;
	private static float? resolutionFactor_ = null;

	/// <value> Unity Android's current activity. </value>
	private static AndroidJavaObject activity {
		get {
			if (Application.isEditor) {
				return null;
			}

			// The current activity is looked up once and reused.
			if (activity_ == null) {
				AndroidJavaClass unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				activity_ = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
			}
			return activity_;
		}
	}
	private static AndroidJavaObject activity_ = null;
}
