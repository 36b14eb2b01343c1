// Plain stand-in for the Unity engine: only the members that src/ and the start call, and the
// host's part (the class Host), which runs a scene's frames. It draws nothing; the engine is not rebuilt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public enum KeyCode { Escape }
	public enum Space { Self, World }

	public struct Vector3 {
		public float x, y, z;
		public static Vector3 back = new Vector3(0, 0, -1);
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * Math.Clamp(t, 0f, 1f); }
		public float magnitude { get { return MathF.Sqrt(x * x + y * y + z * z); } }
	}

	public struct Vector2 {
		public float x, y;
		public static Vector2 zero = new Vector2(0, 0);
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
	}

	/// <summary>Only turns about z matter.</summary>
	public struct Quaternion {
		private float z;
		public static Quaternion Euler(float x, float y, float z) { Quaternion q; q.z = z; return q; }
		public Vector3 eulerAngles { get { return new Vector3(0, 0, (z % 360 + 360) % 360); } }
		public static Vector3 operator *(Quaternion q, Vector3 v) {
			float a = q.z * MathF.PI / 180;
			return new Vector3(v.x * MathF.Cos(a) - v.y * MathF.Sin(a), v.x * MathF.Sin(a) + v.y * MathF.Cos(a), v.z);
		}
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public class Object {
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			// Unity can copy any Object, but this stub takes only a GameObject; anything else
			// throws InvalidCastException here.
			GameObject copy = copyOf((GameObject) original, null, copies);
			// Fields that pointed into the original now point into the copy.
			foreach (Component c in copies.Values.OfType<Component>()) {
				for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType) {
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (f.GetValue(c) is Object o && copies.ContainsKey(o)) {
							f.SetValue(c, copies[o]);
						}
					}
				}
			}
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			// The copy is always made active here, while Unity keeps the original's active state,
			// so an inactive template gives an inactive copy there.
			copy.SetActive(true);
			return copy;
		}

		private static GameObject copyOf(GameObject go, Transform parent, Dictionary<Object, Object> copies) {
			GameObject copy = new GameObject(go.name);
			copy.SetActive(go.activeSelf);
			copy.transform.attach(parent);
			copy.transform.localPosition = go.transform.localPosition;
			copy.transform.localScale = go.transform.localScale;
			copy.transform.rotation = go.transform.rotation;
			copies[go] = copy;
			copies[go.transform] = copy.transform;
			foreach (Component c in go.components) {
				Component cc = (Component) c.MemberwiseClone();
				cc.gameObject = copy;
				copy.components.Add(cc);
				copies[c] = cc;
			}
			foreach (Transform child in go.transform.children) {
				copyOf(child.gameObject, copy.transform, copies);
			}
			return copy;
		}
	}

	public class GameObject : Object {
		public string name;
		public Transform transform;
		internal List<Component> components = new List<Component>();
		private bool active = true;

		public GameObject(string name) {
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			Host.objects.Add(this);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		/// <summary>
		/// Only sets a flag in this stub; Unity also calls OnEnable or OnDisable on the scripts.
		/// </summary>
		public void SetActive(bool value) { active = value; }
		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public Component GetComponent(string type) { return components.Find(c => c.GetType().Name == type); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return gameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		/// <summary>Runs to the first yield now, then on once a frame after Update.</summary>
		public void StartCoroutine(IEnumerator routine) {
			if (routine.MoveNext()) {
				Host.coroutines.Add(routine);
			}
		}
	}

	public class Transform : Component {
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Quaternion rotation;
		internal List<Transform> children = new List<Transform>();
		private Transform parentTransform;

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition; }
			set { localPosition = parentTransform == null ? value : Quaternion.Euler(0, 0, -parentTransform.rotation.eulerAngles.z) * (value - parentTransform.position); }
		}

		/// <summary>Setting it keeps the world position.</summary>
		public Transform parent {
			get { return parentTransform; }
			set { Vector3 world = position; attach(value); position = world; }
		}

		internal void attach(Transform value) {
			parentTransform?.children.Remove(this);
			parentTransform = value;
			value?.children.Add(this);
		}

		public void Rotate(Vector3 eulers, Space relativeTo) {
			// Keeps only the z part and ignores relativeTo, while Unity turns about all three axes
			// in local or world space as asked.
			rotation = Quaternion.Euler(0, 0, rotation.eulerAngles.z + eulers.z);
		}
	}

	public abstract class Collider2D : Behaviour {
		public Vector2 offset;
		internal Vector3 center { get { return transform.position + transform.rotation * offset; } }
		internal abstract bool contains(Vector3 point);
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size;
		internal override bool contains(Vector3 point) {
			Vector3 d = point - center;
			// The box stays aligned with the axes and uses only its own localScale, while in Unity
			// it turns and scales with its transform.
			return Math.Abs(d.x) * 2 <= size.x * transform.localScale.x && Math.Abs(d.y) * 2 <= size.y * transform.localScale.y;
		}
	}

	public class CircleCollider2D : Collider2D {
		public float radius;
		internal override bool contains(Vector3 point) { return (point - center).magnitude <= radius; }
	}

	public struct RaycastHit2D {
		public Collider2D collider;
	}

	public class Physics2D {
		public static RaycastHit2D[] RaycastAll(Vector2 point, Vector2 direction) {
			// direction is ignored here and only colliders containing the point are hit; Unity
			// casts a ray along direction and sorts hits by distance.
			return Host.colliders<Collider2D>().Where(c => c.contains(point)).Select(c => new RaycastHit2D { collider = c }).ToArray();
		}
	}

	public class Camera {
		public static Camera main = new Camera();
		/// <summary>Screen units are world units.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
	}

	public class Input {
		public static Vector3 mousePosition;
		internal static bool mouseDown, mouseUp;
		internal static KeyCode? keyDown;
		public static bool GetKeyDown(KeyCode key) { return keyDown == key; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
	}

	public class Application {
		public static int targetFrameRate;
		public static string loadedLevelName;
		internal static string nextLevel;
		public static void LoadLevel(string name) { nextLevel = name; }
	}

	public class Time {
		public static float time;
		/// <summary>
		/// Fixed at 1/60 s here; in Unity it is the measured length of the last frame.
		/// </summary>
		public static float deltaTime = 1f / 60;
	}

	public class AudioSource : Behaviour {
		public bool isPlaying { get; private set; }
		/// <summary>
		/// No sound plays, and isPlaying stays true until Stop, while in Unity it turns false when
		/// a clip ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class TextMesh : Component {
		public string text;
		public Color color = new Color(1, 1, 1);
	}

	public class SpriteRenderer : Behaviour {
		public Color color = new Color(1, 1, 1);
	}

	/// <summary>Saved in a small text file in the working folder, a key=value line each.</summary>
	public class PlayerPrefs {
		private static string FILE = "playerprefs.txt";
		private static Dictionary<string, int> values;

		private static Dictionary<string, int> all() {
			if (values == null) {
				values = new Dictionary<string, int>();
				foreach (string line in File.Exists(FILE) ? File.ReadAllLines(FILE) : new string[0]) {
					string[] pair = line.Split('=');
					values[pair[0]] = int.Parse(pair[1]);
				}
			}
			return values;
		}

		public static int GetInt(string key, int defaultValue) { return all().TryGetValue(key, out int value) ? value : defaultValue; }
		public static void SetInt(string key, int value) { all()[key] = value; }
		public static void Save() { File.WriteAllLines(FILE, all().Select(pair => pair.Key + "=" + pair.Value)); }
	}

	/// <summary>
	/// The host's part, not Unity's API: the objects of the scene that stands, and its frames of 1/60 s.
	/// </summary>
	public class Host {
		public static List<GameObject> objects = new List<GameObject>();
		internal static List<IEnumerator> coroutines = new List<IEnumerator>();
		private static HashSet<(Collider2D, Collider2D)> touched = new HashSet<(Collider2D, Collider2D)>();

		/// <summary>Drops the scene that stood and starts an empty one of that name.</summary>
		public static void open(string scene) {
			objects.Clear();
			coroutines.Clear();
			touched.Clear();
			Application.loadedLevelName = scene;
			Application.nextLevel = null;
		}

		public static void frame() {
			// Coroutines started in this frame first resume in the next
			IEnumerator[] due = coroutines.ToArray();
			foreach (MonoBehaviour s in scripts().Where(s => !s.awoken)) {
				s.awoken = true;
				send(s, "Awake");
			}
			foreach (MonoBehaviour s in scripts().Where(s => !s.started)) {
				s.started = true;
				send(s, "Start");
			}
			// Two balls that first touch each hear of the other, once.
			List<CircleCollider2D> circles = colliders<CircleCollider2D>();
			for (int i = 0; i < circles.Count; i++) {
				for (int j = i + 1; j < circles.Count; j++) {
					CircleCollider2D a = circles[i], b = circles[j];
					// A pair is reported only once until the next open, and only circles are
					// checked; Unity reports again after colliders part and meet.
					if ((a.center - b.center).magnitude < a.radius + b.radius && touched.Add((a, b))) {
						foreach (MonoBehaviour s in a.GetComponents<MonoBehaviour>()) send(s, "OnTriggerEnter2D", b);
						foreach (MonoBehaviour s in b.GetComponents<MonoBehaviour>()) send(s, "OnTriggerEnter2D", a);
					}
				}
			}
			foreach (MonoBehaviour s in scripts().Where(s => s.enabled)) {
				send(s, "Update");
			}
			foreach (IEnumerator routine in due) {
				if (!routine.MoveNext()) {
					coroutines.Remove(routine);
				}
			}
			Time.time += Time.deltaTime;
			Input.mouseDown = Input.mouseUp = false;
			Input.keyDown = null;
			if (Application.nextLevel != null) {
				foreach (MonoBehaviour s in objects.SelectMany(o => o.GetComponents<MonoBehaviour>()).Where(s => s.awoken).ToList()) {
					send(s, "OnDestroy");
				}
				open(Application.nextLevel);
			}
		}

		public static void press(float x, float y) {
			Input.mousePosition = new Vector3(x, y, 0);
			Input.mouseDown = true;
			frame();
		}

		public static void release(float x, float y) {
			Input.mousePosition = new Vector3(x, y, 0);
			Input.mouseUp = true;
			frame();
		}

		public static void key(KeyCode key) {
			Input.keyDown = key;
			frame();
		}

		public static void run(float seconds) {
			for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++) {
				frame();
			}
		}

		internal static List<T> colliders<T>() where T : Collider2D {
			return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<T>()).Where(c => c.enabled).ToList();
		}

		private static List<MonoBehaviour> scripts() {
			return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<MonoBehaviour>()).ToList();
		}

		private static void send(MonoBehaviour s, string message, params object[] args) {
			s.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(s, args);
		}
	}
}
