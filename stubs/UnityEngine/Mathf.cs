// Stand-in for UnityEngine.Mathf (Unity 4.x API): only the members the game and the other stand-ins call.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int i) { return Math.Abs(i); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
		public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
		public static float Lerp(float from, float to, float t) { return from + (to - from) * Clamp01(t); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Tan(float f) { return (float)Math.Tan(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }

		// Two-dimensional gradient (Perlin) noise in 0..1, the same for the same point.
		public static float PerlinNoise(float x, float y)
		{
			double fx = Math.Floor(x), fy = Math.Floor(y);
			int ix = (int)((long)fx & 255), iy = (int)((long)fy & 255);
			double dx = x - fx, dy = y - fy;
			double u = Fade(dx), v = Fade(dy);
			double a = Lerp(Grad(perm[perm[ix] + iy], dx, dy), Grad(perm[perm[ix + 1] + iy], dx - 1, dy), u);
			double b = Lerp(Grad(perm[perm[ix] + iy + 1], dx, dy - 1), Grad(perm[perm[ix + 1] + iy + 1], dx - 1, dy - 1), u);
			// Clamped into 0..1, whereas Unity's result may fall slightly below 0 or above 1.
			return Clamp01((float)(0.5 + 0.5 * Lerp(a, b, v)));
		}

		static readonly int[] perm = MakePermutation();

		static int[] MakePermutation()
		{
			int[] p = new int[512];
			for (int i = 0; i < 256; i++) p[i] = i;
			uint seed = 2463534242;
			for (int i = 255; i > 0; i--)
			{
				seed ^= seed << 13; seed ^= seed >> 17; seed ^= seed << 5;
				int j = (int)(seed % (uint)(i + 1));
				int t = p[i]; p[i] = p[j]; p[j] = t;
			}
			for (int i = 0; i < 256; i++) p[256 + i] = p[i];
			return p;
		}

		static double Fade(double t) { return t * t * t * (t * (t * 6 - 15) + 10); }

		static double Lerp(double a, double b, double t) { return a + (b - a) * t; }

		// One of eight gradient directions (four diagonals, four axes) dotted with the offset.
		static double Grad(int hash, double dx, double dy)
		{
			switch (hash & 7)
			{
				case 0: return dx + dy;
				case 1: return -dx + dy;
				case 2: return dx - dy;
				case 3: return -dx - dy;
				case 4: return dx;
				case 5: return -dx;
				case 6: return dy;
				default: return -dy;
			}
		}
	}
}
