// Stand-in for the engine's services: application and scene loading, time, input, screen, log,
// saved preferences, web requests, resources and immediate-mode lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;

namespace UnityEngine
{
	public enum RuntimePlatform { LinuxPlayer }

	public static class Application
	{
		public static string loadedLevelName { get; internal set; }
		/// <summary>
		/// Fixed answers in this stub, whatever machine it runs on.
		/// </summary>
		public static bool isWebPlayer { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

		// At the end of the frame.
		public static void LoadLevel(string name) { Engine.RequestLoad(name); }

		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation operation = new AsyncOperation { level = name };
			Engine.pendingAsync.Add(operation);
			return operation;
		}

		public static void Quit() { Engine.QuitRequested = true; }

		// There is no page here: print what it would be asked.
		public static void ExternalEval(string script) { Console.WriteLine("[page] eval " + script); }

		public static void ExternalCall(string functionName, params object[] args)
		{
			Console.WriteLine("[page] call " + functionName + "(" + string.Join(", ", args) + ")");
		}
	}

	public static class Time
	{
		public static float timeScale = 1;
		public static float deltaTime { get { return Engine.inFixedStep ? fixedDeltaTime : frameDelta; } }
		/// <summary>
		/// Fixed at 0.02 with no setter; that matches Unity's default, which Unity lets scripts
		/// change.
		/// </summary>
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		static float frameDelta;

		internal static void Advance(float seconds)
		{
			realtimeSinceStartup += seconds;
			frameDelta = seconds * timeScale;
			time += frameDelta;
		}

		internal static void Reset()
		{
			timeScale = 1;
			time = realtimeSinceStartup = frameDelta = 0;
		}
	}

	public enum KeyCode { None, UpArrow, DownArrow, LeftArrow, RightArrow, LeftShift, I, Q }

	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();

		// Stand-in only: what the host feeds in.
		public static readonly HashSet<KeyCode> Held = held;
		public static Vector3 acceleration { get; set; }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !before.Contains(key); }

		internal static void EndFrame() { before = new HashSet<KeyCode>(held); }

		internal static void Reset()
		{
			held.Clear();
			before.Clear();
			acceleration = Vector3.zero;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Both stay 0 until SetResolution is called, whereas Unity reports the real screen size
		/// from the start.
		/// </summary>
		public static int width { get; private set; }
		public static int height { get; private set; }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class QualitySettings
	{
		public static int vSyncCount;
	}

	public static class RenderSettings
	{
		public static float ambientIntensity;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	// Kept in memory; the host loads and saves them in a file.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values = new Dictionary<string, object>();

		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static int GetInt(string key) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : 0; }
		public static float GetFloat(string key) { object v; return values.TryGetValue(key, out v) && v is float ? (float)v : 0; }
		public static string GetString(string key) { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : ""; }
		public static void DeleteAll() { values.Clear(); }

		// Stand-in only: one "key<TAB>type<TAB>value" a line.
		public static void Load(string file)
		{
			values.Clear();
			if (!File.Exists(file)) {
				return;
			}
			foreach (string line in File.ReadAllLines(file)) {
				string[] parts = line.Split('\t');
				if (parts.Length == 3) {
					values[parts[0]] = parts[1] == "int" ? int.Parse(parts[2]) : parts[1] == "float" ? (object)float.Parse(parts[2], CultureInfo.InvariantCulture) : parts[2];
				}
			}
		}

		public static void Save(string file)
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> pair in values) {
				string type = pair.Value is int ? "int" : pair.Value is float ? "float" : "string";
				lines.Add(pair.Key + "\t" + type + "\t" + Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
			}
			File.WriteAllLines(file, lines);
		}
	}

	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(CultureInfo.InvariantCulture)); }
	}

	// A real HTTP GET, or form POST, sent through http_proxy where it is set; done when the
	// constructor returns.
	public sealed class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		public string text { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return true; } }

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form)
		{
			text = "";
			try {
				HttpRequestMessage request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (form != null) {
					request.Content = new FormUrlEncodedContent(form.fields);
				}
				HttpResponseMessage response = client.Send(request);
				string body = new StreamReader(response.Content.ReadAsStream()).ReadToEnd();
				if (response.IsSuccessStatusCode) {
					text = body;
				} else {
					error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			} catch (Exception e) {
				error = e.Message;
			}
		}
	}

	public static class Resources
	{
		// Reads the game's Resources folder, copied beside the program.
		public static Object Load(string path, Type systemTypeInstance)
		{
			string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
			if (!Directory.Exists(folder) || Directory.GetFiles(folder, path + ".*").Length == 0) {
				return null;
			}
			// Gives a new empty instance with only its name set; the file's contents are never
			// read, whereas Unity loads the asset's data.
			Object asset = (Object)Activator.CreateInstance(systemTypeInstance, true);
			asset.name = path;
			return asset;
		}
	}

	// Records the lines drawn each frame.
	public static class GL
	{
		public const int LINES = 1;

		public static readonly List<Vector3[]> lines = new List<Vector3[]>();
		static readonly List<Vector3> vertices = new List<Vector3>();

		/// <summary>
		/// The mode is ignored: End always pairs vertices into lines.
		/// </summary>
		public static void Begin(int mode) { vertices.Clear(); }
		/// <summary>
		/// The colour is dropped, so recorded lines carry none.
		/// </summary>
		public static void Color(Color c) { }
		public static void Vertex3(float x, float y, float z) { vertices.Add(new Vector3(x, y, z)); }

		public static void End()
		{
			for (int i = 0; i + 1 < vertices.Count; i += 2) {
				lines.Add(new[] { vertices[i], vertices[i + 1] });
			}
			vertices.Clear();
		}
	}
}
