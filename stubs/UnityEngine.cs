// Stand-in for the Unity engine (namespace UnityEngine), which can't run here: only the members that
// src/ calls and the example host needs, behaving as Unity does where the scripts rely on it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;
		internal virtual bool Alive => !destroyed;

		// A destroyed object, or one of an unloaded scene, equals null as in Unity.
		public static bool operator == (Object a, Object b) {
			bool aNull = (object)a == null || !a.Alive, bNull = (object)b == null || !b.Alive;
			return aNull || bNull ? aNull && bNull : ReferenceEquals (a, b);
		}
		public static bool operator != (Object a, Object b) => !(a == b);
		public static implicit operator bool (Object o) => o != null;
		public override bool Equals (object o) => ReferenceEquals (this, o);
		public override int GetHashCode () => base.GetHashCode ();

		/// <summary>
		/// Destroys at once in this stub, removing the object from the scene, unlike Unity, which
		/// destroys it only after the current Update loop.
		/// </summary>
		public static void Destroy (Object obj) {
			obj.destroyed = true;
			if (obj is GameObject go) Engine.scene.Remove (go);
			else if (obj is Component c) c.gameObject.components.Remove (c);
		}

		/// <summary>
		/// In this stub the copy keeps the template's name, gets only shallow copies of its
		/// components and no children, unlike Unity, which adds a "(Clone)" suffix to the name and
		/// copies the whole hierarchy.
		/// </summary>
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			GameObject template = (GameObject)original, copy = new GameObject (template.name) { tag = template.tag };
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (Component c in template.components) {
				Component clone = (Component)c.MemberwiseClone ();
				clone.gameObject = copy;
				copy.components.Add (clone);
			}
			return copy;
		}

		public static T FindObjectOfType<T> () where T : Object => FindObjectsOfType (typeof (T)).FirstOrDefault () as T;

		// Active scene objects only; the array's own type is type[], so it casts as in Unity.
		public static Object[] FindObjectsOfType (Type type) {
			Component[] found = Engine.scene.Where (go => go.activeInHierarchy).SelectMany (go => go.components).Where (type.IsInstanceOfType).ToArray ();
			Array typed = Array.CreateInstance (type, found.Length);
			Array.Copy (found, typed, found.Length);
			return (Object[])typed;
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component> ();
		private bool active = true;

		public GameObject (string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.scene.Add (this);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive (bool value) => active = value;

		public T GetComponent<T> () where T : Component => components.OfType<T> ().FirstOrDefault ();
		public T AddComponent<T> () where T : Component => (T)AddComponent (typeof (T));
		public Component AddComponent (Type type) {
			Component c = (Component)Activator.CreateInstance (type);
			c.gameObject = this;
			components.Add (c);
			return c;
		}

		public void SendMessage (string methodName) {
			bool received = false;
			foreach (Component c in components.ToArray ()) {
				MethodInfo m = c.GetType ().GetMethod (methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (m != null) {
					received = true;
					Engine.Logged (() => m.Invoke (c, null));
				}
			}
			if (!received) Debug.LogError ("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find (string name) => Engine.scene.FirstOrDefault (go => go.activeInHierarchy && go.name == name);
		public static GameObject FindGameObjectWithTag (string tag) => Engine.scene.FirstOrDefault (go => go.activeInHierarchy && go.tag == tag);
	}

	public class Component : Object {
		public GameObject gameObject;
		internal override bool Alive => !destroyed && gameObject.Alive;
		public Transform transform => gameObject.transform;
		public T GetComponent<T> () where T : Component => gameObject.GetComponent<T> ();
	}

	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation = new Quaternion (0, 0, 0, 1);
		public Transform parent;
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		// Runs to the first yield now, then resumes once a frame.
		public void StartCoroutine (IEnumerator routine) {
			if (routine.MoveNext ()) Engine.coroutines.Add ((this, routine));
		}

		internal void Call (string message) {
			MethodInfo m = GetType ().GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null) Engine.Logged (() => m.Invoke (this, null));
		}
	}

	/// <summary>
	/// Not Unity API: what the Unity player does around the scripts, the frame loop and the
	/// scenes of the build settings, which the host fills.
	/// </summary>
	public static class Engine {
		public const float frameTime = 1f / 50;
		public static string[] levels;
		public static Action<int> buildLevel;
		internal static readonly List<GameObject> scene = new List<GameObject> ();
		internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)> ();
		internal static int pendingLevel = -1;

		/// <summary>A template that is no scene object, as a prefab is an asset.</summary>
		public static GameObject Prefab (string name) {
			GameObject go = new GameObject (name);
			scene.Remove (go);
			return go;
		}

		public static void LoadLevel (int index) {
			foreach (GameObject go in scene) go.destroyed = true;
			scene.Clear ();
			coroutines.Clear ();
			Application.loadedLevel = index;
			buildLevel (index);
		}

		/// <summary>
		/// Only Start, Update and coroutines run in this stub, unlike Unity, which also calls
		/// Awake, OnEnable, LateUpdate and others.
		/// </summary>
		public static void Frame () {
			Time.deltaTime = frameTime * Time.timeScale;
			foreach (MonoBehaviour b in Behaviours ().Where (b => !b.started)) {
				b.started = true;
				b.Call ("Start");
			}
			foreach (MonoBehaviour b in Behaviours ().Where (b => b.started)) b.Call ("Update");
			// Yielded values are ignored here, so a routine resumes every frame, unlike Unity,
			// which waits as WaitForSeconds and similar instructions ask.
			foreach (var (owner, routine) in coroutines.ToArray ())
				if (!owner || !owner.gameObject.activeInHierarchy || !routine.MoveNext ()) coroutines.Remove ((owner, routine));
			if (pendingLevel >= 0) {
				int level = pendingLevel;
				pendingLevel = -1;
				LoadLevel (level);
			}
		}

		static IEnumerable<MonoBehaviour> Behaviours () => Object.FindObjectsOfType (typeof (MonoBehaviour)).Cast<MonoBehaviour> ().Where (b => b && b.enabled && b.gameObject.activeInHierarchy);

		/// <summary>Runs a script's code; an exception is logged and the game goes on, as in Unity.</summary>
		public static void Logged (Action action) {
			try {
				action ();
			} catch (Exception e) {
				e = e.InnerException ?? e;
				Debug.LogError (e.GetType ().Name + ": " + e.Message);
			}
		}
	}

	public static class Application {
		public static int targetFrameRate = -1;
		public static int loadedLevel;
		public static event Action quitting;

		// Unity loads the scene at the end of the frame.
		public static void LoadLevel (int index) => Engine.pendingLevel = index;
		public static void LoadLevel (string name) {
			int index = Array.IndexOf (Engine.levels, name);
			if (index < 0) Debug.LogError ("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
			else LoadLevel (index);
		}
		/// <summary>
		/// Only raises quitting in this stub; the Unity player then closes, while here the host's
		/// loop must stop itself.
		/// </summary>
		public static void Quit () => quitting?.Invoke ();
	}

	public static class Time {
		public static float timeScale = 1f;
		public static float deltaTime;
	}

	public static class QualitySettings {
		private static int level;
		public static void SetQualityLevel (int index) => level = index;
		public static int GetQualityLevel () => level;
	}

	public static class PlayerPrefs {
		/// <summary>
		/// Held in memory for the process in this stub, unlike Unity, which saves the keys to disk.
		/// </summary>
		private static readonly Dictionary<string, object> prefs = new Dictionary<string, object> ();
		public static int GetInt (string key) => prefs.TryGetValue (key, out object v) && v is int i ? i : 0;
		public static string GetString (string key) => prefs.TryGetValue (key, out object v) && v is string s ? s : "";
		public static void SetInt (string key, int value) => prefs[key] = value;
		public static void SetString (string key, string value) => prefs[key] = value;
		public static bool HasKey (string key) => prefs.ContainsKey (key);
		public static void DeleteAll () => prefs.Clear ();
	}

	public static class JsonUtility {
		public static T FromJson<T> (string json) => JsonSerializer.Deserialize<T> (json, new JsonSerializerOptions { IncludeFields = true });
	}

	public static class Debug {
		public static void Log (object message) => Console.WriteLine (message);
		public static void LogError (object message) => Console.WriteLine ("Error: " + message);
	}

	public static class AudioListener {
		public static float volume = 1f;
	}

	public record struct Vector3 (float x, float y, float z) {
		public override string ToString () => $"({x}, {y}, {z})";
	}

	public record struct Quaternion (float x, float y, float z, float w) {
		public override string ToString () => $"({x}, {y}, {z}, {w})";
	}

	public class TextAsset : Object {
		public readonly string text;
		public TextAsset (string text) => this.text = text;
	}

	public class AudioSource : Behaviour { }
	public class AudioClip : Object { }
	public class Sprite : Object { }
	public class Animator : Behaviour { }
}
