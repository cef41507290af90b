// Stand-in for the Unity engine's services that src/ calls: Debug, PlayerPrefs (kept in a file
// under Application.persistentDataPath), Input, Application, Resources, Camera, Font, colliders
// and the inspector attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		static void Write(object message, LogType type, string stack = "")
		{
			string text = message == null ? "Null" : message.ToString();
			Console.WriteLine(type == LogType.Log ? text : type + ": " + text + (stack == "" ? "" : "\n" + stack));
			Application.Report(text, stack, type);
		}
		public static void Log(object message) { Write(message, LogType.Log); }
		public static void LogWarning(object message) { Write(message, LogType.Warning); }
		public static void LogError(object message) { Write(message, LogType.Error); }
		public static void LogException(Exception e) { Write(e.GetType().Name + ": " + e.Message, LogType.Exception, e.StackTrace ?? ""); }
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, LinuxPlayer, Android }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		internal static void Report(string text, string stack, LogType type) { logMessageReceived?.Invoke(text, stack, type); }

		public static string dataPath = AppContext.BaseDirectory;
		public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".musicplayer");
		/// <summary>
		/// Always LinuxPlayer in this stub, whatever machine runs it, unlike Unity, which reports
		/// the platform actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
	}

	/// <summary>Stored as "i:", "f:" or "s:" plus the value, in one JSON file.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values = new Dictionary<string, string>();
		static string file { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

		internal static void Load()
		{
			values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
		}
		static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(file, JsonSerializer.Serialize(values));
		}
		/// <summary>
		/// Writes the whole JSON file on every set, unlike Unity, which keeps changes in memory
		/// until PlayerPrefs.Save or quitting.
		/// </summary>
		static void Set(string key, string value) { values[key] = value; Save(); }
		static string Get(string key, string kind)
		{
			return values.TryGetValue(key, out string v) && v.StartsWith(kind) ? v.Substring(2) : null;
		}

		public static void SetInt(string key, int value) { Set(key, "i:" + value); }
		public static void SetFloat(string key, float value) { Set(key, "f:" + value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "s:" + value); }
		public static int GetInt(string key, int defaultValue = 0) { string v = Get(key, "i:"); return v == null ? defaultValue : int.Parse(v); }
		public static float GetFloat(string key, float defaultValue = 0f) { string v = Get(key, "f:"); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, "s:") ?? defaultValue; }
		public static void DeleteKey(string key)
		{
			if (values.Remove(key)) Save();
		}
	}

	public enum KeyCode { Space, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, LeftArrow, RightArrow, LeftCommand, RightCommand, O, S, Escape }

	public static class Input
	{
		internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
	}

	public static class Resources
	{
		/// <summary>
		/// Empty body in this stub: nothing is freed and nothing is returned, unlike Unity, which
		/// starts unloading unreferenced assets and returns an AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	public class HideInInspector : Attribute { }
	/// <summary>
	/// The limits are dropped here; in Unity they clamp the field's value in the inspector.
	/// </summary>
	public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

	public class Camera : Behaviour { }
	public class Font : Object { }
	public class Collider : Component { public bool enabled = true; }
	public class BoxCollider : Collider { public Vector3 size; }
	public class SphereCollider : Collider { public float radius; }
}
