// Stand-in for the Unity engine, which does not run here: its maths, time, input and log, with only the members that the project's files call.
using System.Collections.Generic;
using N = System.Numerics;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z) { }
		internal N.Vector3 n => new N.Vector3(x, y, z);

		public static Vector3 zero => new Vector3();
		public static Vector3 right => new Vector3(1f, 0f, 0f);
		public static Vector3 forward => new Vector3(0f, 0f, 1f);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.n + b.n);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.n - b.n);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.n * d);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.n / d);
		public static float Magnitude(Vector3 a) => a.n.Length();
		public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(N.Vector3.Cross(a.n, b.n));
		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
	}

	// Unity's Euler order (Z, then X, then Y) is System.Numerics' roll, pitch, yaw.
	public struct Quaternion
	{
		internal N.Quaternion q;

		internal Quaternion(N.Quaternion q) { this.q = q; }
		public static Quaternion identity => new Quaternion(N.Quaternion.Identity);
		public static Quaternion Euler(Vector3 e) => new Quaternion(N.Quaternion.CreateFromYawPitchRoll(e.y * Mathf.Deg2Rad, e.x * Mathf.Deg2Rad, e.z * Mathf.Deg2Rad));
		public static Quaternion Inverse(Quaternion r) => new Quaternion(N.Quaternion.Inverse(r.q));
		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.q * b.q);
		public static Vector3 operator *(Quaternion r, Vector3 v) => new Vector3(N.Vector3.Transform(v.n, r.q));
	}

	public record struct Color(float r, float g, float b, float a)
	{
		public static Color red => new Color(1f, 0f, 0f, 1f);
		public static Color yellow => new Color(1f, 0.92f, 0.016f, 1f);
		public static Color white => new Color(1f, 1f, 1f, 1f);
	}

	public record struct Rect(float x, float y, float width, float height);

	public static class Mathf
	{
		public const float Rad2Deg = 180f / System.MathF.PI;
		public const float Deg2Rad = System.MathF.PI / 180f;
		public static float Abs(float f) => System.MathF.Abs(f);
		public static float Sign(float f) => f >= 0f ? 1f : -1f;
		public static float Exp(float power) => System.MathF.Exp(power);
		public static float Atan(float f) => System.MathF.Atan(f);
		public static int RoundToInt(float f) => (int)System.MathF.Round(f);
	}

	public static class Random
	{
		static System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	public static class Time
	{
		/// <summary>
		/// A writable field here, which Host.Step advances by fixedDeltaTime each frame; in Unity,
		/// Time.time is read-only.
		/// </summary>
		public static float time;
		public static float fixedDeltaTime = 0.02f;
	}

	public static class Debug
	{
		public static void Log(object message) => System.Console.WriteLine(message);
	}

	/// <summary>
	/// Only Self exists here; Unity also has World.
	/// </summary>
	public enum Space { Self }

	/// <summary>
	/// Only these keys exist, numbered from 0 in this order, unlike Unity's values; as in Unity,
	/// Mouse1 follows Mouse0, which the mouse-button methods add the button number to.
	/// </summary>
	public enum KeyCode { A, D, E, Q, S, W, Space, UpArrow, DownArrow, Mouse0, Mouse1 }

	// The host says which keys are held in each frame; down and up come from the change against the frame before.
	public static class Input
	{
		internal static HashSet<KeyCode> held = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> last = new HashSet<KeyCode>();
		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !last.Contains(key);
		public static bool GetKeyUp(KeyCode key) => last.Contains(key) && !held.Contains(key);
		public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
	}
}
