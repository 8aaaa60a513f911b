// Stand-in for the game engine's values and services (UnityEngine), not the engine itself:
// vectors, rotations kept as Euler angles in degrees, colours, time, random numbers, the screen,
// the application, input set by the example one frame at a time, and PlayerPrefs in a file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 right => new Vector3(1, 0, 0);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => a * d;

		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00}, {2:0.00})", x, y, z);
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	/// <summary>A rotation kept as Euler angles in degrees, applied z, then x, then y.</summary>
	public struct Quaternion
	{
		public Vector3 eulerAngles;

		public static Quaternion identity => new Quaternion();
		public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };

		static double Rad(float degrees) => degrees * Math.PI / 180;

		/// <summary>The x part of the unit quaternion of this rotation.</summary>
		public float x
		{
			get
			{
				double hx = Rad(eulerAngles.x) / 2, hy = Rad(eulerAngles.y) / 2, hz = Rad(eulerAngles.z) / 2;
				return (float)(Math.Cos(hz) * Math.Cos(hy) * Math.Sin(hx) + Math.Cos(hx) * Math.Sin(hy) * Math.Sin(hz));
			}
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			double ax = Rad(q.eulerAngles.x), ay = Rad(q.eulerAngles.y), az = Rad(q.eulerAngles.z);
			v = new Vector3((float)(v.x * Math.Cos(az) - v.y * Math.Sin(az)), (float)(v.x * Math.Sin(az) + v.y * Math.Cos(az)), v.z);
			v = new Vector3(v.x, (float)(v.y * Math.Cos(ax) - v.z * Math.Sin(ax)), (float)(v.y * Math.Sin(ax) + v.z * Math.Cos(ax)));
			return new Vector3((float)(v.x * Math.Cos(ay) + v.z * Math.Sin(ay)), v.y, (float)(v.z * Math.Cos(ay) - v.x * Math.Sin(ay)));
		}
	}

	public struct Color
	{
		public float r, g, b;

		public Color(float r, float g, float b)
		{
			this.r = r;
			this.g = g;
			this.b = b;
		}
	}

	public static class Time
	{
		internal static int frame;
		public static float deltaTime => 1f / 30;
		public static float time => frame * deltaTime;
	}

	public static class Random
	{
		static System.Random source = new System.Random();

		/// <summary>Starts a fixed sequence.</summary>
		public static int seed { set => source = new System.Random(value); }

		public static int Range(int min, int max) => source.Next(min, max);
		public static float Range(float min, float max) => min + (float)source.NextDouble() * (max - min);
	}

	public static class Mathf
	{
		public static float Round(float f) => (float)Math.Round(f);
		public static int FloorToInt(float f) => (int)Math.Floor(f);
	}

	public static class Screen
	{
		public static int width => 480;
		public static int height => 800;
	}

	public enum SystemLanguage { English, Japanese }

	public static class Application
	{
		/// <summary>Japanese when the LANG environment variable starts with "ja".</summary>
		public static SystemLanguage systemLanguage => (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("ja") ? SystemLanguage.Japanese : SystemLanguage.English;

		/// <summary>Reloads the level at the end of the frame.</summary>
		public static void LoadLevel(int index) => Engine.loadPending = true;
	}

	public static class Resources
	{
		/// <summary>Art is not shipped: a blank texture of that name.</summary>
		public static Object Load(string path) => new Texture { name = path };
	}

	public enum KeyCode { Escape }

	public struct Touch
	{
		public Vector2 position;
	}

	public static class Input
	{
		/// <summary>Set by the example: the keys held this frame, by name ("escape", "w", "up").</summary>
		public static readonly HashSet<string> keys = new HashSet<string>();
		/// <summary>Set by the example: a touch released this frame.</summary>
		public static Touch? released;

		public static bool GetKey(string name) => keys.Contains(name);
		public static bool GetKey(KeyCode key) => keys.Contains(key.ToString().ToLowerInvariant());
		public static bool GetMouseButtonUp(int button) => released != null;
		public static int touchCount => released == null ? 0 : 1;
		public static Touch GetTouch(int index) => released.Value;
	}

	/// <summary>Kept in memory, read from a file at first use and written by Save.</summary>
	public static class PlayerPrefs
	{
		static string path = "prefs.txt";
		static SortedDictionary<string, object> values;

		/// <summary>Set by the example or a test: the file, read again at the next use.</summary>
		public static string file
		{
			set
			{
				path = value;
				values = null;
			}
		}

		/// <summary>Every key and its value, sorted by key.</summary>
		public static IDictionary<string, object> entries => values ??= Read();

		static SortedDictionary<string, object> Read()
		{
			var read = new SortedDictionary<string, object>(StringComparer.Ordinal);
			if (File.Exists(path))
				foreach (var parts in File.ReadAllLines(path).Select(l => l.Split(' ')).Where(p => p.Length == 3))
					read[parts[0]] = parts[1] == "int" ? int.Parse(parts[2]) : (object)float.Parse(parts[2], CultureInfo.InvariantCulture);
			return read;
		}

		public static int GetInt(string key, int defaultValue) => entries.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue) => entries.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
		public static void SetInt(string key, int value) => entries[key] = value;
		public static void SetFloat(string key, float value) => entries[key] = value;

		public static void Save() => File.WriteAllLines(path, entries.Select(p => string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", p.Key, p.Value is int ? "int" : "float", p.Value)));
	}
}
