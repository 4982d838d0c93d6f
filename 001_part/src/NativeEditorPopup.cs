/*
 * Draws a centred 300×200 IMGUI dialog standing in for a native alert in the editor. It has a
 * title, a body and one or two buttons. Game time stays frozen from Start until a button runs its
 * callback, then Close restores timeScale 1 and destroys the object. Setup must be called right
 * after the component is added. A null negative callback hides the second button.
 */
using UnityEngine;

public class NativeEditorPopup : MonoBehaviour {

		private string _title;
		private string _body;

		private string _positiveButton;
		private string _negativeButton;

		private bool _singleButton;

		private System.Action _positiveCallback;
		private System.Action _negativeCallback;

		private float _width = 300;
		private float _height = 200;

		void Start () {
			Time.timeScale = 0;
		}

		public void Setup(string title, string body, string positiveButton, string negativeButton, System.Action positiveCallback, System.Action negativeCallback) {
			_title = title;
			_body = body;
			_positiveButton = positiveButton;
			_negativeButton = negativeButton;
			_positiveCallback = positiveCallback;
			_negativeCallback = negativeCallback;

			if (negativeCallback == null) {
				_singleButton = true;
			} else {
				_singleButton = false;
			}

		}

		void OnGUI () {

			// For example, on a 1280×720 screen the group starts at (490, 260).
			GUI.BeginGroup(new Rect(Screen.width / 2 - _width / 2, Screen.height / 2 - _height / 2, _width, _height));
			GUI.Box (new Rect(0,0, _width, _height), _title);

			GUI.Label (new Rect (10, 40, _width - 10, _height - 10), _body);

			if (GUI.Button (new Rect (10, _height - 60, _width - 20, 25), _positiveButton)) {
				ButtonPressed(_positiveButton);
			}

			// In single-button mode, short-circuit evaluation skips drawing the second button.
			if (!_singleButton && GUI.Button (new Rect(10, _height - 30, _width - 20, 25), _negativeButton)) {
				ButtonPressed (_negativeButton);
			}

			GUI.EndGroup();
		}

		public void ButtonPressed (string button) {
			// Buttons are told apart by label, so a press matching the positive text runs the
			// positive callback.
			if (button == _positiveButton) {
				if (_positiveCallback != null) {
					_positiveCallback();
				}
			} else {
				if (_negativeCallback != null) {
					_negativeCallback();
				}
			}
			Close();
		}

		public void Close() {
			Time.timeScale = 1;
			Destroy(this.gameObject);
		}

	}
