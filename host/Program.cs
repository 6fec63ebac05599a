/*
 * Runs the game without a window. It pins number formatting, reads settings and resets the engine
 * before loading the scene. It then runs stdin commands until input ends, a quit command arrives,
 * or the game asks to quit. After each command it prints any URLs the game opened since the last
 * check.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Does the engine's part for the game: loads the scene, then reads commands, one a line, from
/// standard input (see README) and prints what is on screen. Settings come as --name value or from
/// the environment (GAME_SCREEN, GAME_SEED, GAME_PREFS, GAME_SERVER, GAME_SHOP).
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		// Invariant culture keeps float.Parse of "0.5" and every printed number free of the
		// machine's decimal-comma setting.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// "1280x720" splits into width and height; both must be integers.
		string[] size = Setting(args, "screen", "1280x720").Split('x');
		// With no setting, Scene's own default stays, minus any trailing slash.
		Scene.serverBase = Setting(args, "server", Scene.serverBase).TrimEnd('/');
		// Any value other than "inapp", including the default "web", selects the web shop.
		Scene.shopInApp = Setting(args, "shop", "web") == "inapp";
		EngineHost.Reset(int.Parse(size[0]), int.Parse(size[1]), int.Parse(Setting(args, "seed", "1")), Setting(args, "prefs", "game.prefs"));
		EngineHost.LoadScene(Scene.Build);
		// Count of opened URLs already printed, so each URL appears once.
		int urls = 0;
		string line;
		while (!EngineHost.quitRequested && (line = Console.ReadLine()) != null)
		{
			string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			// Blank lines and lines starting with # are skipped.
			if (w.Length == 0 || w[0].StartsWith("#")) continue;
			switch (w[0])
			{
				case "wait": EngineHost.Run(float.Parse(w[1])); break;
				case "hold": EngineHost.Hold(w[1], w.Length > 2 ? float.Parse(w[2]) : 0); break;
				case "axis": EngineHost.SetAxis(w[1], float.Parse(w[2])); break;
				case "click": EngineHost.Click(float.Parse(w[1]), float.Parse(w[2])); break;
				case "touch": EngineHost.Touch(int.Parse(w[1]), Enum.Parse<TouchPhase>(w[2], true), float.Parse(w[3]), float.Parse(w[4])); break;
				// Takes the raw text after "type " so inner spaces survive the split.
				case "type": EngineHost.Type(line.Trim().Substring(5)); break;
				// "spawn name x z" places the named prefab on the ground plane, y 0.
				case "spawn": UnityEngine.Object.Instantiate(Scene.prefabs[w[1]], new Vector3(float.Parse(w[2]), 0, float.Parse(w[3])), Quaternion.identity); break;
				case "screen": PrintScreen(); break;
				case "prefs": foreach (string p in EngineHost.Prefs) Console.WriteLine(p); break;
				// Returns at once, so URLs opened by earlier commands may stay unprinted.
				case "quit": return 0;
				default: Console.WriteLine("unknown command: " + w[0]); break;
			}
			for (; urls < EngineHost.openedUrls.Count; urls++) Console.WriteLine("[open url] " + EngineHost.openedUrls[urls]);
		}
		if (EngineHost.quitRequested) Console.WriteLine("[application quit]");
		return 0;
	}

	static string Setting(string[] args, string name, string fallback)
	{
		int i = Array.IndexOf(args, "--" + name);
		// The flag wins only when a value follows it; otherwise GAME_ plus the upper-cased name,
		// then the fallback, e.g. seed gives "1" when neither is set.
		return i >= 0 && i + 1 < args.Length ? args[i + 1] : Environment.GetEnvironmentVariable("GAME_" + name.ToUpperInvariant()) ?? fallback;
	}

	/// <summary>The HUD texts, what OnGUI drew with its rects, and the active objects with tag and position.</summary>
	static void PrintScreen()
	{
		Console.WriteLine("=== screen at " + Time.time.ToString("0.00") + " s" + (Time.timeScale == 0 ? " (paused)" : ""));
		var objects = EngineHost.Objects.ToList();
		Console.WriteLine("hud: " + string.Join(" | ", objects.Select(o => o.GetComponent<GUIText>()).Where(t => t && !string.IsNullOrEmpty(t.text)).Select(t => t.name + " " + t.text)));
		foreach (GuiRecord r in EngineHost.Drawn) Console.WriteLine("gui: " + r);
		// Only root objects without HUD components, so children and GUI elements are not listed as
		// objects.
		foreach (GameObject o in objects.Where(o => o.transform.parent == null && !o.GetComponent<GUIText>() && !o.GetComponent<GUITexture>()))
			Console.WriteLine("object: " + o.tag + " " + o.name + " " + o.transform.position);
	}
}
