// Stand-in for DG.Tweening.DOTween: makes sequences and generic float tweens.
using System;

namespace DG.Tweening
{
	public static class DOTween
	{
		/// <summary>A new empty sequence; it plays from the next frame.</summary>
		public static Sequence Sequence()
		{
			return new Sequence();
		}

		/// <summary>Tweens a value reached through <paramref name="getter"/> and <paramref name="setter"/>.</summary>
		public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
		{
			return new Tweener(null, duration, () =>
			{
				float start = getter();
				return e => setter(TweenMath.Lerp(start, endValue, e));
			});
		}
	}
}
