// Stand-in for the Unity engine (not on this machine): time, application, input, logging, saved preferences,
// resources, the local social user and analytics. The host sets what the device would (language, screen, input).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>Simulated time: every frame is 1/60 s of real time, scaled by timeScale for the game's clock.</summary>
	public static class Time
	{
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float time { get { return (float)Engine.time; } }
		public static float realtimeSinceStartup { get { return (float)Engine.realtime; } }
	}

	public enum SystemLanguage { English, Russian, German, French, Spanish, Ukrainian, Unknown }

	public static class Application
	{
		public static bool isEditor { get; set; }
		public static string version { get; set; } = "1.0";
		public static string bundleIdentifier { get; set; } = "com.example.sumoduel";
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static string loadedLevelName { get; internal set; }
		public static int loadedLevel { get; internal set; }

		/// <summary>The folder named by the GAME_DATA_DIR environment variable, else one under the temp folder.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "duel-game-data");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void LoadLevel(string name) { Engine.RequestLoad(name, false); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestLoad(name, true); }
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		public static void Quit() { Debug.Log("Application.Quit"); Engine.Quit(); }
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
		public static bool fullScreen;
	}

	public enum KeyCode { None, Backspace, Tab, Return, Escape, Space }

	/// <summary>Keys and the mouse as the host sets them; a press or release shows for one frame.</summary>
	public static class Input
	{
		private static HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();
		private static bool[] buttons = new bool[3], lastButtons = new bool[3];
		public static Vector3 mousePosition { get; set; }

		public static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
		public static void SetMouseButton(int button, bool down) { buttons[button] = down; }

		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !lastKeys.Contains(key); }
		public static bool GetMouseButton(int button) { return buttons[button]; }
		public static bool GetMouseButtonUp(int button) { return !buttons[button] && lastButtons[button]; }

		internal static void EndFrame()
		{
			lastKeys = new HashSet<KeyCode>(keys);
			lastButtons = (bool[])buttons.Clone();
		}
		internal static void Reset()
		{
			keys.Clear();
			lastKeys.Clear();
			buttons = new bool[3];
			lastButtons = new bool[3];
			mousePosition = Vector3.zero;
		}
	}

	/// <summary>Writes the game's logs to standard output.</summary>
	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	/// <summary>Saved key-value preferences, kept in a JSON file in persistentDataPath.</summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, string> values;
		private static string loadedFrom;

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		private static Dictionary<string, string> Values
		{
			get
			{
				if (values == null || loadedFrom != FilePath)
				{
					loadedFrom = FilePath;
					values = File.Exists(loadedFrom) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(loadedFrom)) : new Dictionary<string, string>();
				}
				return values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
		public static void SetString(string key, string value) { Values[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { string v; int r; return Values.TryGetValue(key, out v) && int.TryParse(v, out r) ? r : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { string v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
		public static void Save() { if (values != null) File.WriteAllText(loadedFrom, JsonSerializer.Serialize(values)); }
		internal static void Unload() { values = null; }
	}

	public static class Resources
	{
		private static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

		/// <summary>Every object of the type, inactive ones too, in an array of that type.</summary>
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			List<Object> found = Engine.LiveObjects().Where(type.IsInstanceOfType).ToList();
			Object[] result = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(result);
			return result;
		}

		/// <summary>One sprite per file under Resources/path beside the program, named after the file.</summary>
		public static T[] LoadAll<T>(string path) where T : Object
		{
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			if (typeof(T) != typeof(Sprite) || !Directory.Exists(folder)) return new T[0];
			return Directory.GetFiles(folder).OrderBy(f => f).Select(f => Path.GetFileNameWithoutExtension(f)).Select(n =>
			{
				Sprite s;
				if (!sprites.TryGetValue(path + "/" + n, out s)) sprites[path + "/" + n] = s = new Sprite { name = n };
				return (T)(Object)s;
			}).ToArray();
		}
	}

	/// <summary>The device's local user; signing in succeeds.</summary>
	public static class Social
	{
		public static LocalUser localUser { get; } = new LocalUser();
	}

	public class LocalUser
	{
		public void Authenticate(Action<bool> callback)
		{
			Debug.Log("Social: local user signed in");
			callback(true);
		}
	}
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok }

	/// <summary>Records each custom event and logs it; nothing leaves the machine.</summary>
	public static class Analytics
	{
		public static readonly List<KeyValuePair<string, IDictionary<string, object>>> Sent = new List<KeyValuePair<string, IDictionary<string, object>>>();

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Sent.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
			Debug.Log("Analytics: " + customEventName + " " + string.Join(", ", eventData.Select(p => p.Key + " " + p.Value)));
			return AnalyticsResult.Ok;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>Scenes load through Application.LoadLevel in these scripts; this namespace only has to exist.</summary>
	public static class SceneManager { }
}
