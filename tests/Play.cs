using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the game as the host does: the scene the host builds, input, frames, what is on screen.</summary>
static class Play
{
	public static void Launch(string server = "http://127.0.0.1:9", bool inApp = false, int seed = 1, string prefs = null, int width = 1280, int height = 720)
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Scene.serverBase = server;
		Scene.shopInApp = inApp;
		EngineHost.frameTime = 0.02f;
		EngineHost.Reset(width, height, seed, prefs);
		EngineHost.LoadScene(Scene.Build);
	}

	/// <summary>Launches and waits through the intro flight into the main menu.</summary>
	public static MainMenu Menu(string server = "http://127.0.0.1:9", bool inApp = false)
	{
		Launch(server, inApp);
		Wait(7);
		return Find<MainMenu>();
	}

	public static void Wait(float seconds) { EngineHost.Run(seconds); }

	public static T Find<T>() where T : Component
	{
		return EngineHost.Objects.Select(o => o.GetComponent<T>()).FirstOrDefault(c => c);
	}

	public static bool Shows(string text) { return EngineHost.Drawn.Any(r => r.text == text); }

	public static GuiRecord Control(string text, int index = 0)
	{
		return EngineHost.Drawn.Where(r => r.text == text).ElementAt(index);
	}

	/// <summary>Clicks the middle of a drawn control, then lets the menu settle.</summary>
	public static void Click(string text, int index = 0, float settle = 1)
	{
		Rect r = Control(text, index).rect;
		EngineHost.Click(r.x + r.width / 2, r.y + r.height / 2);
		Wait(settle);
	}

	public static int Pref(string key) { return PlayerPrefs.GetInt(key, 0); }
}

/// <summary>The server stand-in on a free port of this machine, for one test.</summary>
static class Server
{
	static int next = 18700;

	public static GameServer Start()
	{
		return new GameServer(System.Threading.Interlocked.Increment(ref next));
	}
}

static class Flight
{
	/// <summary>Play from the menu: the level is loaded again and a flight starts.</summary>
	public static GameController Start()
	{
		Play.Click("texPlay", 0, 2);
		return Play.Find<GameController>();
	}

	/// <summary>Escape leaves the flight for the menu at once.</summary>
	public static void Escape()
	{
		EngineHost.Hold("escape", 0.1f);
		Play.Wait(1);
	}
}
