// Stand-in for the game engine (UnityEngine, 4.x API). This file: time, screen, application, prefs,
// web requests, and EngineHost, the small surface through which a host drives the stand-in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float smoothDeltaTime { get { return EngineHost.frameTime * timeScale; } }
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static float timeScale = 1;
	}

	public struct Resolution
	{
		public int width;
		public int height;
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static bool showCursor = true;
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
		public static Resolution[] resolutions
		{
			get { return new[] { (800, 480), (1280, 720), (1920, 1080) }.Select(r => new Resolution { width = r.Item1, height = r.Item2 }).ToArray(); }
		}
		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
	}

	public static class QualitySettings
	{
		static int level = 3;
		public static string[] names { get { return new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
	}

	public static class Application
	{
		public static int loadedLevel { get { return 0; } }
		public static void LoadLevel(int index) { EngineHost.levelToLoad = true; }
		public static void Quit() { EngineHost.quitRequested = true; }
		public static void OpenURL(string url) { EngineHost.openedUrls.Add(url); }
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			EngineHost.log.Add(message?.ToString());
			EngineHost.logWriter?.WriteLine(message);
		}
	}

	/// <summary>Prefs kept in the file the host names (none: kept in memory only).</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values = new Dictionary<string, object>();

		internal static void Load()
		{
			values.Clear();
			if (EngineHost.prefsFile == null || !File.Exists(EngineHost.prefsFile)) return;
			foreach (string line in File.ReadAllLines(EngineHost.prefsFile))
			{
				string[] p = line.Split('\t');
				if (p.Length < 3) continue;
				values[p[1]] = p[0] == "int" ? int.Parse(p[2], CultureInfo.InvariantCulture)
					: p[0] == "float" ? float.Parse(p[2], CultureInfo.InvariantCulture) : (object)Uri.UnescapeDataString(p[2]);
			}
		}

		static void Set(string key, object value)
		{
			values[key] = value;
			if (EngineHost.prefsFile != null) File.WriteAllLines(EngineHost.prefsFile, Lines());
		}

		internal static IEnumerable<string> Lines()
		{
			return values.OrderBy(v => v.Key, StringComparer.Ordinal).Select(v =>
				(v.Value is int ? "int" : v.Value is float ? "float" : "string") + "\t" + v.Key + "\t" +
				(v.Value is string s ? Uri.EscapeDataString(s) : Convert.ToString(v.Value, CultureInfo.InvariantCulture)));
		}

		static T Get<T>(string key, T defaultValue) { return values.TryGetValue(key, out object v) && v is T t ? t : defaultValue; }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static int GetInt(string key) { return Get(key, 0); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
	}

	public class WWWForm
	{
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(CultureInfo.InvariantCulture)); }
	}

	/// <summary>A real HTTP request (POST with a form, else GET), answered before the coroutine goes on.</summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
		public string text { get; private set; }
		public string error { get; private set; }
		public Texture texture { get; private set; }
		public bool isDone { get { return true; } }

		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form)
		{
			try
			{
				HttpResponseMessage reply = form == null ? client.GetAsync(url).Result : client.PostAsync(url, new FormUrlEncodedContent(form.fields)).Result;
				text = reply.Content.ReadAsStringAsync().Result;
				if (!reply.IsSuccessStatusCode) error = (int)reply.StatusCode + " " + reply.ReasonPhrase;
				else texture = new Texture(url);
			}
			catch (Exception e)
			{
				text = string.Empty;
				error = (e.InnerException ?? e).Message;
			}
		}
	}

	/// <summary>What a host calls to drive the stand-in: load a scene, feed input, run frames, read what was drawn.</summary>
	public static class EngineHost
	{
		public static float frameTime = 0.02f;
		public static int frameCount { get; private set; }
		public static string prefsFile;
		public static bool quitRequested;
		public static List<string> openedUrls = new List<string>();
		public static List<string> log = new List<string>();
		public static List<string> errors = new List<string>();
		public static TextWriter logWriter;
		internal static bool levelToLoad;
		static Action sceneBuilder;

		/// <summary>Forgets every object, timer, input and flag; reads the prefs file again.</summary>
		public static void Reset(int width, int height, int seed, string prefs)
		{
			foreach (GameObject o in Engine.objects.ToList()) o.destroyed = true;
			Engine.objects.Clear();
			Engine.invokes.Clear();
			Engine.coroutines.Clear();
			Engine.destroyQueue.Clear();
			Animation.playing.Clear();
			Time.time = 0;
			Time.timeScale = 1;
			frameCount = 0;
			Screen.SetResolution(width, height, true);
			UnityEngine.Random.seed = seed;
			prefsFile = prefs;
			PlayerPrefs.Load();
			quitRequested = levelToLoad = false;
			openedUrls.Clear();
			log.Clear();
			errors.Clear();
			AudioListener.pause = false;
			Input.held.Clear();
			Input.axes.Clear();
			Input.EndFrame();
		}

		/// <summary>Builds a scene; its objects wake once all are built, as when the engine loads a level.</summary>
		public static void LoadScene(Action builder)
		{
			sceneBuilder = builder;
			foreach (GameObject o in Engine.objects.Where(o => !o.dontDestroy && o.transform.parent == null).ToList()) Engine.DestroyNow(o);
			Engine.loading = new List<Component>();
			builder();
			List<Component> woken = Engine.loading;
			Engine.loading = null;
			foreach (Component c in woken) if (c.gameObject.activeInHierarchy) Engine.Send(c, "Awake");
			foreach (Component c in woken) if (c.gameObject.activeInHierarchy) Engine.Send(c, "OnEnable");
		}

		/// <summary>A template object outside the scene: no messages, not found by tag; Instantiate makes it live.</summary>
		public static GameObject Prefab(string name, GameObject parent = null)
		{
			GameObject go = new GameObject(name, true);
			if (parent != null) go.transform.parent = parent.transform;
			return go;
		}

		public static void Frame()
		{
			Engine.Frame();
			Input.EndFrame();
			frameCount++;
			if (levelToLoad) { levelToLoad = false; LoadScene(sceneBuilder); }
		}

		/// <summary>Runs frames for that long, or until the game asks to quit.</summary>
		public static void Run(float seconds)
		{
			for (int i = 0, n = (int)Math.Round(seconds / frameTime); i < n && !quitRequested; i++) Frame();
		}

		public static void Hold(string name, float seconds)
		{
			name = name.ToLowerInvariant();
			if (!Input.held.ContainsKey(name)) Input.pressedThisFrame.Add(name);
			Input.held[name] = Math.Max(seconds, frameTime);
		}

		public static void SetAxis(string name, float value) { Input.axes[name] = value; }

		/// <summary>A click at screen pixels from the top left, seen by the next frame.</summary>
		public static void Click(float x, float y) { Input.click = new Vector2(x, y); Event.current.mousePosition = new Vector2(x, y); }

		public static void Touch(int fingerId, TouchPhase phase, float x, float y)
		{
			Input.touchList.Add(new Touch { fingerId = fingerId, phase = phase, position = new Vector2(x, Screen.height - y) });
		}

		public static void Type(string text) { Input.typed += text; }

		public static IReadOnlyList<GuiRecord> Drawn { get { return GUI.drawn; } }
		public static IEnumerable<GameObject> Objects { get { return Engine.objects.Where(o => o.activeInHierarchy).ToList(); } }
		public static IEnumerable<string> Prefs { get { return PlayerPrefs.Lines(); } }

		internal static void ReportError(Component c, string message, Exception e)
		{
			string text = (c != null ? c.GetType().Name : "?") + "." + message + ": " + e;
			errors.Add(text);
			Console.Error.WriteLine(text);
		}
	}
}
