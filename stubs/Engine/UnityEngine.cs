// Stand-in for UnityEngine, the Unity engine's scripting API: only the members that the game's scripts call,
// and Engine, which runs them as Unity would (frames, scenes, script messages, coroutines, 2D triggers).
// Positions follow the parent's position only (no parent rotation or scale). Art and sound are blanks.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace UnityEngine {
	public class Object {
		static int lastId;
		internal int id = ++lastId;
		internal bool destroyed;
		public virtual string name { get; set; }

		/// <summary>
		/// A destroyed object tests false here, but == null stays false for it because this stub
		/// does not override ==, unlike Unity, where a destroyed object also compares equal to
		/// null.
		/// </summary>
		public static implicit operator bool(Object o) {
			return o != null && !o.destroyed;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			GameObject copy = Copy(source, new Dictionary<Object, Object>());
			copy.name = source.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Engine.roots.Add(copy);
			Engine.Awake(copy);
			if (original is Component) {
				return copy.components[source.components.IndexOf((Component)original)];
			}
			return copy;
		}

		/// <summary>
		/// The object is marked destroyed and unlinked at once in this stub, unlike Unity, which
		/// delays destruction until after the current Update loop.
		/// </summary>
		public static void Destroy(Object obj) {
			Engine.Destroy(obj);
		}

		public static void Destroy(Object obj, float t) {
			Engine.later.Add(new KeyValuePair<Object, double>(obj, Engine.clock + t));
		}

		// Copies an object with its children and components; references inside the copy point at the copy.
		static GameObject Copy(GameObject source, Dictionary<Object, Object> map) {
			GameObject copy = Clone(source, map);
			foreach (Object c in map.Values) {
				if (!(c is MonoBehaviour)) continue;
				for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType) {
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(c, mapped);
					}
				}
			}
			return copy;
		}

		static GameObject Clone(GameObject source, Dictionary<Object, Object> map) {
			GameObject copy = new GameObject(source.name, false);
			copy.tag = source.tag;
			copy.active = source.active;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.rotation = source.transform.rotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components) {
				if (c is Transform) continue;
				Component clone = (Component)c.MemberwiseClone();
				clone.id = ++lastId;
				clone.gameObject = copy;
				if (clone is MonoBehaviour b) b.awoken = b.started = false;
				copy.components.Add(clone);
				map[c] = clone;
			}
			foreach (Transform child in source.transform.children) {
				Transform t = Clone(child.gameObject, map).transform;
				t.parentT = copy.transform;
				copy.transform.children.Add(t);
			}
			return copy;
		}
	}

	public sealed class GameObject : Object {
		public string tag = "Untagged";
		internal bool active = true;
		internal List<Component> components = new List<Component>();
		public Transform transform { get; private set; }

		public GameObject(string name) : this(name, true) {
		}

		internal GameObject(string name, bool inScene) {
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			if (inScene) Engine.roots.Add(this);
		}

		public GameObject gameObject {
			get { return this; }
		}

		public bool activeSelf {
			get { return active; }
		}

		public bool activeInHierarchy {
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// Activation sends Awake to scripts that have not had it yet, but this stub never sends
		/// OnEnable or OnDisable, unlike Unity, which sends them when an object becomes active or
		/// inactive.
		/// </summary>
		public void SetActive(bool value) {
			active = value;
			Engine.Awake(this);
		}

		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			Engine.Awake(this);
			return c;
		}

		public T GetComponent<T>() {
			foreach (Component c in components) {
				if (c is T found) return found;
			}
			return default(T);
		}

		public T GetComponentInParent<T>() {
			for (Transform t = transform; t != null; t = t.parent) {
				T found = t.gameObject.GetComponent<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		public T GetComponentInChildren<T>() {
			foreach (GameObject g in Engine.Tree(this, false)) {
				T found = g.GetComponent<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			List<T> all = new List<T>();
			foreach (GameObject g in Engine.Tree(this, includeInactive)) {
				all.AddRange(g.components.OfType<T>());
			}
			return all.ToArray();
		}

		/// <summary>
		/// A message that no script on the object has a method for is silently ignored here, while
		/// Unity by default logs an error when no receiver is found.
		/// </summary>
		public void SendMessage(string methodName) {
			Engine.Send(this, methodName);
		}

		public static GameObject Find(string name) {
			return Engine.Find(name, false);
		}

		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) {
			foreach (GameObject g in Engine.Objects()) {
				if (g.tag == tag) return g;
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return Engine.Objects().FindAll(g => g.tag == tag).ToArray();
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		public Transform transform {
			get { return gameObject.transform; }
		}

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInParent<T>() {
			return gameObject.GetComponentInParent<T>();
		}

		public T GetComponentInChildren<T>() {
			return gameObject.GetComponentInChildren<T>();
		}
	}

	public class Transform : Component {
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent {
			get { return parentT; }
			set {
				Vector3 p = position;
				if (parentT != null) parentT.children.Remove(this); else Engine.roots.Remove(gameObject);
				parentT = value;
				if (value != null) value.children.Add(this); else Engine.roots.Add(gameObject);
				position = p;
			}
		}

		public Vector3 position {
			get { return parentT == null ? localPosition : parentT.position + localPosition; }
			set { localPosition = parentT == null ? value : value - parentT.position; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
		}

		public Transform FindChild(string name) {
			Transform t = this;
			foreach (string part in name.Split('/')) {
				t = t.children.Find(c => c.gameObject.name == part);
				if (t == null) return null;
			}
			return t;
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) {
			return Engine.StartCoroutine(this, routine);
		}
	}

	public sealed class Coroutine {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal double wake;
		internal int frame;
		internal WWW www;
	}

	public class YieldInstruction {
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public class WWW {
		static readonly HttpClient http = new HttpClient();
		volatile bool done;
		public string text = "";
		public string error;

		public WWW(string url) {
			Engine.BeginIO();
			http.GetStringAsync(url).ContinueWith(t => {
				if (t.IsFaulted) error = t.Exception.InnerException.Message; else text = t.Result;
				done = true;
				Engine.EndIO();
			});
		}

		public bool isDone {
			get { return done; }
		}
	}

	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3 {
		public float x, y, z;
		public static readonly Vector3 zero = new Vector3(0f, 0f, 0f);
		public static readonly Vector3 one = new Vector3(1f, 1f, 1f);
		public static readonly Vector3 up = new Vector3(0f, 1f, 0f);
		public static readonly Vector3 right = new Vector3(1f, 0f, 0f);
		public static readonly Vector3 forward = new Vector3(0f, 0f, 1f);

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public Vector3(float x, float y) : this(x, y, 0f) {
		}

		public float magnitude {
			get { return (float)Math.Sqrt(x * x + y * y + z * z); }
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b) {
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator *(Vector3 a, float d) {
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public override string ToString() {
			return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	public struct Quaternion {
		public float x, y, z, w;
		public static readonly Quaternion identity = new Quaternion(0f, 0f, 0f, 1f);

		public Quaternion(float x, float y, float z, float w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion AngleAxis(float angle, Vector3 axis) {
			double half = angle * Math.PI / 360.0;
			Vector3 a = axis * (float)(Math.Sin(half) / axis.magnitude);
			return new Quaternion(a.x, a.y, a.z, (float)Math.Cos(half));
		}

		// Unity's order: around z, then x, then y.
		public static Quaternion Euler(float x, float y, float z) {
			return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		}

		public Vector3 eulerAngles {
			get {
				double ex = Math.Asin(Math.Clamp(2.0 * (w * x - y * z), -1.0, 1.0));
				double ey = Math.Atan2(2.0 * (w * y + x * z), 1.0 - 2.0 * (x * x + y * y));
				double ez = Math.Atan2(2.0 * (w * z + x * y), 1.0 - 2.0 * (x * x + z * z));
				return new Vector3(Degrees(ex), Degrees(ey), Degrees(ez));
			}
		}

		static float Degrees(double radians) {
			double d = radians * 180.0 / Math.PI;
			return (float)(d < 0 ? d + 360.0 : d);
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) {
			return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v) {
			Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0f) * new Quaternion(-q.x, -q.y, -q.z, q.w);
			return new Vector3(r.x, r.y, r.z);
		}
	}

	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public static class Mathf {
		public const float Rad2Deg = 57.29578f;

		public static float Abs(float f) {
			return Math.Abs(f);
		}

		public static float Atan2(float y, float x) {
			return (float)Math.Atan2(y, x);
		}

		public static float Clamp(float value, float min, float max) {
			return Math.Clamp(value, min, max);
		}
	}

	public static class Random {
		public static int Range(int min, int max) {
			return max <= min ? min : System.Random.Shared.Next(min, max);
		}

		/// <summary>
		/// The max itself is never returned here, since NextDouble stays below 1, while Unity's
		/// float Range includes max.
		/// </summary>
		public static float Range(float min, float max) {
			return min + (float)System.Random.Shared.NextDouble() * (max - min);
		}
	}

	public static class Time {
		public static float time {
			get { return (float)Engine.clock; }
		}

		/// <summary>
		/// Always 1 / Application.targetFrameRate, as Engine.Frame sets it, unlike Unity, where it
		/// is the measured duration of the last frame.
		/// </summary>
		public static float deltaTime {
			get { return Engine.deltaTime; }
		}
	}

	public static class Debug {
		public static void Log(object message) {
			Console.Error.WriteLine(message);
		}

		public static void LogWarning(object message) {
			Console.Error.WriteLine(message);
		}
	}

	public static class Application {
		/// <summary>
		/// Defaults to 60 here, and that value fixes deltaTime; Unity's default is -1, meaning the
		/// platform's own rate.
		/// </summary>
		public static int targetFrameRate = 60;

		public static string loadedLevelName {
			get { return Engine.level; }
		}

		public static void LoadLevel(string name) {
			Engine.nextLevel = name;
		}

		public static void Quit() {
			Engine.quit = true;
		}
	}

	public static class PlayerPrefs {
		const string file = "PlayerPrefs.json";
		static Dictionary<string, string> prefs;

		static Dictionary<string, string> Prefs {
			get {
				if (prefs == null) {
					prefs = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
				}
				return prefs;
			}
		}

		public static bool HasKey(string key) {
			return Prefs.ContainsKey(key);
		}

		public static string GetString(string key, string defaultValue = "") {
			return Prefs.TryGetValue(key, out string value) ? value : defaultValue;
		}

		public static int GetInt(string key, int defaultValue) {
			return Prefs.TryGetValue(key, out string value) ? int.Parse(value) : defaultValue;
		}

		public static void SetString(string key, string value) {
			Prefs[key] = value;
			// Each change is written to the file at once here, while Unity keeps changes in memory
			// until PlayerPrefs.Save or quitting.
			Save();
		}

		public static void SetInt(string key, int value) {
			SetString(key, value.ToString());
		}

		public static void DeleteAll() {
			Prefs.Clear();
			Save();
		}

		static void Save() {
			File.WriteAllText(file, JsonSerializer.Serialize(prefs));
		}
	}

	public enum KeyCode { Escape }

	public static class Input {
		internal static bool fire1;
		public static Vector3 mousePosition;

		/// <summary>
		/// Only "Fire1" can be pressed, and only during the frame after Engine.Fire, because Frame
		/// clears it after Update; any other name gives false here, where Unity throws for a button
		/// that is not set up.
		/// </summary>
		public static bool GetButton(string buttonName) {
			return buttonName == "Fire1" && fire1;
		}

		/// <summary>
		/// Always false, as no keyboard is read in this stub; Unity reports whether the key went
		/// down this frame.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) {
			return false;
		}
	}

	public static class Screen {
		/// <summary>
		/// Fixed at 1280 by 720 here; Unity reports the actual screen or window size.
		/// </summary>
		public static int width = 1280, height = 720;
		public static int sleepTimeout;
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	public static class QualitySettings {
		public static int vSyncCount;
		public static readonly string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		static int level = 3;

		public static void SetQualityLevel(int index, bool applyExpensiveChanges) {
			level = index;
		}

		public static int GetQualityLevel() {
			return level;
		}
	}

	public static class SystemInfo {
		public static readonly string deviceUniqueIdentifier = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
	}

	public class AudioClip : Object {
	}

	public static class AudioListener {
		public static float volume = 1f;
	}

	public class AudioSource : Behaviour {
		/// <summary>
		/// Plays nothing, since the body is empty, while Unity plays the clip at that position.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) {
		}
	}

	public class SpriteRenderer : Component {
		public bool enabled = true;
		public Color color = new Color(1f, 1f, 1f, 1f);
	}

	public class Collider2D : Behaviour {
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size = new Vector2(1f, 1f);
	}

	public class Camera : Behaviour {
		public float orthographicSize = 5f;

		public static Camera main {
			get {
				GameObject g = GameObject.FindGameObjectWithTag("MainCamera");
				return g ? g.GetComponent<Camera>() : null;
			}
		}

		// A fixed orthographic mapping of the screen's pixels onto the play area.
		public Vector3 ScreenToWorldPoint(Vector3 p) {
			float unit = orthographicSize * 2f / Screen.height;
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
		}
	}

	// Runs the scripts as the Unity player does: the program calls Frame in real time, tests call Step.
	public static class Engine {
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		public static bool quit;
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<KeyValuePair<Object, double>> later = new List<KeyValuePair<Object, double>>();
		internal static double clock;
		internal static float deltaTime;
		internal static string level, nextLevel;
		static double fixedClock;
		static int frame, pendingIO;
		static bool loading;
		static List<Coroutine> coroutines = new List<Coroutine>();
		static HashSet<long> contacts = new HashSet<long>();
		static readonly ConcurrentQueue<Action> inbox = new ConcurrentQueue<Action>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		public static void Frame() {
			deltaTime = 1f / Application.targetFrameRate;
			clock += deltaTime;
			frame++;
			while (nextLevel == null && inbox.TryDequeue(out Action message)) {
				Run(message);
			}
			foreach (MonoBehaviour b in Scripts()) {
				if (b.awoken && !b.started && Ready(b)) {
					b.started = true;
					Call(b, "Start");
				}
			}
			for (; fixedClock + 0.02 <= clock + 1e-9; fixedClock += 0.02) {
				foreach (MonoBehaviour b in Scripts()) {
					if (b.started && Ready(b)) Call(b, "FixedUpdate");
				}
				Triggers();
			}
			foreach (MonoBehaviour b in Scripts()) {
				if (b.started && Ready(b)) Call(b, "Update");
			}
			Input.fire1 = false;
			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) {
					coroutines.Remove(c);
				} else if (c.frame != frame && clock >= c.wake - 1e-6 && (c.www == null || c.www.isDone) && !Advance(c)) {
					coroutines.Remove(c);
				}
			}
			foreach (KeyValuePair<Object, double> d in later.ToArray()) {
				if (clock < d.Value - 1e-6) continue;
				later.Remove(d);
				Destroy(d.Key);
			}
			if (nextLevel != null) Load(nextLevel);
		}

		// Lets that much game time pass without waiting, each frame once the replies awaited from the network came.
		public static void Step(float seconds) {
			double end = clock + seconds - 1e-6;
			while (clock < end && !quit) {
				SpinWait.SpinUntil(() => Volatile.Read(ref pendingIO) == 0, 10000);
				Frame();
			}
		}

		public static void Fire(float x, float y) {
			Input.fire1 = true;
			Input.mousePosition = new Vector3(x, y, 0f);
		}

		public static void Broadcast(string message, params object[] args) {
			foreach (MonoBehaviour b in Scripts()) {
				if (b.awoken) Call(b, message, args);
			}
		}

		// The objects of the scene, parents first; the inactive ones too when asked.
		public static List<GameObject> Objects(bool includeInactive = false) {
			List<GameObject> all = new List<GameObject>();
			foreach (GameObject root in roots.ToArray()) {
				all.AddRange(Tree(root, includeInactive));
			}
			return all;
		}

		// An object by name, or by a path "a/b/c" that ends at it, found even if inactive.
		public static GameObject FindAny(string path) {
			return Find(path, true);
		}

		internal static GameObject Find(string path, bool includeInactive) {
			string[] parts = path.Split('/');
			foreach (GameObject g in Objects(includeInactive)) {
				Transform t = g.transform;
				int i = parts.Length - 1;
				while (i >= 0 && t != null && t.gameObject.name == parts[i]) {
					t = t.parent;
					i--;
				}
				if (i < 0) return g;
			}
			return null;
		}

		internal static List<GameObject> Tree(GameObject top, bool includeInactive) {
			List<GameObject> all = new List<GameObject>();
			if (includeInactive || top.activeSelf) {
				all.Add(top);
				foreach (Transform child in top.transform.children.ToArray()) {
					all.AddRange(Tree(child.gameObject, includeInactive));
				}
			}
			return all;
		}

		static List<MonoBehaviour> Scripts() {
			List<MonoBehaviour> scripts = new List<MonoBehaviour>();
			foreach (GameObject g in Objects()) {
				foreach (Component c in g.components) {
					if (c is MonoBehaviour b) scripts.Add(b);
				}
			}
			return scripts;
		}

		static bool Ready(MonoBehaviour b) {
			return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
		}

		// Awake for each script of an active object in the scene that has not had it yet.
		internal static void Awake(GameObject g) {
			if (loading || !g.activeInHierarchy || !roots.Contains(Root(g))) return;
			foreach (GameObject o in Tree(g, false)) {
				foreach (Component c in o.components.ToArray()) {
					if (c is MonoBehaviour b && !b.awoken) {
						b.awoken = true;
						Call(b, "Awake");
					}
				}
			}
		}

		static GameObject Root(GameObject g) {
			Transform t = g.transform;
			while (t.parent != null) t = t.parent;
			return t.gameObject;
		}

		internal static void Send(GameObject g, string message, params object[] args) {
			foreach (Component c in g.components.ToArray()) {
				if (c is MonoBehaviour b) Call(b, message, args);
			}
		}

		// Calls a script's method by name, as Unity sends its messages; one that returns IEnumerator runs as a coroutine.
		internal static void Call(MonoBehaviour b, string message, params object[] args) {
			MethodInfo m = Method(b.GetType(), message, args.Length);
			if (m == null || b.destroyed) return;
			try {
				if (m.Invoke(b, m.GetParameters().Length == 0 ? null : args) is IEnumerator routine) b.StartCoroutine(routine);
			} catch (TargetInvocationException e) {
				Console.Error.WriteLine(e.InnerException);
			}
		}

		static MethodInfo Method(Type type, string name, int count) {
			string key = type.FullName + "." + name + "/" + count;
			if (methods.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					int n = m.GetParameters().Length;
					if (m.Name == name && (n == count || n == 0) && (found == null || n == count)) found = m;
				}
			}
			methods[key] = found;
			return found;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			if (Advance(c)) coroutines.Add(c);
			return c;
		}

		static bool Advance(Coroutine c) {
			try {
				if (!c.routine.MoveNext()) return false;
			} catch (Exception e) {
				Console.Error.WriteLine(e);
				return false;
			}
			c.frame = frame;
			c.www = c.routine.Current as WWW;
			c.wake = c.routine.Current is WaitForSeconds w ? clock + w.seconds : clock;
			return true;
		}

		internal static void Destroy(Object obj) {
			if (!obj) return;
			obj.destroyed = true;
			if (obj is GameObject g) {
				if (g.transform.parentT != null) g.transform.parentT.children.Remove(g.transform); else roots.Remove(g);
				foreach (GameObject o in Tree(g, true)) {
					o.destroyed = true;
					foreach (Component c in o.components) c.destroyed = true;
				}
			} else if (obj is Component c) {
				c.gameObject.components.Remove(c);
			}
		}

		// Each pair of enabled BoxCollider2D on active objects that starts to overlap: OnTriggerEnter2D to both sides.
		static void Triggers() {
			// Unlike Unity, neither a Rigidbody2D nor isTrigger is needed for a message here, and
			// no OnTriggerStay2D or OnTriggerExit2D is ever sent.
			List<BoxCollider2D> boxes = new List<BoxCollider2D>();
			foreach (GameObject g in Objects()) {
				BoxCollider2D box = g.GetComponent<BoxCollider2D>();
				if (box != null && box.enabled) boxes.Add(box);
			}
			HashSet<long> now = new HashSet<long>();
			for (int i = 0; i < boxes.Count; i++) {
				for (int j = i + 1; j < boxes.Count; j++) {
					BoxCollider2D a = boxes[i], b = boxes[j];
					if (!Overlap(a, b)) continue;
					long key = (long)Math.Min(a.id, b.id) << 32 | (long)Math.Max(a.id, b.id);
					now.Add(key);
					if (contacts.Contains(key)) continue;
					// the first side's handler may destroy or disable either collider (a bullet does)
					if (a && b && a.enabled && b.enabled) Send(a.gameObject, "OnTriggerEnter2D", b);
					if (a && b && a.enabled && b.enabled) Send(b.gameObject, "OnTriggerEnter2D", a);
				}
			}
			contacts = now;
		}

		static bool Overlap(BoxCollider2D a, BoxCollider2D b) {
			Vector3 pa = a.transform.position, pb = b.transform.position, sa = a.transform.localScale, sb = b.transform.localScale;
			return Math.Abs(pa.x - pb.x) * 2f < Math.Abs(a.size.x * sa.x) + Math.Abs(b.size.x * sb.x)
				&& Math.Abs(pa.y - pb.y) * 2f < Math.Abs(a.size.y * sa.y) + Math.Abs(b.size.y * sb.y);
		}

		// Replaces the scene with the one built under that name: at the end of the frame, or at once for the network.
		internal static void Load(string name) {
			nextLevel = null;
			if (!Scenes.ContainsKey(name)) {
				Debug.Log("Level '" + name + "' couldn't be loaded");
				return;
			}
			foreach (GameObject g in roots.ToArray()) {
				Destroy(g);
			}
			coroutines.Clear();
			later.Clear();
			contacts.Clear();
			level = name;
			loading = true;
			try {
				Scenes[name]();
			} finally {
				loading = false;
			}
			foreach (GameObject g in roots.ToArray()) {
				Awake(g);
			}
		}

		// Network replies and events come from other threads; they are handled at the start of a frame.
		internal static void Post(Action message) {
			inbox.Enqueue(message);
		}

		internal static void BeginIO() {
			Interlocked.Increment(ref pendingIO);
		}

		internal static void EndIO() {
			Interlocked.Decrement(ref pendingIO);
		}

		static void Run(Action message) {
			try {
				message();
			} catch (Exception e) {
				Console.Error.WriteLine(e);
			}
		}
	}
}
