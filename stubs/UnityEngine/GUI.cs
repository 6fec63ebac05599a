// Stand-in for the game engine (UnityEngine, 4.x API). This file: the immediate-mode GUI. Nothing is
// drawn; every control is recorded with its text and its rect on screen, and a click from the host
// hits the first control whose screen rect holds it.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	/// <summary>
	/// Only two settings are kept, and the GUI methods here ignore the style argument, unlike
	/// Unity, where a GUIStyle also holds fonts, colours and padding that change how a control is
	/// drawn.
	/// </summary>
	public class GUIStyle
	{
		public int fontSize;
		public TextAnchor alignment;
	}

	public class GUISkin : Object { }

	/// <summary>One control as OnGUI drew it: its kind, text (or texture name) and rect on screen.</summary>
	public class GuiRecord
	{
		public string kind;
		public string text;
		public Rect rect;
		public override string ToString() { return string.Format("{0} \"{1}\" @ {2}", kind, text, rect); }
	}

	public class Event
	{
		public Vector2 mousePosition;
		/// <summary>
		/// One object made once for the whole run, unlike Unity, where Event.current is the event
		/// now being handled and changes from one event to the next.
		/// </summary>
		public static Event current { get; } = new Event();
	}

	public static class GUIUtility
	{
		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
		{
			GUI.scale = new Vector2(scale.x * GUI.scale.x, scale.y * GUI.scale.y);
			GUI.offset = new Vector2(pivotPoint.x + scale.x * (GUI.offset.x - pivotPoint.x), pivotPoint.y + scale.y * (GUI.offset.y - pivotPoint.y));
		}

		public static Vector2 ScreenToGUIPoint(Vector2 screenPoint)
		{
			return new Vector2((screenPoint.x - GUI.offset.x) / GUI.scale.x - GUI.origin.x, (screenPoint.y - GUI.offset.y) / GUI.scale.y - GUI.origin.y);
		}
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		public static Color color = Color.white;
		public static GUISkin skin;
		internal static Vector2 scale, offset, origin;
		static Stack<(Vector2 origin, Rect clip)> groups = new Stack<(Vector2, Rect)>();
		static Rect clip;
		static bool clickUsed;
		static Rect? focused;
		internal static List<GuiRecord> drawn = new List<GuiRecord>();

		internal static void BeginFrame()
		{
			drawn.Clear();
			clickUsed = false;
			if (Input.click.HasValue && focused.HasValue && !focused.Value.Contains(Input.click.Value)) focused = null;
		}

		/// <summary>Each OnGUI call starts with no scaling and no groups, as in the engine.</summary>
		internal static void BeginCall()
		{
			scale = new Vector2(1, 1);
			offset = origin = new Vector2(0, 0);
			groups.Clear();
			clip = new Rect(-1e6f, -1e6f, 2e6f, 2e6f);
		}

		static Rect ToScreen(Rect r)
		{
			return new Rect((r.x + origin.x) * scale.x + offset.x, (r.y + origin.y) * scale.y + offset.y, r.width * scale.x, r.height * scale.y);
		}

		static Rect Record(string kind, Rect r, string text)
		{
			Rect s = ToScreen(r);
			drawn.Add(new GuiRecord { kind = kind, text = text ?? string.Empty, rect = s });
			return s;
		}

		/// <summary>True once a frame, for the first control drawn under the host's click.</summary>
		static bool Hit(Rect screen)
		{
			if (clickUsed || !Input.click.HasValue || !screen.Contains(Input.click.Value) || !clip.Contains(Input.click.Value)) return false;
			clickUsed = true;
			return true;
		}

		public static void Box(Rect position, string text) { Record("Box", position, text); }
		public static void Box(Rect position, string text, GUIStyle style) { Record("Box", position, text); }
		public static void Label(Rect position, string text, GUIStyle style) { Record("Label", position, text); }
		public static void DrawTexture(Rect position, Texture image) { Record("Texture", position, image ? image.name : string.Empty); }
		public static bool Button(Rect position, string text) { return Hit(Record("Button", position, text)); }
		public static bool Button(Rect position, Texture image) { return Hit(Record("Button", position, image ? image.name : string.Empty)); }

		public static bool Toggle(Rect position, bool value, string text)
		{
			// The record shows the value as on or off and drops the label, unlike Unity, which
			// draws the text beside the box; a hit returns the flipped value.
			return Hit(Record("Toggle", position, value ? "on" : "off")) ? !value : value;
		}

		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			Rect s = Record("Slider", position, value.ToString("0.##"));
			if (!Hit(s)) return value;
			return leftValue + (rightValue - leftValue) * Mathf.Clamp((Input.click.Value.x - s.x) / s.width, 0, 1);
		}

		public static string TextField(Rect position, string text, int maxLength) { return Field(position, text, maxLength, null); }
		public static string PasswordField(Rect position, string password, char maskChar, int maxLength) { return Field(position, password, maxLength, maskChar); }

		/// <summary>A click gives the field focus; then the host's typed text goes into it.</summary>
		static string Field(Rect position, string text, int maxLength, char? mask)
		{
			text = text ?? string.Empty;
			Rect s = ToScreen(position);
			if (Hit(s)) focused = s;
			if (focused.HasValue && focused.Value.Equals(s) && Input.typed.Length > 0)
			{
				text = text + Input.typed;
				if (text.Length > maxLength) text = text.Substring(0, maxLength);
				Input.typed = string.Empty;
			}
			drawn.Add(new GuiRecord { kind = "TextField", text = mask.HasValue ? new string(mask.Value, text.Length) : text, rect = s });
			return text;
		}

		public static void BeginGroup(Rect position)
		{
			groups.Push((origin, clip));
			Rect s = ToScreen(position);
			clip = Intersect(clip, s);
			origin = new Vector2(origin.x + position.x, origin.y + position.y);
		}

		public static void EndGroup()
		{
			var g = groups.Pop();
			origin = g.origin;
			clip = g.clip;
		}

		/// <summary>A click on the scrollbar (the right 16 pixels of a view whose content is taller) scrolls to that height.</summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			float range = Mathf.Clamp(viewRect.height - position.height, 0, float.MaxValue);
			if (range > 0)
			{
				Rect bar = Record("ScrollBar", new Rect(position.x + position.width - 16, position.y, 16, position.height), scrollPosition.y.ToString("0"));
				if (Hit(bar)) scrollPosition.y = (Input.click.Value.y - bar.y) / bar.height * range;
			}
			scrollPosition.y = Mathf.Clamp(scrollPosition.y, 0, range);
			BeginGroup(position);
			origin = new Vector2(origin.x - scrollPosition.x, origin.y - scrollPosition.y);
			return scrollPosition;
		}

		public static void EndScrollView() { EndGroup(); }

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			Record("Window", clientRect, text);
			BeginGroup(clientRect);
			func(id);
			EndGroup();
			return clientRect;
		}

		/// <summary>
		/// These do nothing in this stub, unlike Unity, where FocusControl moves keyboard focus to
		/// the control named with SetNextControlName; here only a click focuses a text field.
		/// </summary>
		public static void SetNextControlName(string name) { }
		public static void FocusControl(string name) { }

		static Rect Intersect(Rect a, Rect b)
		{
			float x = Mathf.Clamp(b.x, a.x, a.x + a.width), y = Mathf.Clamp(b.y, a.y, a.y + a.height);
			float r = Mathf.Clamp(b.x + b.width, a.x, a.x + a.width), d = Mathf.Clamp(b.y + b.height, a.y, a.y + a.height);
			return new Rect(x, y, r - x, d - y);
		}
	}
}
