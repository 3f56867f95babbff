// Stand-in for UnityEngine.Application, Debug and PlayerPrefs (Unity engine): paths as settings, a console log, prefs in a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
	public static class Application {
		static string _dataPath, _persistentDataPath;
		/// src/Assets, found upward from the program's folder or the working folder unless set.
		public static string dataPath {
			get {
				foreach(var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
					for(var d = new DirectoryInfo(start); d != null && _dataPath == null; d = d.Parent)
						if(Directory.Exists(Path.Combine(d.FullName, "src", "Assets"))) _dataPath = Path.Combine(d.FullName, "src", "Assets").Replace('\\', '/');
				return _dataPath;
			}
			// Unlike Unity's read-only dataPath, this one can be set, replacing any folder the
			// search found.
			set { _dataPath = value; }
		}
		public static string persistentDataPath {
			get { return _persistentDataPath ?? (_persistentDataPath = Path.Combine(Path.GetTempPath(), "mujian").Replace('\\', '/')); }
			// Unity's persistentDataPath is read-only and set per platform; here it is a path
			// under the temp folder, and setting it makes PlayerPrefs reload from the new folder.
			set { _persistentDataPath = value; PlayerPrefs.Unload(); }
		}
		public static bool isPlaying = true;
		/// Set by Quit(); the driver's loop stops when it sees it.
		public static bool quitRequested { get; private set; }
		public static void Quit() { quitRequested = true; }
		internal static void ResetQuit() { quitRequested = false; }
	}

	public static class Debug {
		public static bool isDebugBuild = true;
		/// <summary>
		/// Unity has this as the Application.logMessageReceived event, which also passes a stack
		/// trace.
		/// </summary>
		public static Action<LogType, string> logMessageReceived;
		static void Write(LogType t, object m) {
			var s = m?.ToString() ?? "Null";
			logMessageReceived?.Invoke(t, s);
			(t == LogType.Log ? Console.Out : Console.Error).WriteLine((t == LogType.Log ? "" : "[" + t + "] ") + s);
		}
		public static void Log(object message) { Write(LogType.Log, message); }
		/// <summary>
		/// The context is ignored here; Unity uses it to select the object in the editor.
		/// </summary>
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
		public static void LogException(Exception e) { Write(LogType.Exception, e); }
		public static void Assert(bool condition) { if(!condition) Write(LogType.Assert, "Assertion failed"); }
		public static void Assert(bool condition, object message) { if(!condition) Write(LogType.Assert, message); }
		public static void DrawLine(Vector3 start, Vector3 end) { DrawLine(start, end, Color.white, 0f); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { lastLine = new[] { start, end }; }
		public static void DrawRay(Vector3 start, Vector3 dir) { DrawLine(start, start + dir); }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { DrawLine(start, start + dir, color, duration); }
		/// The last line asked to be drawn (there is no scene view to draw it in).
		public static Vector3[] lastLine;
	}
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class PlayerPrefs {
		static Dictionary<string, object> _values;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, object> Values {
			get {
				if(_values != null) return _values;
				_values = new Dictionary<string, object>();
				if(File.Exists(FilePath))
					foreach(var p in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)))
						_values[p.Key] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString()
							: p.Value.TryGetInt32(out int i) && !p.Value.GetRawText().Contains(".") ? (object)i : (float)p.Value.GetDouble();
				return _values;
			}
		}
		internal static void Unload() { _values = null; }

		/// <summary>
		/// Each set writes the file at once; Unity waits for Save or quit.
		/// </summary>
		static void Put(string key, object v) { Values[key] = v; Save(); }
		public static void SetInt(string key, int value) { Put(key, value); }
		public static void SetFloat(string key, float value) { Put(key, value); }
		public static void SetString(string key, string value) { Put(key, value); }
		public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) {
			return Values.TryGetValue(key, out var v) ? v is float f ? f : v is int i ? i : defaultValue : defaultValue;
		}
		public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if(Values.Remove(key)) Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
		public static void Save() {
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}
	}
}
