// Stand-in for the NGUI plug-in: widgets with alpha and colour, labels, sprites, and tweens that
// really move alpha, colour and transforms over their duration.
using UnityEngine;

public class UIWidget : MonoBehaviour {
	public Color color = Color.white;

	public float alpha {
		get { return color.a; }
		set { color.a = value; }
	}
}

public class UILabel : UIWidget {
	public string text = "";
}

public class UISprite : UIWidget {
	public string spriteName = "";
}

public class UIRoot : MonoBehaviour {
}

public abstract class UITweener : MonoBehaviour {
	public float duration = 1f;
	private float factor;
	private bool forward = true;

	// Tweens run on real time, as NGUI's do, so a stopped time scale does not stop them.
	void Update () {
		factor += (duration > 0 ? Time.deltaTime / duration : 1) * (forward ? 1 : -1);
		factor = Mathf.Clamp01(factor);
		Sample(factor);
		if (forward ? factor >= 1 : factor <= 0) {
			enabled = false;
		}
	}

	public void Reset () {
		factor = forward ? 0 : 1;
	}

	public void Play (bool forward) {
		this.forward = forward;
		enabled = true;
	}

	protected abstract void Sample (float f);

	protected static T Begin<T> (GameObject go, float duration) where T : UITweener {
		T tween = go.GetComponent<T>() ?? go.AddComponent<T>();
		tween.duration = duration;
		tween.forward = true;
		tween.factor = 0;
		tween.enabled = true;
		return tween;
	}

	protected void FinishIfInstant () {
		if (duration <= 0) {
			Sample(1);
			enabled = false;
		}
	}
}

public class TweenAlpha : UITweener {
	public float from = 1, to = 1;

	protected override void Sample (float f) {
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) {
			w.alpha = Mathf.Lerp(from, to, f);
		}
	}

	public static TweenAlpha Begin (GameObject go, float duration, float alpha) {
		UIWidget w = go.GetComponent<UIWidget>();
		TweenAlpha tween = Begin<TweenAlpha>(go, duration);
		tween.from = w != null ? w.alpha : 1;
		tween.to = alpha;
		tween.FinishIfInstant();
		return tween;
	}
}

public class TweenColor : UITweener {
	public Color from = Color.white, to = Color.white;

	protected override void Sample (float f) {
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) {
			w.color = Color.Lerp(from, to, f);
		}
	}

	public static TweenColor Begin (GameObject go, float duration, Color color) {
		UIWidget w = go.GetComponent<UIWidget>();
		TweenColor tween = Begin<TweenColor>(go, duration);
		tween.from = w != null ? w.color : Color.white;
		tween.to = color;
		tween.FinishIfInstant();
		return tween;
	}
}

public class TweenPosition : UITweener {
	public Vector3 from, to;

	protected override void Sample (float f) {
		transform.localPosition = Vector3.Lerp(from, to, f);
	}
}

public class TweenTransform : UITweener {
	public Transform from, to;

	protected override void Sample (float f) {
		transform.position = Vector3.Lerp(from.position, to.position, f);
		transform.rotation = Quaternion.Lerp(from.rotation, to.rotation, f);
		transform.localScale = Vector3.Lerp(from.localScale, to.localScale, f);
	}
}

public static class NGUITools {
	public static void SetActive (GameObject go, bool state) {
		if (go) {
			go.SetActive(state);
		}
	}

	public static T FindInParents<T> (GameObject go) where T : Component {
		for (Transform t = go ? go.transform : null; t != null; t = t.parent) {
			T found = t.gameObject.GetComponent<T>();
			if (found != null) {
				return found;
			}
		}
		return null;
	}

	public static Camera FindCameraForLayer (int layer) {
		foreach (Component c in Engine.ActiveComponents()) {
			if (c is Camera cam && (cam.cullingMask & (1 << layer)) != 0) {
				return cam;
			}
		}
		return null;
	}

	public static AudioSource PlaySound (AudioClip clip) {
		return null;
	}
}
