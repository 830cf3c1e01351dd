// Stand-in for the Unity engine's services: Time, Input, Debug, Application, Screen, SystemInfo,
// PlayerPrefs (a JSON file in persistentDataPath), Resources (files under src/Resources) and JsonUtility
// (handed on to Newtonsoft.Json). Settings come from environment variables (see README).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class Time
	{
		public static float time, deltaTime, realtimeSinceStartup;
		public static float timeScale = 1f;
		public static int frameCount;
		internal static void Advance(float dt)
		{
			frameCount++;
			realtimeSinceStartup += dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
		}
	}

	public enum TouchPhase { Began, Moved, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public enum KeyCode
	{
		None, Escape, Space, Home, UpArrow, DownArrow, LeftArrow, RightArrow, D, M, N, Q, X, F12
	}

	/// <summary>Input state that the host sets before a frame; one-frame states clear after it.</summary>
	public static class Input
	{
		public static readonly List<Touch> touchList = new List<Touch>();
		public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		public static readonly HashSet<int> mouseUp = new HashSet<int>();
		public static int touchCount { get { return touchList.Count; } }
		public static Touch[] touches { get { return touchList.ToArray(); } }
		public static bool GetKeyDown(KeyCode k) { return keysDown.Contains(k); }
		public static bool GetKeyUp(KeyCode k) { return keysUp.Contains(k); }
		public static bool GetMouseButtonUp(int b) { return mouseUp.Contains(b); }
		internal static void EndFrame()
		{
			touchList.Clear();
			keysDown.Clear();
			keysUp.Clear();
			mouseUp.Clear();
		}
	}

	public static class Debug
	{
		public static bool quiet = Environment.GetEnvironmentVariable("GAME_LOG") == "off";
		static void Write(string kind, object message) { if (!quiet) Console.Error.WriteLine(kind + message); }
		public static void Log(object message) { Write("", message); }
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogException(Exception e) { Write("Exception: ", e); }
		/// <summary>
		/// Empty here, whereas Unity's Debug.Break pauses the editor.
		/// </summary>
		public static void Break() { }
	}

	public enum RuntimePlatform { LinuxPlayer, Android }
	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		/// <summary>The game's src/ folder (GAME_DATA_PATH, or found above the running program).</summary>
		public static string dataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? FindSrc();
		/// <summary>The save folder (GAME_SAVE_DIR, default ./save).</summary>
		public static string persistentDataPath = Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_SAVE_DIR") ?? "save");
		/// <summary>GAME_NETWORK=off makes the network unreachable.</summary>
		public static NetworkReachability internetReachability = Environment.GetEnvironmentVariable("GAME_NETWORK") == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static int targetFrameRate = -1;

		static string FindSrc()
		{
			foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
			{
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				{
					string src = Path.Combine(d.FullName, "src");
					if (File.Exists(Path.Combine(src, "Assembly-CSharp.csproj"))) return src;
				}
			}
			return Path.GetFullPath("src");
		}
	}

	public static class Screen
	{
		/// <summary>
		/// These are fixed values that nothing here updates, unlike Unity, where Screen.width and
		/// Screen.height report the current screen or window size.
		/// </summary>
		public static int width = 640, height = 1136;
	}

	public static class SystemInfo
	{
		/// <summary>One id per save folder, so two save folders are two devices.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				byte[] h = MD5.HashData(Encoding.UTF8.GetBytes(Application.persistentDataPath));
				return BitConverter.ToString(h).Replace("-", "").ToLowerInvariant();
			}
		}
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null) Reload();
				return values;
			}
		}
		internal static void Reload()
		{
			values = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) : new Dictionary<string, object>();
		}
		/// <summary>
		/// Each change is written to the file at once, while Unity keeps PlayerPrefs changes in
		/// memory until Save is called or the application quits.
		/// </summary>
		static void Set(string key, object v) { Values[key] = v; Save(); }
		public static void Save()
		{
			if (values == null) return;
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(values, Formatting.Indented));
		}
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void SetInt(string key, int v) { Set(key, (long)v); }
		public static void SetString(string key, string v) { Set(key, v); }
		public static int GetInt(string key, int def = 0) { object v; return Values.TryGetValue(key, out v) && (v is long || v is double) ? Convert.ToInt32(v) : def; }
		public static string GetString(string key, string def = "") { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : def; }
	}

	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset(string name, byte[] data) { this.name = name; this.data = data; }
		public string text { get { return Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }
	}

	public static class Resources
	{
		/// <summary>Loads a file under src/Resources by its path without extension.</summary>
		public static T Load<T>(string path) where T : Object
		{
			string dir = Path.GetDirectoryName(Path.Combine(Application.dataPath, "Resources", path));
			if (!Directory.Exists(dir)) return null;
			string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault();
			// Any file found is wrapped as a TextAsset, so a T that is neither TextAsset nor a
			// base of it gives null, while Unity also loads textures, prefabs and other asset
			// types.
			return file == null ? null : new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file)) as T;
		}
		/// <summary>
		/// Unloads nothing and returns an operation that is already finished, unlike Unity, which
		/// frees unused assets.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	/// <summary>Unity's JsonUtility rules: public and [SerializeField] fields, no properties, enums as numbers.</summary>
	public static class JsonUtility
	{
		class FieldsOnly : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				List<MemberInfo> list = new List<MemberInfo>();
				for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
				{
					list.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !typeof(Delegate).IsAssignableFrom(f.FieldType)));
				}
				return list;
			}
			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
			{
				JsonProperty p = base.CreateProperty(member, ms);
				p.Readable = p.Writable = true;
				return p;
			}
		}
		static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			ContractResolver = new FieldsOnly(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			NullValueHandling = NullValueHandling.Include
		};
		public static string ToJson(object obj) { return obj == null ? "" : JsonConvert.SerializeObject(obj, settings); }
		public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json, settings); }
		public static void FromJsonOverwrite(string json, object obj) { JsonConvert.PopulateObject(json, obj, settings); }
	}
}
