// Stand-in for the Unity engine (UnityEngine and UnityEngine.UI), which can't be had on these machines:
// only the members that the game's scripts and the start call. Engine is the host's side of it: the
// frame loop that the start drives, the key that is down and the sounds that were played.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Web;

namespace UnityEngine
{
	public static class Engine
	{
		public static readonly List<GameObject> objects = new List<GameObject>();
		public static readonly List<string> played = new List<string>();
		internal static readonly List<Routine> routines = new List<Routine>();
		internal static KeyCode key;
		internal static int frame;
		internal static double time, realtime;

		// One frame of dt seconds of unscaled time, with the key down during it.
		public static void Frame(float dt, KeyCode down = KeyCode.None)
		{
			key = down;
			frame++;
			Time.unscaledDeltaTime = dt;
			Time.deltaTime = dt * Time.timeScale;
			realtime += dt;
			time += Time.deltaTime;
			foreach (var b in Behaviours()) if (!b.started) { b.started = true; b.Send("Start"); }
			foreach (var b in Behaviours()) if (b.started) b.Send("Update");
			foreach (var r in routines.ToArray())
				if (routines.Contains(r) && r.frame < frame && (r.real ? realtime : time) >= r.due) r.Step();
			key = KeyCode.None;
		}

		static List<MonoBehaviour> Behaviours() => objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

