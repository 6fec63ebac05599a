// Stand-in for the game engine (UnityEngine, 4.x API). This file: input, fed by the host through
// EngineHost (held keys and buttons, axes, one click, touches, typed text).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode { None, Escape, Pause, JoystickButton0, JoystickButton1 }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public TouchPhase phase;
		public Vector2 position;
	}

	public static class Input
	{
		internal static Dictionary<string, float> held = new Dictionary<string, float>();
		internal static HashSet<string> pressedThisFrame = new HashSet<string>();
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static Vector2? click;
		internal static string typed = string.Empty;
		internal static List<Touch> touchList = new List<Touch>();

		public static bool GetKey(string name) { return held.ContainsKey(name.ToLowerInvariant()); }
		public static bool GetKey(KeyCode key) { return GetKey(key.ToString()); }
		public static bool GetKeyDown(KeyCode key) { return pressedThisFrame.Contains(key.ToString().ToLowerInvariant()); }
		public static bool GetButton(string buttonName) { return GetKey(buttonName); }
		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0; }

		public static bool GetMouseButtonDown(int button) { return button == 0 && click.HasValue; }
		public static bool GetMouseButton(int button) { return button == 0 && click.HasValue; }

		/// <summary>Screen pixels from the bottom left, as the engine gives them.</summary>
		public static Vector3 mousePosition { get { Vector2 c = click ?? lastClick; return new Vector3(c.x, Screen.height - c.y, 0); } }
		internal static Vector2 lastClick;

		public static Touch[] touches { get { return touchList.ToArray(); } }
		public static int touchCount { get { return touchList.Count; } }

		/// <summary>Ends the frame's one-shot input; held keys run out after their time.</summary>
		internal static void EndFrame()
		{
			if (click.HasValue) lastClick = click.Value;
			click = null;
			typed = string.Empty;
			pressedThisFrame.Clear();
			touchList.Clear();
			foreach (string key in held.Keys.ToList())
			{
				held[key] -= EngineHost.frameTime;
				if (held[key] <= 1e-4f) held.Remove(key);
			}
		}
	}
}
