// Stand-in for DOTween's easing: the curve of each Ease value, from 0 at the start to 1 at the end.
using System;

namespace DG.Tweening
{
	internal static class EaseManager
	{
		/// <summary>Overshoot of Back and amplitude of Elastic.</summary>
		private const float Overshoot = 1.70158f;

		/// <summary>The eased fraction at <paramref name="time"/> seconds of <paramref name="duration"/> (greater than zero).</summary>
		internal static float Evaluate(Ease ease, float time, float duration)
		{
			float t = time / duration;
			switch (ease)
			{
				case Ease.InQuad:
					return t * t;
				case Ease.OutQuad:
					return -t * (t - 2f);
				case Ease.InOutQuad:
					return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
				case Ease.InCubic:
					return t * t * t;
				case Ease.InQuart:
					return t * t * t * t;
				case Ease.InExpo:
					return t == 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1f));
				case Ease.OutExpo:
					return t == 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
				case Ease.OutSine:
					return (float)Math.Sin(t * Math.PI / 2);
				case Ease.OutBack:
					float u = t - 1f;
					return u * u * ((Overshoot + 1f) * u + Overshoot) + 1f;
				case Ease.OutElastic:
					return OutElastic(time, duration);
				case Ease.InBounce:
					return 1f - OutBounce(1f - t);
				case Ease.OutBounce:
					return OutBounce(t);
				case Ease.OutFlash:
					return OutFlash(t);
				default:
					return t;
			}
		}

		private static float OutBounce(float t)
		{
			if (t < 1f / 2.75f)
				return 7.5625f * t * t;
			if (t < 2f / 2.75f)
			{
				t -= 1.5f / 2.75f;
				return 7.5625f * t * t + 0.75f;
			}
			if (t < 2.5f / 2.75f)
			{
				t -= 2.25f / 2.75f;
				return 7.5625f * t * t + 0.9375f;
			}
			t -= 2.625f / 2.75f;
			return 7.5625f * t * t + 0.984375f;
		}

		/// <summary>A decaying sine around the end value; the period is 0.3 of the duration.</summary>
		private static float OutElastic(float time, float duration)
		{
			float t = time / duration;
			if (t == 0f || t == 1f)
				return t;
			double period = duration * 0.3;
			double shift = period / (2 * Math.PI) * Math.Asin(1 / Overshoot);
			return (float)(Overshoot * Math.Pow(2, -10 * t) * Math.Sin((time - shift) * (2 * Math.PI) / period) + 1);
		}

		/// <summary>Flashes to the end value about <see cref="Overshoot"/> times, falling back toward the
		/// straight line in between, and ends on it.</summary>
		private static float OutFlash(float t)
		{
			return 1f - (1f - t) * Math.Abs((float)Math.Cos(Math.PI * Overshoot * t));
		}
	}
}
