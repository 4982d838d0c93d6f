// Stand-in for the engine's animation, audio, textures, immediate-mode GUI, web requests, asset
// bundles, the movie player and the Java bridge.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine {

	public class AnimationState {
		public string name;
		public float length = 1;
		public float speed = 1;
		public float time;
		public bool enabled;
	}

	// Named clips with lengths the scene sets; a clip plays once, forwards or backwards by its speed.
	public class Animation : Behaviour, IEnumerable {
		private Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		private List<string> queue = new List<string>();
		public string clip;

		public AnimationState AddClip (string name, float length) {
			states[name] = new AnimationState { name = name, length = length };
			if (clip == null) {
				clip = name;
			}
			return states[name];
		}

		internal override void Cloned () {
			Dictionary<string, AnimationState> copy = new Dictionary<string, AnimationState>();
			foreach (KeyValuePair<string, AnimationState> kv in states) {
				AnimationState s = kv.Value;
				copy[kv.Key] = new AnimationState { name = s.name, length = s.length, speed = s.speed, time = s.time, enabled = s.enabled };
			}
			states = copy;
			queue = new List<string>(queue);
		}

		public AnimationState this[string name] {
			get { return states.TryGetValue(name, out AnimationState s) ? s : null; }
		}

		public IEnumerator GetEnumerator () {
			return states.Values.GetEnumerator();
		}

		public bool isPlaying {
			get {
				foreach (AnimationState s in states.Values) {
					if (s.enabled) {
						return true;
					}
				}
				return false;
			}
		}

		public bool IsPlaying (string name) {
			return states.TryGetValue(name, out AnimationState s) && s.enabled;
		}

		public string Playing {
			get {
				foreach (AnimationState s in states.Values) {
					if (s.enabled) {
						return s.name;
					}
				}
				return null;
			}
		}

		public bool Play () {
			return clip != null && Play(clip);
		}

		public bool Play (string name) {
			if (!states.TryGetValue(name, out AnimationState s)) {
				return false;
			}
			foreach (AnimationState other in states.Values) {
				if (other != s && other.enabled) {
					other.enabled = false;
					other.time = 0;
				}
			}
			queue.Clear();
			s.enabled = true;
			return true;
		}

		/// <summary>
		/// There is no blending over time: the named clip starts at once, just as Play does, where
		/// Unity fades the other clips out.
		/// </summary>
		public void CrossFade (string name) {
			Play(name);
		}

		public void PlayQueued (string name) {
			if (isPlaying) {
				queue.Add(name);
			} else {
				Play(name);
			}
		}

		public void Stop () {
			foreach (AnimationState s in states.Values) {
				s.enabled = false;
				s.time = 0;
			}
			queue.Clear();
		}

		public void Rewind () {
			foreach (AnimationState s in states.Values) {
				s.time = 0;
			}
		}

		internal void Tick (float dt) {
			foreach (AnimationState s in states.Values) {
				if (!s.enabled) {
					continue;
				}
				s.time += dt * s.speed;
				if (s.speed > 0 && s.time >= s.length || s.speed < 0 && s.time <= 0) {
					s.enabled = false;
					s.time = 0;
					if (queue.Count > 0) {
						string next = queue[0];
						queue.RemoveAt(0);
						states[next].enabled = true;
					}
				}
			}
		}
	}

	public class AudioClip : Object {
		public float length = 1;

		public AudioClip (string name, float length) {
			this.name = name;
			this.length = length;
		}
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float time;
		public bool isPlaying { get; private set; }

		public void Play () {
			time = 0;
			isPlaying = clip != null;
		}

		public void Stop () {
			isPlaying = false;
			time = 0;
		}

		internal void Tick (float dt) {
			if (isPlaying) {
				time += dt;
				if (time >= clip.length) {
					Stop();
				}
			}
		}
	}

	public enum TextureFormat {
		Alpha8, ARGB4444, RGB24, RGBA32, ARGB32
	}

	public class Texture : Object {
		public int width;
		public int height;
	}

	// Real pixels, row 0 at the bottom as in the engine; PNGs through the BigGustave package.
	public class Texture2D : Texture {
		private Color[] pixels;

		public Texture2D (int width, int height) : this(width, height, TextureFormat.RGBA32, false) {
		}

		/// <summary>
		/// The format and mipmap arguments are ignored: every texture keeps full-precision colors,
		/// whereas in Unity a format such as Alpha8 or RGB24 limits what a pixel can hold.
		/// </summary>
		public Texture2D (int width, int height, TextureFormat format, bool mipmap) {
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public Color[] GetPixels () {
			return (Color[])pixels.Clone();
		}

		public void SetPixels (Color[] colors) {
			Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length));
		}

		/// <summary>
		/// Does nothing here, since the pixel array is already what GetPixels and EncodeToPNG read;
		/// in Unity, changes are not uploaded to the GPU until this is called.
		/// </summary>
		public void Apply () {
		}

		// There is no renderer: the screen is black.
		public void ReadPixels (Rect source, int destX, int destY, bool recalculateMipMaps) {
			for (int y = 0; y < (int)source.height && y + destY < height; y++) {
				for (int x = 0; x < (int)source.width && x + destX < width; x++) {
					pixels[(y + destY) * width + x + destX] = Color.black;
				}
			}
		}

		public byte[] EncodeToPNG () {
			BigGustave.PngBuilder png = BigGustave.PngBuilder.Create(width, height, true);
			for (int y = 0; y < height; y++) {
				for (int x = 0; x < width; x++) {
					Color c = pixels[y * width + x];
					png.SetPixel(new BigGustave.Pixel(Byte(c.r), Byte(c.g), Byte(c.b), Byte(c.a), false), x, height - 1 - y);
				}
			}
			using (MemoryStream stream = new MemoryStream()) {
				png.Save(stream);
				return stream.ToArray();
			}
		}

		private static byte Byte (float v) {
			return (byte)Math.Round(Mathf.Clamp01(v) * 255);
		}

		internal static Texture2D FromPng (byte[] bytes) {
			BigGustave.Png png = BigGustave.Png.Open(bytes);
			Texture2D tex = new Texture2D(png.Width, png.Height);
			for (int y = 0; y < png.Height; y++) {
				for (int x = 0; x < png.Width; x++) {
					BigGustave.Pixel p = png.GetPixel(x, y);
					tex.pixels[(png.Height - 1 - y) * png.Width + x] = new Color(p.R / 255f, p.G / 255f, p.B / 255f, p.A / 255f);
				}
			}
			return tex;
		}
	}

	public enum ScaleMode {
		StretchToFill, ScaleAndCrop, ScaleToFit
	}

	public class GUIStyle {
		public static GUIStyle none {
			get { return new GUIStyle(); }
		}
	}

	// Immediate-mode GUI: draws nothing; a button is true on the frame a click is released inside it.
	public static class GUI {
		private static Vector2 offset;
		private static readonly Stack<Vector2> groups = new Stack<Vector2>();

		internal static void BeginFrame () {
			offset = Vector2.zero;
			groups.Clear();
		}

		public static void BeginGroup (Rect position) {
			groups.Push(offset);
			offset = new Vector2(offset.x + position.x, offset.y + position.y);
		}

		public static void EndGroup () {
			offset = groups.Count > 0 ? groups.Pop() : Vector2.zero;
		}

		public static bool Button (Rect position, string text) {
			if (!Input.GetMouseButtonUp(0)) {
				return false;
			}
			Vector2 click = new Vector2(Input.mousePosition.x - offset.x, Screen.height - Input.mousePosition.y - offset.y);
			return position.Contains(click);
		}

		public static bool Button (Rect position, Texture image, GUIStyle style) {
			return Button(position, "");
		}

		public static void Label (Rect position, string text) {
		}

		public static void Box (Rect position, string text) {
		}

		public static void DrawTexture (Rect position, Texture image) {
		}

		public static void DrawTexture (Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) {
		}
	}

	public enum FullScreenMovieControlMode {
		Full, Minimal, CancelOnInput, Hidden
	}

	public enum FullScreenMovieScalingMode {
		None, AspectFit, AspectFill, Fill
	}

	public static class Handheld {
		// The phone's movie player: it returns when the movie ends.
		public static bool PlayFullScreenMovie (string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode) {
			// The stub only prints the path and returns true at once, without waiting for any
			// movie.
			Engine.Print("device: movie " + path);
			return true;
		}
	}

	// A file of names, one a line: the first is the main asset; the names of streamed scenes become loadable.
	public class AssetBundle : Object {
		private string[] names;
		private GameObject asset;

		public Object mainAsset {
			get {
				if (asset == null && names.Length > 0) {
					asset = new GameObject(names[0]);
				}
				return asset;
			}
		}

		public static AssetBundle CreateFromFile (string path) {
			return File.Exists(path) ? FromBytes(File.ReadAllBytes(path)) : null;
		}

		internal static AssetBundle FromBytes (byte[] bytes) {
			AssetBundle bundle = new AssetBundle();
			bundle.names = System.Text.Encoding.UTF8.GetString(bytes).Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
			foreach (string n in bundle.names) {
				if (Engine.streamedScenes.Contains(n)) {
					Engine.bundledScenes.Add(n);
				}
			}
			return bundle;
		}

		/// <summary>
		/// The argument is ignored: the main asset is destroyed either way, where Unity keeps
		/// already loaded objects when it is false.
		/// </summary>
		public void Unload (bool unloadAllLoadedObjects) {
			foreach (string n in names) {
				Engine.bundledScenes.Remove(n);
			}
			if (asset != null) {
				Engine.DestroyNow(asset);
			}
			destroyed = true;
		}
	}

	// A real HTTP GET; LoadFromCacheOrDownload keeps the bytes in a cache folder per url and version.
	public class WWW : IDisposable {
		private static readonly System.Net.Http.HttpClient client = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(20) };
		private readonly System.Threading.Tasks.Task task;
		private AssetBundle bundle;
		public string url;
		public byte[] bytes;
		public string error;

		public WWW (string url) : this(url, null) {
		}

		private WWW (string url, string cachePath) {
			this.url = url;
			if (cachePath != null && File.Exists(cachePath)) {
				bytes = File.ReadAllBytes(cachePath);
				return;
			}
			if (Application.offline) {
				error = "No network connection";
				return;
			}
			task = System.Threading.Tasks.Task.Run(async () => {
				try {
					System.Net.Http.HttpResponseMessage response = await client.GetAsync(url);
					if (!response.IsSuccessStatusCode) {
						error = (int)response.StatusCode + " " + response.ReasonPhrase;
						return;
					}
					byte[] data = await response.Content.ReadAsByteArrayAsync();
					if (cachePath != null) {
						Directory.CreateDirectory(Path.GetDirectoryName(cachePath));
						File.WriteAllBytes(cachePath, data);
					}
					bytes = data;
				} catch (Exception e) {
					error = e.InnerException?.Message ?? e.Message;
				}
			});
		}

		public static WWW LoadFromCacheOrDownload (string url, int version) {
			string key = Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(url)));
			return new WWW(url, Path.Combine(Application.persistentDataPath, "Cache", key, version.ToString()));
		}

		public bool isDone {
			get { return task == null || task.IsCompleted; }
		}

		/// <summary>
		/// Jumps from 0 straight to 1 when the request completes, with no partial values as in
		/// Unity.
		/// </summary>
		public float progress {
			get { return isDone ? 1 : 0; }
		}

		public AssetBundle assetBundle {
			get {
				if (bundle == null && bytes != null) {
					bundle = AssetBundle.FromBytes(bytes);
				}
				return bundle;
			}
		}

		public void Dispose () {
		}
	}

	// Calls, by reflection, the C# stand-ins that carry the Java classes' names (stubs/Android).
	public class AndroidJavaObject : IDisposable {
		protected object target;
		protected Type type;

		internal AndroidJavaObject (object target, Type type) {
			this.target = target;
			this.type = type;
		}

		private object Invoke (string method, object[] args) {
			MethodInfo m = type.GetMethod(method, BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance, null, Array.ConvertAll(args, a => a.GetType()), null);
			if (m == null) {
				throw new Exception("java.lang.NoSuchMethodError: " + method);
			}
			return m.Invoke(m.IsStatic ? null : target, args);
		}

		private object Read (string field) {
			MemberInfo[] members = type.GetMember(field, BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance);
			if (members.Length == 0) {
				throw new Exception("java.lang.NoSuchFieldError: " + field);
			}
			return members[0] is FieldInfo f ? f.GetValue(target) : ((PropertyInfo)members[0]).GetValue(target);
		}

		private static T Wrap<T> (object value) {
			if (typeof(T) == typeof(AndroidJavaObject)) {
				return (T)(object)(value == null ? null : new AndroidJavaObject(value, value.GetType()));
			}
			return (T)value;
		}

		public void Call (string method, params object[] args) {
			Invoke(method, args);
		}

		public T Call<T> (string method, params object[] args) {
			return Wrap<T>(Invoke(method, args));
		}

		public T CallStatic<T> (string method, params object[] args) {
			return Wrap<T>(Invoke(method, args));
		}

		public T Get<T> (string field) {
			return Wrap<T>(Read(field));
		}

		public T GetStatic<T> (string field) {
			return Wrap<T>(Read(field));
		}

		public void Dispose () {
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass (string className) : base(null, FindClass(className)) {
		}

		private static Type FindClass (string className) {
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				Type t = a.GetType(className);
				if (t != null) {
					return t;
				}
			}
			throw new Exception("java.lang.ClassNotFoundException: " + className);
		}
	}
}
