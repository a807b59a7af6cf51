// Stand-in helpers for DOTween's value plugins: interpolation that lands exactly on the end value, and
// the wobble paths of shakes and punches.
using System;
using UnityEngine;

namespace DG.Tweening
{
	internal static class TweenMath
	{
		/// <summary>Unclamped, so overshooting eases overshoot; a fraction of exactly 1 gives <paramref name="b"/> itself.</summary>
		internal static float Lerp(float a, float b, float fraction)
		{
			return fraction == 1f ? b : a + (b - a) * fraction;
		}

		internal static Vector3 Lerp(Vector3 a, Vector3 b, float fraction)
		{
			return new Vector3(Lerp(a.x, b.x, fraction), Lerp(a.y, b.y, fraction), Lerp(a.z, b.z, fraction));
		}

		internal static Color Lerp(Color a, Color b, float fraction)
		{
			return new Color(Lerp(a.r, b.r, fraction), Lerp(a.g, b.g, fraction), Lerp(a.b, b.b, fraction), Lerp(a.a, b.a, fraction));
		}

		/// <summary>The short way from angle <paramref name="from"/> to angle <paramref name="to"/>, in -180..180.</summary>
		internal static float DeltaAngle(float from, float to)
		{
			float delta = (to - from) % 360f;
			if (delta > 180f)
				delta -= 360f;
			else if (delta < -180f)
				delta += 360f;
			return delta;
		}

		internal static float Snap(float value, bool snapping)
		{
			return snapping ? Mathf.Round(value) : value;
		}

		/// <summary>Offsets of a shake: from zero, <paramref name="vibrato"/> swings a second, each turned about
		/// 180 degrees (give or take <paramref name="randomness"/>) from the last and weaker, back to zero.</summary>
		internal static Vector3[] ShakePath(float duration, Vector3 strength, int vibrato, float randomness)
		{
			int count = Math.Max(2, (int)(vibrato * duration));
			var path = new Vector3[count + 1];
			float angle = UnityEngine.Random.Range(0f, 360f);
			for (int i = 1; i < count; i++)
			{
				float decay = 1f - (float)i / count;
				float radians = angle * Mathf.Deg2Rad;
				var direction = new Vector3(Mathf.Cos(radians), Mathf.Sin(radians), i % 2 == 1 ? 1f : -1f);
				path[i] = Vector3.Scale(strength, direction) * decay;
				angle += 180f + UnityEngine.Random.Range(-randomness, randomness);
			}
			return path;
		}

		/// <summary>Offsets of a punch: out to <paramref name="punch"/>, back past zero by
		/// <paramref name="elasticity"/> of the swing, <paramref name="vibrato"/> swings growing weaker, back to zero.</summary>
		internal static Vector3[] PunchPath(Vector3 punch, int vibrato, float elasticity)
		{
			int count = Math.Max(1, vibrato);
			var path = new Vector3[count + 2];
			for (int i = 1; i <= count; i++)
			{
				float amplitude = 1f - (float)(i - 1) / count;
				path[i] = punch * (i % 2 == 1 ? amplitude : -amplitude * elasticity);
			}
			return path;
		}

		/// <summary>The point a fraction of the way along the path (clamped to its ends).</summary>
		internal static Vector3 PathAt(Vector3[] path, float fraction)
		{
			float f = Mathf.Clamp01(fraction) * (path.Length - 1);
			int i = (int)f;
			if (i >= path.Length - 1)
				return path[path.Length - 1];
			return Vector3.LerpUnclamped(path[i], path[i + 1], f - i);
		}
	}
}
