/*
 * Shows an alert with one or two buttons. In the editor it spawns a NativeEditorPopup instead. On
 * device it shows an Etcetera Android alert and hands the clicked button's label to a Popup. The
 * Popup runs the positive callback when the label matches the positive text and the negative
 * callback for any other label.
 */
using UnityEngine;

public class NativePopup : MonoBehaviour {

	class Popup {
		public bool singleButton;

		private System.Action _positiveCallback;
		private System.Action _negativeCallback;

		private string _positiveButton;
		private string _negativeButton;

		public Popup (System.Action positiveButtonCallback, System.Action negativeButtonCallback = null, string positiveButton = "OK", string negativeButton = "Cancel") {
			_positiveButton = positiveButton;
			_negativeButton = negativeButton;

			_positiveCallback = positiveButtonCallback;
			_negativeCallback = negativeButtonCallback;

			if (negativeButtonCallback == null) {
				singleButton = true;
			} else {
				singleButton = false;
			}
		}

		public void ButtonPressed (string button) {
			if (button == _positiveButton) {
				if (_positiveCallback != null) {
					_positiveCallback();
				}
			} else {
				if (_negativeCallback != null) {
					_negativeCallback();
				}
			}
		}
	}

	// = null creates a single button popup
	public static void Create (string title, string body, string positiveButton, string negativeButton, System.Action positiveCallback, System.Action negativeCallback) {
		Popup nPopup = new Popup(positiveCallback, negativeCallback, positiveButton, negativeButton);

		if (Application.isEditor) {
			GameObject go = new GameObject("NativeEditorPopup");
			go.AddComponent<NativeEditorPopup>().Setup(title, body, positiveButton, negativeButton, positiveCallback, negativeCallback);
			return;
		}

		// The pressed button comes back once, to this popup; a cancel calls neither callback.
		System.Action<string> pressed = null;
		System.Action closed = null;
		// Both handlers are declared first as null so each lambda can refer to the other. closed
		// removes both, so this popup answers at most one alert event.
		closed = () => {
			EtceteraAndroidManager.alertButtonClickedEvent -= pressed;
			EtceteraAndroidManager.alertCancelledEvent -= closed;
		};
		pressed = (button) => {
			// Unsubscribing before the callback runs keeps a popup opened inside the callback from
			// also triggering this one.
			closed();
			nPopup.ButtonPressed(button);
		};
		EtceteraAndroidManager.alertButtonClickedEvent += pressed;
		EtceteraAndroidManager.alertCancelledEvent += closed;

		// singleButton is true exactly when the negative callback is null, which selects the
		// one-button overload.
		if (nPopup.singleButton) {
			EtceteraAndroid.showAlert(title, body, positiveButton);
		} else {
			EtceteraAndroid.showAlert(title, body, positiveButton, negativeButton);
		}
	}
}
