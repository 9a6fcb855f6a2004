// Stand-in for the Unity engine (UnityEngine): only the members that the scripts, the game's classes
// and the example call, each doing the plain thing. There is no renderer, sound device or editor:
// GUI labels and sounds are written to the console, and Engine runs the frames that the player would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;

		/// <summary>
		/// Only a GameObject can be cloned here, unlike Unity, which also instantiates a lone
		/// component or asset.
		/// </summary>
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			return ((GameObject)original).Clone(position, rotation);
		}

		/// <summary>
		/// An object counts as active by its own flag alone, so a child of an inactive parent is
		/// still found, unlike Unity, which needs it active in the hierarchy.
		/// </summary>
		public static T[] FindObjectsOfType<T> () where T : Object {
			return Engine.Objects.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<T>().ToArray();
		}

		public static T FindObjectOfType<T> () where T : Object {
			return FindObjectsOfType<T>().FirstOrDefault();
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public bool activeSelf { get; private set; }
		public Transform transform;
		internal List<Component> components = new List<Component>();

		public GameObject (string name) {
			this.name = name;
			activeSelf = true;
			transform = AddComponent<Transform>();
			Engine.Objects.Add(this);
		}

		public T AddComponent<T> () where T : Component, new() {
			return (T)Add(new T());
		}

		Component Add (Component component) {
			component.gameObject = this;
			components.Add(component);
			if (activeSelf) {
				Engine.Awake(component);
			}
			return component;
		}

		public T GetComponent<T> () {
			return components.OfType<T>().FirstOrDefault();
		}

		public void SetActive (bool value) {
			bool wasActive = activeSelf;
			activeSelf = value;
			if (value && !wasActive) {
				foreach (Component component in components.ToList()) {
					Engine.Awake(component);
				}
			}
		}

		/// <summary>
		/// Copies only this object's own components, shallowly: child objects are not cloned and
		/// copied fields keep pointing at the original's children, whereas Unity copies the whole
		/// hierarchy and remaps such references.
		/// </summary>
		internal GameObject Clone (Vector3 position, Quaternion rotation) {
			GameObject copy = new GameObject(name + "(Clone)");
			copy.tag = tag;
			copy.activeSelf = activeSelf;
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (Component component in components.Where(c => !(c is Transform))) {
				copy.Add(component.Copy());
			}
			return copy;
		}

		public static GameObject FindWithTag (string tag) {
			return Engine.Objects.FirstOrDefault(o => o.activeSelf && o.tag == tag);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T> () {
			return gameObject.GetComponent<T>();
		}

		internal virtual Component Copy () {
			return (Component)MemberwiseClone();
		}
	}

	public class MonoBehaviour : Component {
		internal bool awoken, started;

		public void StartCoroutine (IEnumerator routine) {
			Engine.Step(new Engine.Routine { Body = routine });
		}

		internal override Component Copy () {
			MonoBehaviour copy = (MonoBehaviour)base.Copy();
			copy.awoken = copy.started = false;
			return copy;
		}
	}

	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1f, 1f, 1f);
		List<Transform> children = new List<Transform>();

		/// <summary>
		/// Only records the child in the new parent's list, unlike Unity, which also removes it
		/// from its old parent and sets its parent.
		/// </summary>
		public void SetParent (Transform parent) {
			parent.children.Add(this);
		}

		public Transform GetChild (int index) {
			return children[index];
		}
	}

	/// <summary>
	/// The frame loop that the Unity player runs: Start once, then Update on each behaviour whose
	/// object is active, then the coroutines that are due.
	/// </summary>
	public static class Engine {
		internal class Routine {
			public IEnumerator Body;
			public int Frame;
			public float Due;
		}

		internal static List<GameObject> Objects = new List<GameObject>();
		static List<Routine> routines = new List<Routine>();
		static int frame;

		public static void NewScene () {
			Objects.Clear();
			routines.Clear();
			frame = 0;
			Time.time = Time.deltaTime = 0f;
			PlayerPrefs.Load();
		}

		public static void Frame (float deltaTime) {
			frame++;
			Time.deltaTime = deltaTime;
			// Time.timeScale is ignored, so Time.time and WaitForSeconds run at full speed, unlike
			// Unity, where both follow it.
			Time.time += deltaTime;
			foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started)) {
				behaviour.started = true;
				Call(behaviour, "Start");
			}
			foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.started)) {
				Call(behaviour, "Update");
			}
			foreach (Routine routine in routines.ToList()) {
				if (routine.Frame < frame && Time.time >= routine.Due) {
					routines.Remove(routine);
					Step(routine);
				}
			}
		}

		public static void DrawGUI () {
			foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.started)) {
				Call(behaviour, "OnGUI");
			}
		}

		internal static void Awake (Component component) {
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour != null && !behaviour.awoken) {
				behaviour.awoken = true;
				Call(behaviour, "Awake");
			}
		}

		internal static void Step (Routine routine) {
			if (routine.Body.MoveNext()) {
				WaitForSeconds wait = routine.Body.Current as WaitForSeconds;
				routine.Frame = frame;
				routine.Due = Time.time + (wait == null ? 0f : wait.Seconds);
				routines.Add(routine);
			}
		}

		static List<MonoBehaviour> Behaviours () {
			return Objects.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
		}

		static void Call (MonoBehaviour behaviour, string method) {
			if (behaviour.gameObject.activeSelf) {
				MethodInfo info = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (info != null) {
					info.Invoke(behaviour, null);
				}
			}
		}
	}

	public class WaitForSeconds {
		internal float Seconds;

		public WaitForSeconds (float seconds) {
			Seconds = seconds;
		}
	}

	public static class Time {
		public static float deltaTime, time, timeScale = 1f;
	}

	public static class Screen {
		public static int width = 1920, height = 1080;
	}

	public static class Application {
		/// <summary>
		/// A settable field here, unlike Unity's read-only property.
		/// </summary>
		public static string persistentDataPath = "save";
	}

	/// <summary>
	/// Kept as key=value lines in PlayerPrefs.txt in the save folder, so they carry across runs.
	/// </summary>
	public static class PlayerPrefs {
		static Dictionary<string, string> prefs = new Dictionary<string, string>();

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		internal static void Load () {
			prefs.Clear();
			if (File.Exists(FilePath)) {
				foreach (string[] pair in File.ReadAllLines(FilePath).Select(l => l.Split('=', 2)).Where(p => p.Length == 2)) {
					prefs[pair[0]] = pair[1];
				}
			}
		}

		public static int GetInt (string key) {
			int value;
			int.TryParse(GetString(key), out value);
			return value;
		}

		public static void SetInt (string key, int value) {
			SetString(key, value.ToString());
		}

		public static string GetString (string key) {
			string value;
			return prefs.TryGetValue(key, out value) ? value : string.Empty;
		}

		public static void SetString (string key, string value) {
			prefs[key] = value;
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "=" + p.Value));
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static bool operator == (Vector3 a, Vector3 b) {
			return a.x == b.x && a.y == b.y && a.z == b.z;
		}

		public static bool operator != (Vector3 a, Vector3 b) {
			return !(a == b);
		}

		public override bool Equals (object other) {
			return other is Vector3 && this == (Vector3)other;
		}

		public override int GetHashCode () {
			return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode();
		}

		public override string ToString () {
			return "(" + x + ", " + y + ", " + z + ")";
		}
	}

	public struct Quaternion {
		public float x, y, z, w;

		public static readonly Quaternion identity = new Quaternion { w = 1f };
	}

	public static class Mathf {
		public static float Lerp (float a, float b, float t) {
			return a + (b - a) * Math.Clamp(t, 0f, 1f);
		}
	}

	public static class Random {
		static System.Random random = new System.Random();

		public static float Range (float min, float max) {
			return min + (float)random.NextDouble() * (max - min);
		}

		public static int Range (int min, int max) {
			return random.Next(min, max);
		}
	}

	public struct Rect {
		public float x, y, width, height;

		public Rect (float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public struct Color {
		public float r, g, b, a;

		public Color (float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public enum TextAnchor { UpperLeft }

	public class GUIStyleState {
		public Color textColor;
	}

	public class GUIStyle {
		public TextAnchor alignment;
		public int fontSize;
		public GUIStyleState normal = new GUIStyleState();
	}

	public static class GUI {
		public static void Label (Rect position, string text, GUIStyle style) {
			Console.WriteLine("[label] " + text);
		}
	}

	public class AudioClip : Object {
	}

	public class AudioSource : Component {
		public void PlayOneShot (AudioClip clip, float volumeScale) {
			Console.WriteLine("[sound] " + clip.name);
		}
	}
}
