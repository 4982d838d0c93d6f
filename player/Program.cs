// The start: does the engine's part for the scripts. It builds the scenes, runs frames and takes
// typed commands, one a line, as a person would work the phone.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Program {
	private const float FrameTime = 1f / 30f;

	public static int Main (string[] args) {
		string scene = "Start", data = "persistent";
		for (int i = 0; i < args.Length; i++) {
			switch (args[i]) {
			case "--data":
				data = args[++i];
				break;
			case "--screen":
				string[] size = args[++i].Split('x');
				Screen.width = int.Parse(size[0]);
				Screen.height = int.Parse(size[1]);
				break;
			case "--gyro":
				SystemInfo.supportsGyroscope = true;
				break;
			case "--dpi":
				com.unity3d.player.DisplayMetrics.dpi = int.Parse(args[++i]);
				break;
			case "--offline":
				Application.offline = true;
				break;
			default:
				scene = args[i];
				break;
			}
		}
		Application.persistentDataPath = Path.GetFullPath(data);
		Directory.CreateDirectory(Application.persistentDataPath);
		Orient(DeviceOrientation.LandscapeLeft);
		Scenes.Register();
		if (!Application.CanStreamedLevelBeLoaded(scene)) {
			Console.WriteLine("player: no scene " + scene);
			return 1;
		}
		Engine.LoadNow(scene, false);
		Engine.Frame();
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null) {
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) {
				continue;
			}
			Console.WriteLine("> " + line);
			if (line == "quit") {
				break;
			}
			Command(line);
		}
		foreach (Component c in Engine.ActiveComponents()) {
			Engine.Send(c, "OnApplicationQuit");
		}
		return 0;
	}

	// The device turns: what the orientation sensor reports and what the gyroscope reads.
	private static void Orient (DeviceOrientation orientation) {
		Input.deviceOrientation = orientation;
		float roll = orientation == DeviceOrientation.Portrait ? 0 : orientation == DeviceOrientation.PortraitUpsideDown ? 180 : orientation == DeviceOrientation.LandscapeRight ? -90 : 90;
		SensorHelper.deviceRotation = Quaternion.Euler(0, 0, roll);
	}

	private static void Frames (float seconds) {
		for (int n = (int)Math.Round(seconds / FrameTime); n > 0 && !Engine.quit; n--) {
			Engine.Frame();
		}
	}

	private static float Seconds (string s) {
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	private static void Command (string line) {
		string[] words = line.Split(' ', 2);
		string verb = words[0], rest = words.Length > 1 ? words[1] : "";
		switch (verb) {
		case "wait":
			Frames(Seconds(rest));
			break;
		case "press":
			Hold(rest, 0);
			break;
		case "hold":
			int space = rest.LastIndexOf(' ');
			Hold(rest.Substring(0, space), Seconds(rest.Substring(space + 1)));
			break;
		case "tap":
			string[] xy = rest.Split(' ');
			Input.Press(Seconds(xy[0]), Seconds(xy[1]));
			Engine.Frame();
			Input.Release();
			Engine.Frame();
			break;
		case "key":
			Input.Key((KeyCode)Enum.Parse(typeof(KeyCode), rest));
			Engine.Frame();
			break;
		case "found":
		case "lost":
			if (!Engine.ActiveComponents().Any(c => c is QCARBehaviour camera && camera.enabled)) {
				Console.WriteLine("player: no AR camera is running");
				return;
			}
			TrackableBehaviour target = Target(rest);
			if (target == null) {
				Console.WriteLine("player: no image target " + rest + " in view");
				return;
			}
			target.OnTrackerUpdate(verb == "found" ? TrackableBehaviour.Status.TRACKED : TrackableBehaviour.Status.NOT_FOUND);
			Engine.Frame();
			break;
		case "orient":
			Orient((DeviceOrientation)Enum.Parse(typeof(DeviceOrientation), rest));
			Engine.Frame();
			break;
		case "answer":
		case "cancel":
		case "button":
			bool open = verb == "answer" ? EtceteraAndroidManager.Answer(rest) : verb == "cancel" ? EtceteraAndroidManager.Cancel() : EtceteraAndroidManager.Button(rest);
			if (!open) {
				Console.WriteLine("player: no dialog is open");
			}
			Engine.Frame();
			break;
		case "share":
		case "sharefail":
			com.unity3d.player.UnityPlayer.UnitySendMessage("NativeSharing", verb == "share" ? "Action_Succeeded" : "Action_Failed", rest);
			Engine.Frame();
			break;
		case "pause":
		case "resume":
			foreach (Component c in Engine.ActiveComponents()) {
				Engine.Send(c, "OnApplicationPause", verb == "pause");
			}
			Engine.Frame();
			break;
		case "screen":
			PrintScreen();
			break;
		case "show":
			Show(rest);
			break;
		default:
			Console.WriteLine("player: unknown command " + verb);
			break;
		}
	}

	// A press reaches an object as NGUI's does: through its collider, when it has one.
	private static void Hold (string name, float seconds) {
		GameObject go = GameObject.Find(name);
		if (!go) {
			Console.WriteLine("player: no active object " + name);
			return;
		}
		Collider col = go.GetComponent<Collider>();
		if (col != null && !col.enabled || !Visible(go.transform)) {
			Console.WriteLine("player: " + name + " takes no press now");
			return;
		}
		go.SendMessage("OnPress", true);
		Engine.Frame();
		Frames(seconds);
		go.SendMessage("OnPress", false);
		Engine.Frame();
	}

	private static TrackableBehaviour Target (string name) {
		foreach (Component c in Engine.ActiveComponents()) {
			if (c is TrackableBehaviour t && (t.TrackableName == name || t.name == name)) {
				return t;
			}
		}
		return null;
	}

	private static bool Visible (Transform t) {
		Vector3 s = t.lossyScale;
		return s.x != 0 && s.y != 0 && s.z != 0;
	}

	// A widget's place is in pixels from the centre of the screen, counted from its UI root.
	private static bool OnScreen (Transform t) {
		UIRoot root = NGUITools.FindInParents<UIRoot>(t.gameObject);
		Vector3 p = root == null ? Vector3.zero : t.position - root.transform.position;
		return Math.Abs(p.x) <= Screen.width / 2f && Math.Abs(p.y) <= Screen.height / 2f;
	}

	private static void PrintScreen () {
		foreach (Component c in Engine.ActiveComponents()) {
			if (c is UIWidget w && w.enabled && w.alpha > 0.001f && Visible(w.transform) && OnScreen(w.transform)) {
				StringBuilder sb = new StringBuilder("screen: " + w.name);
				if (w is UILabel label) {
					if (label.text == "") {
						continue;
					}
					sb.Append(" \"" + label.text.Replace("\n", "\\n") + "\"");
				} else if (w is UISprite sprite) {
					sb.Append(" [" + sprite.spriteName + "]");
				}
				if (w.alpha < 0.999f) {
					sb.Append(string.Format(CultureInfo.InvariantCulture, " alpha {0:F2}", w.alpha));
				}
				Color rgb = new Color(w.color.r, w.color.g, w.color.b);
				if (rgb != Color.white) {
					sb.Append(" color " + ColorName(rgb));
				}
				Console.WriteLine(sb);
			}
		}
	}

	private static string ColorName (Color c) {
		foreach (string name in new[] { "green", "red", "blue", "magenta", "black" }) {
			if ((Color)typeof(Color).GetProperty(name).GetValue(null) == c) {
				return name;
			}
		}
		return c.ToString();
	}

	// Every object of that name, one a line.
	private static void Show (string name) {
		bool any = false;
		foreach (Component c in Engine.AllComponents()) {
			if (c is Transform && c.name == name) {
				any = true;
				Show(c.gameObject);
			}
		}
		if (!any) {
			Console.WriteLine("player: no object " + name);
		}
	}

	private static void Show (GameObject go) {
		string name = go.name;
		Transform t = go.transform;
		StringBuilder sb = new StringBuilder("show: " + name + (go.activeInHierarchy ? " active" : " inactive"));
		sb.Append(" position " + t.position + " euler " + t.eulerAngles + " scale " + t.lossyScale);
		Animation anim = go.GetComponent<Animation>();
		if (anim != null) {
			sb.Append(" clip " + (anim.Playing ?? "none"));
		}
		Renderer renderer = go.GetComponent<Renderer>();
		if (renderer != null) {
			sb.Append(" renderer " + (renderer.enabled ? "on" : "off"));
		}
		Collider col = go.GetComponent<Collider>();
		if (col != null) {
			sb.Append(" collider " + (col.enabled ? "on" : "off"));
		}
		Light light = go.GetComponent<Light>();
		if (light != null) {
			sb.Append(string.Format(CultureInfo.InvariantCulture, " light {0:F2}", Math.Round(light.intensity, 2) + 0.0));
		}
		foreach (AudioSource audio in go.GetComponents<AudioSource>()) {
			sb.Append(" audio " + (audio.isPlaying ? audio.clip.name : "none"));
		}
		Console.WriteLine(sb);
	}

}
