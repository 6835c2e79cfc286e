// A stand-in for the Unity engine, which is not rebuilt here: the frame step that the engine keeps
// to itself, held for a start and tests to call, and the engine's static services.
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		// Game time that a frame takes.
		private const float FrameTime = 0.02f;

		internal static readonly List<GameObject> objects = new List<GameObject> ();
		internal static readonly List<GameObject> pendingDestroys = new List<GameObject> ();

		// Set by Application.Quit: the start ends when it sees it.
		public static bool QuitRequested { get; internal set; }

		// Destroys every object of the scene before a new one is laid out.
		public static void NewScene ()
		{
			pendingDestroys.AddRange (objects);
			destroyPending ();
			QuitRequested = false;
		}

		// One frame: every new behaviour's Awake, then every new one's Start, then every Update,
		// then the Destroys asked for, and game time moves on.
		public static void Frame ()
		{
			List<MonoBehaviour> behaviours = new List<MonoBehaviour> ();
			foreach (GameObject o in objects) {
				foreach (Component component in o.components) {
					if (component is MonoBehaviour) {
						behaviours.Add ((MonoBehaviour) component);
					}
				}
			}
			foreach (MonoBehaviour b in behaviours) {
				if (!b.awoken) {
					b.awoken = true;
					call (b, "Awake");
				}
			}
			foreach (MonoBehaviour b in behaviours) {
				if (!b.started) {
					b.started = true;
					call (b, "Start");
				}
			}
			foreach (MonoBehaviour b in behaviours) {
				call (b, "Update");
			}
			destroyPending ();
			Time.time += FrameTime;
		}

		private static void call (MonoBehaviour behaviour, string message)
		{
			if (behaviour == null) {
				return;
			}
			MethodInfo method = behaviour.GetType ().GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, System.Type.EmptyTypes);
			if (method != null) {
				method.Invoke (behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
			}
		}

		private static void destroyPending ()
		{
			foreach (GameObject o in pendingDestroys.ToArray ()) {
				destroy (o);
			}
			pendingDestroys.Clear ();
		}

		// An object goes with its components and its children.
		private static void destroy (GameObject o)
		{
			if (o.destroyed) {
				return;
			}
			o.destroyed = true;
			objects.Remove (o);
			foreach (Transform child in o.transform.children.ToArray ()) {
				destroy (child.gameObject);
			}
			o.transform.destroyed = true;
			foreach (Component component in o.components) {
				component.destroyed = true;
			}
			o.transform.parent = null;
		}
	}

	public static class Application
	{
		private static string dataPath;

		// A per-user folder, made on first use; tests point it elsewhere.
		public static string persistentDataPath {
			get {
				if (dataPath == null) {
					dataPath = Path.Combine (System.Environment.GetFolderPath (System.Environment.SpecialFolder.LocalApplicationData, System.Environment.SpecialFolderOption.DoNotVerify), "unity-game");
				}
				Directory.CreateDirectory (dataPath);
				return dataPath;
			}
			set { dataPath = value; }
		}

		public static void Quit ()
		{
			Engine.QuitRequested = true;
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
	}

	public static class Random
	{
		private static readonly System.Random random = new System.Random ();

		// min inclusive, max exclusive.
		public static int Range (int min, int max)
		{
			return random.Next (min, max);
		}
	}

	// Kept as "key=value" lines in a file under persistentDataPath, so they outlive the program.
	public static class PlayerPrefs
	{
		private static Dictionary<string, int> prefs;
		private static string prefsFile;

		private static Dictionary<string, int> load ()
		{
			string file = Path.Combine (Application.persistentDataPath, "PlayerPrefs.txt");
			if (file != prefsFile) {
				prefsFile = file;
				prefs = new Dictionary<string, int> ();
				if (File.Exists (file)) {
					foreach (string line in File.ReadAllLines (file)) {
						int at = line.LastIndexOf ('=');
						prefs [line.Substring (0, at)] = int.Parse (line.Substring (at + 1));
					}
				}
			}
			return prefs;
		}

		public static int GetInt (string key, int defaultValue)
		{
			return load ().TryGetValue (key, out int value) ? value : defaultValue;
		}

		public static void SetInt (string key, int value)
		{
			load () [key] = value;
		}

		public static void Save ()
		{
			List<string> lines = new List<string> ();
			foreach (KeyValuePair<string, int> pref in load ()) {
				lines.Add (pref.Key + "=" + pref.Value);
			}
			File.WriteAllLines (prefsFile, lines);
		}
	}
}
