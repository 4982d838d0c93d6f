// Stand-in for the engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): only the members the scripts and the player call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute {
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute {
	}

	public class Object {
		private string _name = "";
		internal bool destroyed;

		public virtual string name {
			get { return _name; }
			set { _name = value; }
		}

		public static implicit operator bool (Object o) {
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static bool operator == (Object a, Object b) {
			bool aNull = !a, bNull = !b;
			if (aNull || bNull) {
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator != (Object a, Object b) {
			return !(a == b);
		}

		public override bool Equals (object other) {
			return other is Object o ? this == o : other == null && !this;
		}

		public override int GetHashCode () {
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString () {
			return destroyed ? "null" : name + " (" + GetType().FullName + ")";
		}

		public static void Destroy (Object obj) {
			Destroy(obj, 0);
		}

		public static void Destroy (Object obj, float delay) {
			Engine.DestroyLater(obj, delay);
		}

		public static void DestroyImmediate (Object obj) {
			Engine.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad (Object obj) {
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			if (go) {
				go.transform.root.gameObject.keepOnLoad = true;
			}
		}

		public static Object Instantiate (Object original) {
			return Engine.Clone(original);
		}

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			Object clone = Engine.Clone(original);
			Transform t = (clone as GameObject)?.transform ?? (clone as Component)?.transform;
			t.position = position;
			t.rotation = rotation;
			return clone;
		}

		public static Object FindObjectOfType (Type type) {
			foreach (Component c in Engine.ActiveComponents()) {
				if (type.IsInstanceOfType(c)) {
					return c;
				}
			}
			return null;
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool keepOnLoad;
		private bool _active = true;
		public string tag = "Untagged";
		public int layer;

		public GameObject () : this("New Game Object") {
		}

		public GameObject (string name) {
			this.name = name;
			Engine.objects.Add(this);
			Transform t = new Transform();
			t.gameObject = this;
			components.Add(t);
		}

		public GameObject gameObject {
			get { return this; }
		}

		public Transform transform {
			get { return (Transform)components[0]; }
		}

		public bool activeSelf {
			get { return _active; }
		}

		public bool activeInHierarchy {
			get { return _active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive (bool value) {
			if (_active == value || destroyed) {
				return;
			}
			bool was = activeInHierarchy;
			_active = value;
			if (was != activeInHierarchy) {
				Engine.Activation(this, !was);
			}
		}

		public T AddComponent<T> () where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent (Type type) {
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			Engine.Added(c);
			return c;
		}

		public T GetComponent<T> () where T : class {
			foreach (Component c in components) {
				if (c is T t && !c.destroyed) {
					return t;
				}
			}
			return null;
		}

		public T[] GetComponents<T> () where T : class {
			List<T> found = new List<T>();
			foreach (Component c in components) {
				if (c is T t && !c.destroyed) {
					found.Add(t);
				}
			}
			return found.ToArray();
		}

		public T[] GetComponentsInChildren<T> (bool includeInactive = false) where T : class {
			List<T> found = new List<T>();
			Collect(transform, found, includeInactive);
			return found.ToArray();
		}

		private static void Collect<T> (Transform t, List<T> found, bool includeInactive) where T : class {
			if (!includeInactive && !t.gameObject.activeInHierarchy) {
				return;
			}
			found.AddRange(t.gameObject.GetComponents<T>());
			foreach (Transform child in t.children.ToArray()) {
				Collect(child, found, includeInactive);
			}
		}

		public void SendMessage (string methodName, object value = null) {
			foreach (Component c in components.ToArray()) {
				if (c is MonoBehaviour) {
					Engine.Send(c, methodName, value);
				}
			}
		}

		/// <summary>
		/// Only an exact match on the object's own name is found; Unity also treats a name
		/// containing '/' as a path through the hierarchy.
		/// </summary>
		public static GameObject Find (string name) {
			foreach (GameObject go in Engine.objects) {
				if (go.name == name && go.activeInHierarchy) {
					return go;
				}
			}
			return null;
		}

		public Animation animation {
			get { return GetComponent<Animation>(); }
		}

		public Rigidbody rigidbody {
			get { return GetComponent<Rigidbody>(); }
		}

		public Collider collider {
			get { return GetComponent<Collider>(); }
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public Transform transform {
			get { return gameObject.transform; }
		}

		public string tag {
			get { return gameObject.tag; }
			set { gameObject.tag = value; }
		}

		public Animation animation {
			get { return gameObject.animation; }
		}

		public Rigidbody rigidbody {
			get { return gameObject.rigidbody; }
		}

		public Collider collider {
			get { return gameObject.collider; }
		}

		public T GetComponent<T> () where T : class {
			return gameObject.GetComponent<T>();
		}

		public T[] GetComponents<T> () where T : class {
			return gameObject.GetComponents<T>();
		}

		public T[] GetComponentsInChildren<T> (bool includeInactive = false) where T : class {
			return gameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public void SendMessage (string methodName, object value = null) {
			gameObject.SendMessage(methodName, value);
		}

		// Deep-copies what a clone must not share with its original.
		internal virtual void Cloned () {
		}
	}

	public class Behaviour : Component {
		private bool _enabled = true;

		public bool enabled {
			get { return _enabled; }
			set {
				if (_enabled == value) {
					return;
				}
				_enabled = value;
				if (this is MonoBehaviour mb && mb.awoken && gameObject.activeInHierarchy) {
					Engine.Send(this, value ? "OnEnable" : "OnDisable");
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken;
		internal bool started;

		public Coroutine StartCoroutine (IEnumerator routine) {
			return Engine.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine (string methodName) {
			MethodInfo m = Engine.FindMethod(GetType(), methodName);
			return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
		}

		public void StopCoroutine (string methodName) {
			Engine.StopCoroutines(this, methodName);
		}
	}

	public class Transform : Component {
		private Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent {
			get { return _parent; }
			set { SetParent(value, true); }
		}

		public void SetParent (Transform newParent, bool worldPositionStays) {
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			_parent?.children.Remove(this);
			_parent = newParent;
			newParent?.children.Add(this);
			if (worldPositionStays) {
				position = pos;
				rotation = rot;
				Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
		}

		private static float Div (float a, float b) {
			return b == 0 ? 0 : a / b;
		}

		public Transform root {
			get { return _parent == null ? this : _parent.root; }
		}

		/// <summary>
		/// Looks only at direct children for an exact name, unlike Unity, which also accepts a path
		/// such as "a/b" to reach deeper descendants.
		/// </summary>
		public Transform Find (string childName) {
			foreach (Transform child in children) {
				if (child.name == childName) {
					return child;
				}
			}
			return null;
		}

		public Vector3 lossyScale {
			get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
		}

		public Vector3 position {
			get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles {
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 forward {
			get { return rotation * Vector3.forward; }
		}

		public Vector3 TransformPoint (Vector3 p) {
			return position + rotation * Vector3.Scale(lossyScale, p);
		}

		public Vector3 InverseTransformPoint (Vector3 p) {
			Vector3 s = lossyScale;
			Vector3 local = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
		}

		public Vector3 InverseTransformDirection (Vector3 d) {
			Vector3 s = lossyScale;
			Vector3 local = Quaternion.Inverse(rotation) * d;
			return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
		}

		public void Rotate (Vector3 axis, float angle) {
			localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
		}

		public void LookAt (Transform target) {
			Vector3 dir = target.position - position;
			if (dir.sqrMagnitude > 0) {
				rotation = Quaternion.LookRotation(dir);
			}
		}
	}
}
