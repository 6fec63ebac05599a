// Stand-in for the game engine (UnityEngine, 4.x API). This file: the engine's components, plain
// sphere-trigger physics, and assets that only keep their state (sound and pixels are not made).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;	// follows its parent and is not moved by velocity
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
	}

	/// <summary>Every collider is a sphere of radius (times the object's x scale), a trigger.</summary>
	public class Collider : Component
	{
		public bool enabled = true;
		public float radius = 0.5f;
		internal Rigidbody attachedRigidbody
		{
			get { for (Transform t = transform; t != null; t = t.parent) if (t.gameObject.rigidbody) return t.gameObject.rigidbody; return null; }
		}
	}

	internal static class Physics
	{
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		/// <summary>
		/// Moves rigidbodies by their velocity, then sends OnTriggerEnter to both sides of each new
		/// overlap (pairs where neither side listens are skipped: nothing would see them).
		/// </summary>
		internal static void Step(float dt)
		{
			var bodies = Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.rigidbody).Where(b => b && !b.isKinematic)
				.Select(b => (body: b, depth: Depth(b.transform), position: b.position)).OrderBy(b => b.depth).ToList();
			foreach (var b in bodies)
			{
				// Velocity is applied as is, with no gravity, unlike Unity, where a non-kinematic
				// body falls by default.
				b.body.position = b.position + b.body.velocity * dt;
				Vector3 spin = b.body.angularVelocity * (Mathf.Rad2Deg * dt);
				if (spin != Vector3.zero) b.body.rotation = Quaternion.Euler(spin.x, spin.y, spin.z) * b.body.rotation;
			}
			var colliders = Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.collider).Where(c => c && c.enabled)
				.Select(c => (collider: c, body: c.attachedRigidbody, position: c.transform.position, radius: c.radius * Mathf.Abs(c.transform.localScale.x),
					listens: c.gameObject.components.Any(m => Engine.Method(m.GetType(), "OnTriggerEnter") != null))).ToList();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					var a = colliders[i];
					var b = colliders[j];
					if ((!a.body && !b.body) || a.body == b.body || !(a.listens || b.listens)) continue;
					float reach = a.radius + b.radius;
					Vector3 d = a.position - b.position;
					if (d.x * d.x + d.y * d.y + d.z * d.z < reach * reach) now.Add((a.collider, b.collider));
				}
			// Only the first frame of an overlap sends a message; OnTriggerStay and OnTriggerExit
			// are never sent, unlike Unity.
			foreach (var pair in now)
				if (!touching.Contains(pair) && pair.Item1 && pair.Item2 && pair.Item1.gameObject.activeInHierarchy && pair.Item2.gameObject.activeInHierarchy)
				{
					foreach (Component c in pair.Item1.gameObject.components.ToList()) Engine.Send(c, "OnTriggerEnter", pair.Item2);
					foreach (Component c in pair.Item2.gameObject.components.ToList()) Engine.Send(c, "OnTriggerEnter", pair.Item1);
				}
			touching = now;
		}

		static int Depth(Transform t) { int d = 0; for (; t.parent != null; t = t.parent) d++; return d; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true until Stop, unlike Unity, where it turns false when a non-looping
		/// clip ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	/// <summary>Plays its clip for the clip's length, then leaves the animated script fields at their end values.</summary>
	public class Animation : Behaviour
	{
		public AnimationClip clip;
		internal float end;
		internal static List<Animation> playing = new List<Animation>();
		public bool isPlaying { get { return playing.Contains(this); } }
		public void Play() { end = Time.time + clip.length; playing.Add(this); }

		internal static void Advance()
		{
			foreach (Animation a in playing.ToList())
			{
				if (a.destroyed) { playing.Remove(a); continue; }
				if (Time.time < a.end) continue;
				playing.Remove(a);
				foreach (var key in a.clip.ends)
				{
					Component c = a.gameObject.GetComponent(key.type);
					var field = key.type.GetField(key.field);
					field.SetValue(c, field.FieldType == typeof(bool) ? (object)(key.value != 0) : key.value);
				}
			}
		}
	}

	public class AnimationClip : Object
	{
		public float length;
		internal List<(System.Type type, string field, float value)> ends = new List<(System.Type, string, float)>();
		public AnimationClip(string name, float length) { this.name = name; this.length = length; }
		/// <summary>A curve on a script field, reduced to the value it ends at.</summary>
		public void SetCurve(string relativePath, System.Type type, string propertyName, float endValue) { ends.Add((type, propertyName, endValue)); }
	}

	public class ParticleSystem : Component
	{
		public float startSpeed;
	}

	public class LineRenderer : Component
	{
		public Material material;
		public float width;
		public Vector3[] positions = new Vector3[0];
		/// <summary>
		/// The end width is ignored, unlike Unity, which keeps separate start and end widths.
		/// </summary>
		public void SetWidth(float start, float end) { width = start; }
		public void SetVertexCount(int count) { positions = new Vector3[count]; }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public class GUIText : Behaviour
	{
		public string text;
		public int fontSize;
		public Vector2 pixelOffset;
		public Color color = Color.white;
	}

	public class GUITexture : Behaviour
	{
		public Texture texture;
		public Rect pixelInset;
		public Color color = Color.white;
	}

	public class Material : Object { public Material(string name) { this.name = name; } }
	public class Texture : Object { public Texture(string name) { this.name = name; } }
	public class AudioClip : Object { public AudioClip(string name) { this.name = name; } }

	public class TextAsset : Object
	{
		public string text { get; private set; }
		public TextAsset(string name, string text) { this.name = name; this.text = text; }
	}

	public static class AudioListener
	{
		public static bool pause;
		public static float volume = 1;
	}
}
