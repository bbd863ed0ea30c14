// Stand-in for the Unity engine (not available here): Time on the simulated clock, Application (Android, scene loading, data
// folder), Input fed by the host's typed commands, Debug to standard output, PlayerPrefs kept in a file, SystemInfo, Screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		static float _unscaledDelta, _scaledDelta;
		static bool _inFixed;

		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;

		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		/// <summary>
		/// This follows the simulated clock in this stub, so it only advances when a frame begins;
		/// Unity reads the real time since startup.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static float fixedTime { get; private set; }
		public static int frameCount { get; private set; }
		public static float deltaTime { get { return _inFixed ? fixedDeltaTime : _scaledDelta; } }
		/// <summary>
		/// This stub returns only the last scaled frame delta, with no smoothing, unlike Unity,
		/// which averages deltaTime over recent frames.
		/// </summary>
		public static float smoothDeltaTime { get { return _scaledDelta; } }
		public static float unscaledDeltaTime { get { return _unscaledDelta; } }

		internal static void BeginFrame(float dt)
		{
			frameCount++;
			_unscaledDelta = dt;
			_scaledDelta = dt * timeScale;
			time += _scaledDelta;
			unscaledTime += dt;
		}

		internal static void BeginFixed() { _inFixed = true; fixedTime += fixedDeltaTime; }
		internal static void EndFixed() { _inFixed = false; }
	}

	public enum RuntimePlatform { OSXEditor, WindowsEditor, IPhonePlayer, Android }

	public enum SystemLanguage
	{
		English = 10, Korean = 23
	}

	public static class Application
	{
		internal static string _loadedLevelName = "";
		internal static bool _cancelQuit;
		static string _dataFolder;

		/// <summary>The device's data folder (persistent data, prefs, device id); the host sets it.</summary>
		public static string DataFolder
		{
			get { return _dataFolder ?? Path.Combine(Path.GetTempPath(), "game-data"); }
			set { _dataFolder = value; }
		}

		/// <summary>Folder of the Resources files (TextAssets); the host sets it.</summary>
		public static string ResourcesFolder;

		/// <summary>
		/// This stub always reports Android, whatever machine it runs on; Unity reports the
		/// platform actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static int targetFrameRate = -1;
		public static string dataPath { get { return Path.Combine(DataFolder, "app"); } }

		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(DataFolder);
				return DataFolder;
			}
		}

		public static string loadedLevelName { get { return _loadedLevelName; } }

		public static void LoadLevel(string name) { Engine.RequestScene(name); }

		public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestScene(name); }

		public static void Quit() { Engine.Quit(); }

		public static void CancelQuit() { _cancelQuit = true; }

		/// <summary>
		/// This stub only logs the address; Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL " + url);
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public static class Debug
	{
		/// <summary>Every line logged (the host prints them; tests read them).</summary>
		public static event Action<string> Logged;

		static void Write(string line)
		{
			if (Logged != null) Logged(line);
			else Console.WriteLine(line);
		}

		public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Write("Warning: " + message); }
		public static void LogError(object message) { Write("Error: " + message); }

		public static void LogException(Exception e)
		{
			Engine.ExceptionCount++;
			Write("Exception: " + e);
		}
	}

	public enum KeyCode
	{
		Escape = 27
	}

	/// <summary>Input as the host's typed commands give it: a key or button pressed now is seen for exactly one frame.</summary>
	public static class Input
	{
		static readonly HashSet<string> _queued = new HashSet<string>();
		static readonly HashSet<string> _now = new HashSet<string>();

		/// <summary>Queues a one-frame event for the next frame: "key:Escape", "mouseup:0", "button:Jump".</summary>
		public static void Queue(string evt) { _queued.Add(evt); }

		internal static void BeginFrame()
		{
			_now.Clear();
			foreach (string e in _queued) _now.Add(e);
			_queued.Clear();
		}

		public static bool GetKeyDown(KeyCode key) { return _now.Contains("key:" + key); }
		public static bool GetMouseButtonUp(int button) { return _now.Contains("mouseup:" + button); }
		public static bool GetButtonDown(string name) { return _now.Contains("button:" + name); }
	}

	/// <summary>Prefs in a plain file under the data folder, kept between runs.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> _values;
		static string _loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (_values == null || _loadedFrom != FilePath)
				{
					_loadedFrom = FilePath;
					_values = new Dictionary<string, string>();
					if (File.Exists(FilePath))
						foreach (string line in File.ReadAllLines(FilePath))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0) _values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
						}
				}
				return _values;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n);
				}
				else sb.Append(s[i]);
			}
			return sb.ToString();
		}

		/// <summary>
		/// In this stub every set rewrites the whole prefs file at once, while Unity keeps changes
		/// in memory until Save or quit.
		/// </summary>
		static void Set(string key, string value)
		{
			Values[key] = value;
			Save();
		}

		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, string> kv in Values) sb.Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value)).Append('\n');
			File.WriteAllText(FilePath, sb.ToString());
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void SetInt(string key, int value) { Set(key, value.ToString()); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }

		public static int GetInt(string key, int defaultValue)
		{
			return Values.TryGetValue(key, out string v) && int.TryParse(v, out int n) ? n : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			return Values.TryGetValue(key, out string v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float f) ? f : defaultValue;
		}

		public static string GetString(string key, string defaultValue)
		{
			return Values.TryGetValue(key, out string v) ? v : defaultValue;
		}

		/// <summary>Forgets the cached values (a test that changes the data folder, or a new run).</summary>
		public static void Reload() { _values = null; }
	}

	public static class SystemInfo
	{
		/// <summary>A stable id for this data folder (one folder = one device).</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				// Here the id is a random value kept in a file under the data folder, so a new
				// folder is a new device; Unity gets it from the device itself.
				string path = Path.Combine(Application.persistentDataPath, "device-id");
				if (!File.Exists(path)) File.WriteAllText(path, Guid.NewGuid().ToString("N"));
				return File.ReadAllText(path).Trim();
			}
		}
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
	}

	public struct LayerMask
	{
		/// <summary>
		/// Layer names are fixed in this list; Unity reads them from the project's settings.
		/// </summary>
		static readonly string[] _names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "GameUI", "Player", "Enemy", "Item", "Map" };

		public static int NameToLayer(string name) { return Array.IndexOf(_names, name); }
	}

	public static class Caching
	{
		/// <summary>
		/// This stub gives fixed answers: always ready, nothing ever cached, and MarkAsUsed always
		/// false; Unity checks its real cache.
		/// </summary>
		public static bool ready { get { return true; } }
		public static bool IsVersionCached(string url, int version) { return false; }
		public static bool MarkAsUsed(string url, int version) { return false; }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		/// <summary>
		/// Only the one-type constructor exists here, so m_Type1 is never set; Unity also takes two
		/// or three types.
		/// </summary>
		public RequireComponent(Type t) { m_Type0 = t; }
	}
}
