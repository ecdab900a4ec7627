// Stands in for the Unity engine: the values, components and services that the scripts use, each
// doing the plain work that the scripts rely on. Sound, URLs and logs are printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 down => new Vector2(0, -1);
		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
		public static float Distance(Vector2 a, Vector2 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));

		public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
		{
			float distance = Distance(current, target);
			return distance <= maxDistanceDelta ? target : current + (target - current) * (maxDistanceDelta / distance);
		}

		public override string ToString() => $"({x:0.00}, {y:0.00})";
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3();
		public static Vector3 right => new Vector3(1, 0, 0);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
		public static float Distance(Vector3 a, Vector3 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
		public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
	}

	public struct Quaternion
	{
		public static Quaternion identity => new Quaternion();
	}

	// Only Debug.DrawRay takes a colour, and it draws nothing.
	public struct Color
	{
		public static Color red => new Color();
	}

	public enum HideFlags { HideInHierarchy = 1 }
	public enum KeyCode { LeftBracket = 91, RightBracket = 93 }

	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

	public class WaitForEndOfFrame { }

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}

	public static class Input
	{
		public static bool GetKey(KeyCode key) => Engine.keysHeld.Contains(key);
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public static class Application
	{
		// No browser here: the URL is printed.
		public static void OpenURL(string url) => Console.WriteLine("Opens " + url);
	}

	/// <summary>Saved ints, kept in Engine.prefsFile as lines of key=value, so a later start reads them.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, int> Load() => File.Exists(Engine.prefsFile)
			? File.ReadAllLines(Engine.prefsFile).Select(l => l.Split('=')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => int.Parse(p[1]))
			: new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue) => Load().TryGetValue(key, out int value) ? value : defaultValue;

		public static void SetInt(string key, int value)
		{
			var values = Load();
			values[key] = value;
			File.WriteAllLines(Engine.prefsFile, values.Select(p => p.Key + "=" + p.Value));
		}
	}

	public struct AnimatorStateInfo
	{
		public float length;
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		/// <summary>The current clip's length; the clips are missing art, so the host sets a placeholder.</summary>
		public float clipLength = 1;
		public void SetBool(string name, bool value) => bools[name] = value;
		public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { length = clipLength };
	}

	/// <summary>A sound; the clips are missing art, so each is a name and a placeholder length.</summary>
	public class AudioClip : Object
	{
		public float length;
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		float playedFor;
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			playedFor = 0;
			isPlaying = clip != null;
			if (isPlaying) Speak(clip, volume);
		}

		public void Stop() => isPlaying = false;
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) => Speak(clip, volume);

		// The clip stops by itself after its length.
		internal void Tick(float deltaTime)
		{
			if (isPlaying && (playedFor += deltaTime) >= clip.length) isPlaying = false;
		}

		// The stand-in for the speakers.
		static void Speak(AudioClip clip, float volume) => Console.WriteLine($"Sound: {clip.name} at volume {volume:0.00}");
	}

	public class SpriteRenderer : Behaviour
	{
		public bool flipX;
	}

	public class Camera : Behaviour
	{
		public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault();
	}

	public class Rigidbody2D : Component
	{
		public Vector2 position => transform.position;
		public void MovePosition(Vector2 position) => transform.position = position;
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask mask) => mask.value;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
	}

	public abstract class Collider2D : Behaviour
	{
		internal Vector2 center => transform.position;
		/// <summary>The point of this shape nearest to p; p itself when inside.</summary>
		internal abstract Vector2 Closest(Vector2 p);
		internal bool Contains(Vector2 p) => Vector2.Distance(Closest(p), p) < 0.001f;

		internal bool Overlaps(Collider2D other)
		{
			if (this is CircleCollider2D c) return Vector2.Distance(c.center, other.Closest(c.center)) <= c.radius;
			if (other is CircleCollider2D) return other.Overlaps(this);
			Vector2 a = ((BoxCollider2D)this).size, b = ((BoxCollider2D)other).size;
			return Math.Abs(center.x - other.center.x) * 2 <= a.x + b.x && Math.Abs(center.y - other.center.y) * 2 <= a.y + b.y;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		internal override Vector2 Closest(Vector2 p) => new Vector2(Math.Clamp(p.x, center.x - size.x / 2, center.x + size.x / 2), Math.Clamp(p.y, center.y - size.y / 2, center.y + size.y / 2));
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal override Vector2 Closest(Vector2 p)
		{
			float distance = Vector2.Distance(p, center);
			return distance <= radius ? p : center + (p - center) * (radius / distance);
		}
	}

	public static class Physics2D
	{
		/// <summary>The nearest enabled collider on the mask's layers that the segment meets, walked in steps of 0.01.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			var colliders = Engine.Live().OfType<Collider2D>().Where(c => c.enabled && (layerMask & 1 << c.gameObject.layer) != 0).ToArray();
			direction = direction * (1 / Vector2.Distance(direction, new Vector2()));
			for (float t = 0; t <= distance; t += 0.01f)
			{
				var hit = colliders.FirstOrDefault(c => c.Contains(origin + direction * t));
				if (hit != null) return new RaycastHit2D { collider = hit };
			}
			return new RaycastHit2D();
		}
	}
}

namespace UnityEngine.UI
{
	public class Image : Behaviour { }
}

namespace UnityEngine.Audio
{
	// GameManager imports this namespace and uses nothing from it.
	internal class Unused { }
}