		// A fresh start of the player: no objects or coroutines, the scripts' static references cleared.
		public static void Reset()
		{
			foreach (var t in objects.SelectMany(g => g.components).Select(c => c.GetType()).Distinct())
				foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsLiteral && !f.IsInitOnly && !f.FieldType.IsValueType && f.FieldType != typeof(string)) f.SetValue(null, null);
			objects.Clear();
			routines.Clear();
			played.Clear();
			time = realtime = 0;
			Time.timeScale = 1;
			Application.platform = RuntimePlatform.Android;
		}
	}

	internal class Routine
	{
		internal MonoBehaviour owner;
		internal IEnumerator body;
		internal int frame;
		internal double due;
		internal bool real;

		internal void Step()
		{
			if (!body.MoveNext()) { Engine.routines.Remove(this); return; }
			frame = Engine.frame;
			real = body.Current is WaitForSecondsRealtime;
			due = body.Current is WaitForSeconds w ? Engine.time + w.seconds
				: body.Current is WaitForSecondsRealtime r ? Engine.realtime + r.seconds : 0;
		}
	}

	public class Object
	{
		public string name;

		public static GameObject Instantiate(GameObject original)
		{
			var copy = original.Copy(null);
			copy.name += "(Clone)";
			if (copy.activeSelf) copy.Activate(true);
			return copy;
		}

		public static void Destroy(GameObject obj)
		{
			// Destroy acts at once, removing the object and its children from Engine.objects;
			// Unity destroys only at the end of the current frame.
			obj.SetActive(false);
			foreach (var child in obj.transform.children.ToList()) Destroy(child.gameObject);
			obj.transform.SetParent(null);
			Engine.objects.Remove(obj);
		}

		// The start keeps the menu objects across rounds itself.
		public static void DontDestroyOnLoad(Object target) { }
	}

	public class GameObject : Object
	{
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();
		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public GameObject(string name)
		{
			this.name = name;
			components.Add(transform = new Transform { gameObject = this });
			Engine.objects.Add(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this };
			components.Add(c);
			if (activeInHierarchy && c is MonoBehaviour b) b.Enable();
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			activeSelf = value;
			if (was != activeInHierarchy) Activate(value);
		}

		internal void Activate(bool on)
		{
			foreach (var b in components.OfType<MonoBehaviour>().ToList())
			{
				if (on) b.Enable();
				else { b.Send("OnDisable"); Engine.routines.RemoveAll(r => r.owner == b); }
			}
			foreach (var child in transform.children.ToList())
				if (child.gameObject.activeSelf) child.gameObject.Activate(on);
		}

		internal GameObject Copy(Transform parent)
		{
			var copy = new GameObject(name) { activeSelf = activeSelf };
			var t = copy.transform;
			t.SetParent(parent);
			(t.localPosition, t.localEulerAngles, t.localScale, t.rotation) = (transform.localPosition, transform.localEulerAngles, transform.localScale, transform.rotation);
			foreach (var c in components.Skip(1)) copy.components.Add(c.Copy(copy));
			foreach (var child in transform.children) child.gameObject.Copy(t);
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		internal virtual Component Copy(GameObject owner)
		{
			// MemberwiseClone is shallow, so a copied component shares lists and other reference
			// fields with the original. References to objects inside the copied hierarchy still
			// point at the original's. Unity's Instantiate clones serialized fields and remaps
			// such references to the copy.
			var c = (Component)MemberwiseClone();
			c.gameObject = owner;
			return c;
		}
	}

	public class Transform : Component
	{
		public Transform parent { get; private set; }
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition, localEulerAngles, localScale = new Vector3(1, 1, 1);
		public Quaternion rotation;
		public int childCount => children.Count;

		public Vector3 position
		{
			// The world position is the parents' local positions summed, ignoring their rotation
			// and scale, unlike in Unity.
			get => parent == null ? localPosition : parent.position + localPosition;
			set => localPosition = parent == null ? value : value - parent.position;
		}

		public void SetParent(Transform p)
		{
			parent?.children.Remove(this);
			parent = p;
			p?.children.Add(this);
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool awake, started;

		public void StartCoroutine(IEnumerator routine)
		{
			var r = new Routine { owner = this, body = routine };
			Engine.routines.Add(r);
			r.Step();
		}

		internal void Enable()
		{
			if (!awake) { awake = true; Send("Awake"); }
			Send("OnEnable");
		}

		// Calls a message method by name, private ones too, as Unity does; an IEnumerator one runs as a coroutine.
		internal void Send(string message)
		{
			var m = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
			// An exception from a message propagates to the caller and ends the rest of that
			// frame's loop; Unity logs it and goes on calling the other scripts.
			try { if (m?.Invoke(this, null) is IEnumerator e) StartCoroutine(e); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Throw(e.InnerException); }
		}

		internal override Component Copy(GameObject owner)
		{
			var c = (MonoBehaviour)base.Copy(owner);
			c.awake = c.started = false;
			return c;
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public override string ToString() => $"({x}, {y}, {z})";
	}

	public struct Quaternion
	{
		public static Quaternion identity => default;
	}

	public static class Random
	{
		static readonly System.Random rng = new System.Random();

		public static int Range(int min, int max) => rng.Next(min, max);
		public static float Range(float min, float max) => min + (max - min) * rng.Next(0x1000001) / 0x1000000f;
	}

	public static class Mathf
	{
		public static float Clamp01(float value) => value < 0 ? 0 : value > 1 ? 1 : value;
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
	}

	public static class Time
	{
		public static float deltaTime, unscaledDeltaTime, timeScale = 1;
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForSecondsRealtime
	{
		internal float seconds;
		public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
	}

	public enum KeyCode { None, D, I, R }

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) => key != KeyCode.None && key == Engine.key;
	}

	// Kept on disk, a file a key, in the folder that PLAYERPREFS_DIR names.
	public static class PlayerPrefs
	{
		static string PathOf(string key)
		{
			string dir = Environment.GetEnvironmentVariable("PLAYERPREFS_DIR")
				?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity3d", "prefs");
			Directory.CreateDirectory(dir);
			return Path.Combine(dir, key);
		}

		public static bool HasKey(string key) => File.Exists(PathOf(key));
		public static string GetString(string key) => HasKey(key) ? File.ReadAllText(PathOf(key)) : "";
		public static void SetString(string key, string value) => File.WriteAllText(PathOf(key), value);
		public static void DeleteKey(string key) => File.Delete(PathOf(key));
	}

	// A real HTTP GET, done by the time the coroutine that yields it resumes.
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(2) };
		public string text = "", error;

		public WWW(string url)
		{
			try
			{
				var response = client.GetAsync(url).GetAwaiter().GetResult();
				text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e) { error = e.Message; }
		}

		public static string EscapeURL(string s) => HttpUtility.UrlEncode(s);
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Screen
	{
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public enum RuntimePlatform { OSXPlayer, IPhonePlayer, Android }

	public static class Application
	{
		public static int targetFrameRate;
		public static RuntimePlatform platform = RuntimePlatform.Android;
	}

	public class AudioSource : Component
	{
		public float volume = 1;
		/// <summary>
		/// Plays nothing: it records the object's name in Engine.played, which Scene.Screen prints
		/// and then clears.
		/// </summary>
		public void Play() => Engine.played.Add(gameObject.name);
	}

	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

	public class HideInInspector : Attribute { }

	public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text;
	}

	public class Image : Component
	{
		float fill = 1;
		public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
	}
}
