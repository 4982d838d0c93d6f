// Stand-in for the engine's cameras, lights, renderers and physics: box colliders, rigidbodies moved
// by their velocity, trigger entries and raycasts.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public class Renderer : Component {
		public bool enabled = true;
	}

	public class MeshRenderer : Renderer {
	}

	public class Light : Behaviour {
		private float level = 1;

		// The engine keeps a light's intensity within 0..8.
		public float intensity {
			get { return level; }
			set { level = Mathf.Clamp(value, 0, 8); }
		}
	}

	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;

		internal virtual bool Bounds (out Vector3 min, out Vector3 max) {
			min = max = transform.position;
			return false;
		}

		internal virtual bool Raycast (Ray ray, out float distance) {
			distance = 0;
			return false;
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override bool Bounds (out Vector3 min, out Vector3 max) {
			min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
			max = -min;
			for (int i = 0; i < 8; i++) {
				Vector3 corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
				Vector3 p = transform.TransformPoint(corner);
				min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
				max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
			}
			return true;
		}

		// Slab test in the box's own space; the ray's parameter is the same there.
		internal override bool Raycast (Ray ray, out float distance) {
			Vector3 scale = transform.lossyScale;
			distance = 0;
			if (scale.x == 0 || scale.y == 0 || scale.z == 0) {
				return false;
			}
			Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
			Vector3 d = transform.InverseTransformDirection(ray.direction);
			float tMin = 0, tMax = float.MaxValue;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { size.x / 2, size.y / 2, size.z / 2 };
			for (int i = 0; i < 3; i++) {
				if (Math.Abs(ds[i]) < 1e-9f) {
					if (Math.Abs(os[i]) > hs[i]) {
						distance = 0;
						return false;
					}
					continue;
				}
				float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
				tMin = Math.Max(tMin, Math.Min(t1, t2));
				tMax = Math.Min(tMax, Math.Max(t1, t2));
			}
			distance = tMin;
			return tMin <= tMax;
		}
	}

	public struct RaycastHit {
		public Collider collider;
		public float distance;
	}

	public class Rigidbody : Component {
		public Vector3 velocity = Vector3.zero;

		// Mass 1: a force acts for one physics step of 0.02 s.
		public void AddForce (Vector3 force) {
			velocity += force * 0.02f;
		}
	}

	public static class Physics {
		private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		private static List<Collider> Colliders () {
			List<Collider> all = new List<Collider>();
			foreach (Component c in Engine.ActiveComponents()) {
				if (c is Collider col && col.enabled) {
					all.Add(col);
				}
			}
			return all;
		}

		/// <summary>
		/// No layer mask is applied here: every enabled collider is tested, while Unity's default
		/// mask leaves out the Ignore Raycast layer.
		/// </summary>
		public static bool Raycast (Ray ray, out RaycastHit hit) {
			hit = new RaycastHit();
			float best = float.MaxValue;
			foreach (Collider c in Colliders()) {
				if (c.Raycast(ray, out float d) && d < best) {
					best = d;
					hit = new RaycastHit { collider = c, distance = d };
				}
			}
			return hit.collider != null;
		}

		private static Rigidbody BodyOf (Collider c) {
			for (Transform t = c.transform; t != null; t = t.parent) {
				Rigidbody body = t.gameObject.GetComponent<Rigidbody>();
				if (body != null) {
					return body;
				}
			}
			return null;
		}

		internal static void Simulate (float dt) {
			foreach (Component c in Engine.ActiveComponents()) {
				if (c is Rigidbody body) {
					body.transform.position += body.velocity * dt;
				}
			}
			List<Collider> all = Colliders();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++) {
				for (int j = i + 1; j < all.Count; j++) {
					Collider a = all[i], b = all[j];
					Rigidbody ra = BodyOf(a), rb = BodyOf(b);
					// isTrigger is ignored here: each newly overlapping pair with a rigidbody gets
					// OnTriggerEnter. Unity needs one of the two colliders to be a trigger, and it
					// also sends OnTriggerStay and OnTriggerExit, which this stub never sends.
					if (ra == null && rb == null || ra == rb || !a.Bounds(out Vector3 amin, out Vector3 amax) || !b.Bounds(out Vector3 bmin, out Vector3 bmax)) {
						continue;
					}
					if (amin.x <= bmax.x && amax.x >= bmin.x && amin.y <= bmax.y && amax.y >= bmin.y && amin.z <= bmax.z && amax.z >= bmin.z) {
						now.Add((a, b));
					}
				}
			}
			foreach ((Collider a, Collider b) in now) {
				if (!touching.Contains((a, b))) {
					Enter(a, b);
					Enter(b, a);
				}
			}
			touching = now;
		}

		private static void Enter (Collider self, Collider other) {
			if (!self || !other) {
				return;
			}
			self.gameObject.SendMessage("OnTriggerEnter", other);
			Rigidbody body = BodyOf(self);
			if (body != null && body.gameObject != self.gameObject) {
				body.gameObject.SendMessage("OnTriggerEnter", other);
			}
		}
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60;
		public bool orthographic;
		public float orthographicSize = 1;
		public int cullingMask = -1;

		public static Camera main {
			get {
				foreach (Component c in Engine.ActiveComponents()) {
					if (c is Camera cam && cam.enabled && cam.tag == "MainCamera") {
						return cam;
					}
				}
				return null;
			}
		}

		public static Camera mainCamera {
			get { return main; }
		}

		public Rect pixelRect {
			// This is always the whole screen in this stub, while Unity's pixelRect follows the
			// camera's viewport rectangle.
			get { return new Rect(0, 0, Screen.width, Screen.height); }
		}

		public float aspect {
			get { return (float)Screen.width / Screen.height; }
		}

		// A screen point (pixels, z the distance along the view) to the world.
		public Vector3 ScreenToWorldPoint (Vector3 p) {
			Rect r = pixelRect;
			float nx = (p.x - r.x) / r.width * 2 - 1, ny = (p.y - r.y) / r.height * 2 - 1;
			float halfH = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) * p.z;
			Vector3 local = new Vector3(nx * halfH * aspect, ny * halfH, p.z);
			return transform.position + transform.rotation * local;
		}

		public Ray ScreenPointToRay (Vector3 p) {
			if (orthographic) {
				return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), transform.forward);
			}
			return new Ray(transform.position, ScreenToWorldPoint(new Vector3(p.x, p.y, 1)) - transform.position);
		}
	}
}
