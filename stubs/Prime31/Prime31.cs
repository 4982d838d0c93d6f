// Stand-in for the Prime31 Etcetera plug-in: alerts, the text prompt and saving to the gallery.
// The dialogs print device: lines; the player answers them.
using System;
using System.IO;
using UnityEngine;

namespace Prime31 {
	public class MonoBehaviourGUI : MonoBehaviour {
	}

	public class AbstractManager : MonoBehaviour {
	}
}

public class EtceteraAndroid {
	public static bool promptOpen;
	public static bool alertOpen;

	public static void showAlert (string title, string message, string positiveButton) {
		showAlert(title, message, positiveButton, "");
	}

	public static void showAlert (string title, string message, string positiveButton, string negativeButton) {
		alertOpen = true;
		Engine.Print("device: alert " + title + ": " + message + " [" + positiveButton + (negativeButton == "" ? "" : "|" + negativeButton) + "]");
	}

	public static void showAlertPrompt (string title, string message, string promptHint, string promptText, string positiveButton, string negativeButton) {
		promptOpen = true;
		Engine.Print("device: prompt " + title + ": " + message + " (" + promptText + ") [" + positiveButton + "|" + negativeButton + "]");
	}

	public static void saveImageToGallery (string pathToPhoto, string title) {
		string gallery = Path.Combine(Application.persistentDataPath, "Gallery");
		Directory.CreateDirectory(gallery);
		string target = Path.Combine(gallery, Path.GetFileName(pathToPhoto));
		File.Copy(pathToPhoto, target, true);
		Engine.Print("device: saved to gallery " + target);
	}
}

public class EtceteraAndroidManager : Prime31.AbstractManager {
	public static event Action<string> alertButtonClickedEvent;
	public static event Action alertCancelledEvent;
	public static event Action<string> promptFinishedWithTextEvent;
	public static event Action promptCancelledEvent;

	// The user's answers, as the player types them.
	public static bool Answer (string text) {
		if (!EtceteraAndroid.promptOpen) {
			return false;
		}
		EtceteraAndroid.promptOpen = false;
		promptFinishedWithTextEvent?.Invoke(text);
		return true;
	}

	public static bool Cancel () {
		if (EtceteraAndroid.promptOpen) {
			EtceteraAndroid.promptOpen = false;
			promptCancelledEvent?.Invoke();
			return true;
		}
		if (EtceteraAndroid.alertOpen) {
			EtceteraAndroid.alertOpen = false;
			alertCancelledEvent?.Invoke();
			return true;
		}
		return false;
	}

	public static bool Button (string label) {
		if (!EtceteraAndroid.alertOpen) {
			return false;
		}
		EtceteraAndroid.alertOpen = false;
		alertButtonClickedEvent?.Invoke(label);
		return true;
	}
}
