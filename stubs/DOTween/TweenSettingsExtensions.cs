// Stand-in for DOTween's settings and control extensions on tweens: SetEase, SetLoops, SetTarget,
// the callbacks, and Kill (safe on a null or finished tween).
namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.ease = ease;
			return t;
		}

		/// <summary>Plays the tween <paramref name="loops"/> times, restarting each time; -1 = forever.</summary>
		public static T SetLoops<T>(this T t, int loops) where T : Tween
		{
			t.loops = loops;
			return t;
		}

		public static T SetTarget<T>(this T t, object target) where T : Tween
		{
			t.target = target;
			return t;
		}

		/// <summary>Fired once, when the last loop ends.</summary>
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}

		/// <summary>Fired each time the tween has set its value.</summary>
		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onUpdate = action;
			return t;
		}

		/// <summary>Fired at the end of every loop, the last one too (before OnComplete).</summary>
		public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onStepComplete = action;
			return t;
		}

		/// <summary>Stops the tween. With <paramref name="complete"/> it first jumps to its end and fires its
		/// end callbacks, unless it loops forever. Does nothing on a null, killed or finished tween, or on
		/// one played by a Sequence.</summary>
		public static void Kill(this Tween t, bool complete = false)
		{
			if (t == null || t.killed || t.isSequenced)
				return;
			if (complete && t.loops >= 0)
				t.CompleteNow();
			t.killed = true;
		}
	}
}
