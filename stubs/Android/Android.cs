// Stand-ins for the Java side the scripts reach through AndroidJavaClass: the engine's activity and
// the social sharing plug-in's activity.
using UnityEngine;

namespace com.unity3d.player {
	public class DisplayMetrics {
		public static int dpi = 240;
		public int densityDpi = dpi;
	}

	public class Resources {
		public DisplayMetrics getDisplayMetrics () {
			return new DisplayMetrics();
		}
	}

	public class Activity {
		public Resources getResources () {
			return new Resources();
		}
	}

	public class UnityPlayer {
		public static Activity currentActivity = new Activity();

		public static void UnitySendMessage (string gameObjectName, string methodName, string message) {
			GameObject go = GameObject.Find(gameObjectName);
			if (go) {
				go.SendMessage(methodName, message);
			}
		}
	}
}

namespace com.dorbevik.socialsharing_plugin {
	public class SocialSharing_Activity {
		private static readonly SocialSharing_Activity shared = new SocialSharing_Activity();

		public static SocialSharing_Activity instance () {
			return shared;
		}

		public void Present_SharingMenu_WithPictureAndText (string filePath, string text, string subject) {
			Engine.Print("device: share " + filePath + " " + text + " " + subject);
		}
	}
}
