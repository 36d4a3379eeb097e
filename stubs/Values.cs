// Stand-in for the Unity engine: values, maths, time and input.
using System;
using System.Collections.Generic;
using N = System.Numerics;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public float this[int i] {
			get { return i == 0 ? x : i == 1 ? y : z; }
			set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; }
		}

		public static Vector3 zero => new(0, 0, 0);
		public static Vector3 one => new(1, 1, 1);
		public static Vector3 up => new(0, 1, 0);
		public static Vector3 right => new(1, 0, 0);
		public static Vector3 forward => new(0, 0, 1);
		public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
		public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
		internal Vector3 Inverse() => new(1 / x, 1 / y, 1 / z);

		public void Scale(Vector3 scale) {
			x *= scale.x;
			y *= scale.y;
			z *= scale.z;
		}

		public static Vector3 Scale(Vector3 a, Vector3 b) => new(a.x * b.x, a.y * b.y, a.z * b.z);
		public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => a * d;
		public static Vector3 operator /(Vector3 a, float d) => new(a.x / d, a.y / d, a.z / d);
	}

	/// <summary>Unity's conventions: Euler angles in degrees, turned Z, then X, then Y.</summary>
	public struct Quaternion {
		N.Quaternion q;
		const float Degree = MathF.PI / 180;

		public static Quaternion identity => new() { q = N.Quaternion.Identity };
		public static Quaternion Euler(float x, float y, float z) => new() { q = N.Quaternion.CreateFromYawPitchRoll(y * Degree, x * Degree, z * Degree) };
		public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);
		public static Quaternion AngleAxis(float angle, Vector3 axis) => new() { q = N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(new N.Vector3(axis.x, axis.y, axis.z)), angle * Degree) };
		public static Quaternion Inverse(Quaternion r) => new() { q = N.Quaternion.Inverse(r.q) };
		public static Quaternion operator *(Quaternion a, Quaternion b) => new() { q = a.q * b.q };

		public static Vector3 operator *(Quaternion r, Vector3 v) {
			N.Vector3 t = N.Vector3.Transform(new N.Vector3(v.x, v.y, v.z), r.q);
			return new(t.X, t.Y, t.Z);
		}

		/// <summary>Each angle from 0 to 360.</summary>
		public Vector3 eulerAngles {
			get {
				Vector3 f = this * Vector3.forward, r = this * Vector3.right, u = this * Vector3.up;
				return new(Degrees(MathF.Asin(Math.Clamp(-f.y, -1, 1))), Degrees(MathF.Atan2(f.x, f.z)), Degrees(MathF.Atan2(r.y, u.y)));
			}
		}

		static float Degrees(float radians) {
			float d = radians / Degree % 360;
			return d < 0 ? d + 360 : d;
		}
	}

	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white => new(1, 1, 1, 1);
	}

	public static class Mathf {
		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
		public static float Max(float a, float b) => Math.Max(a, b);
		public static int Max(int a, int b) => Math.Max(a, b);
		public static float Abs(float f) => Math.Abs(f);
		public static int RoundToInt(float f) => (int)Math.Round(f);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);
	}

	public static class Random {
		static System.Random random = new System.Random();

		public static int seed { set { random = new System.Random(value); } }
		public static float value => (float)random.NextDouble();
		/// <summary>Both ends included.</summary>
		public static float Range(float min, float max) => min + (max - min) * value;
		/// <summary>The top excluded; the bottom when both are equal.</summary>
		public static int Range(int min, int max) => min < max ? random.Next(min, max) : min;
		public static Quaternion rotation => Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f));

		public static Vector3 onUnitSphere {
			get {
				float z = Range(-1f, 1f), angle = Range(0f, 2 * MathF.PI), r = MathF.Sqrt(1 - z * z);
				return new(r * MathF.Cos(angle), r * MathF.Sin(angle), z);
			}
		}
	}

	/// <summary>A fixed 0.02 s a frame.</summary>
	public static class Time {
		public static float deltaTime => 0.02f;
		public static float time { get; internal set; }
		/// <summary>
		/// In Unity, time keeps running across level loads and only this value restarts. Here both
		/// share one clock, which LoadEmptyLevel sets back to 0.
		/// </summary>
		public static float timeSinceLevelLoad => time;
	}

	public enum KeyCode { Space, RightControl, Mouse0 }

	/// <summary>Set from outside: the axes held, and the keys that went down this frame.</summary>
	public static class Input {
		public static readonly Dictionary<string, float> axes = new();
		public static readonly HashSet<KeyCode> keysDown = new();

		/// <summary>
		/// This returns the held value at once, with none of the smoothing Unity applies to
		/// keyboard axes such as Horizontal.
		/// </summary>
		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
		public static bool GetMouseButtonDown(int button) => keysDown.Contains(KeyCode.Mouse0 + button);
	}

	public static class Screen {
		public static bool lockCursor;
	}

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
	}
}
