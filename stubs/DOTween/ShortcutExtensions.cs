// Stand-in for DOTween's shortcut extensions (DO...) on Transform, CanvasGroup and Graphic. Each tween
// targets its receiver. Axis shortcuts (X, Y, Z) write only their axis and keep the others as they are.
// DOLocal... act on local values, DOMove and DORotate on world values.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		// ---- Transform: scale ----

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				var start = target.localScale;
				return e => target.localScale = TweenMath.Lerp(start, endValue, e);
			});
		}

		/// <summary>Scales all three axes to <paramref name="endValue"/>.</summary>
		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tweener DOScaleX(this Transform target, float endValue, float duration)
		{
			return AxisTween(target, duration, () => target.localScale, v => target.localScale = v, 0, endValue, false);
		}

		public static Tweener DOScaleY(this Transform target, float endValue, float duration)
		{
			return AxisTween(target, duration, () => target.localScale, v => target.localScale = v, 1, endValue, false);
		}

		// ---- Transform: position ----

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				var start = target.localPosition;
				return e => target.localPosition = TweenMath.Lerp(start, endValue, e);
			});
		}

		/// <param name="snapping">Rounds the value to whole units.</param>
		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return AxisTween(target, duration, () => target.localPosition, v => target.localPosition = v, 0, endValue, snapping);
		}

		/// <param name="snapping">Rounds the value to whole units.</param>
		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return AxisTween(target, duration, () => target.localPosition, v => target.localPosition = v, 1, endValue, snapping);
		}

		public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration)
		{
			return AxisTween(target, duration, () => target.localPosition, v => target.localPosition = v, 2, endValue, false);
		}

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				var start = target.position;
				return e => target.position = TweenMath.Lerp(start, endValue, e);
			});
		}

		public static Tweener DOMoveY(this Transform target, float endValue, float duration)
		{
			return AxisTween(target, duration, () => target.position, v => target.position = v, 1, endValue, false);
		}

		// ---- Transform: rotation ----

		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return RotateTween(target, endValue, duration, mode, true);
		}

		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return RotateTween(target, endValue, duration, mode, false);
		}

		// ---- Transform: shake and punch (they wobble around the start value and end on it) ----

		/// <summary>Shakes the local position on x and y by up to <paramref name="strength"/>.</summary>
		public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato, float randomness, bool snapping = false)
		{
			return DOShakePosition(target, duration, new Vector3(strength, strength, 0f), vibrato, randomness, snapping);
		}

		public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato, float randomness, bool snapping)
		{
			return new Tweener(target, duration, () =>
			{
				var start = target.localPosition;
				var path = TweenMath.ShakePath(duration, strength, vibrato, randomness);
				return e =>
				{
					var p = start + TweenMath.PathAt(path, e);
					target.localPosition = new Vector3(TweenMath.Snap(p.x, snapping), TweenMath.Snap(p.y, snapping), TweenMath.Snap(p.z, snapping));
				};
			});
		}

		/// <summary>Shakes the local rotation by up to <paramref name="strength"/> degrees on each axis.</summary>
		public static Tweener DOShakeRotation(this Transform target, float duration, float strength, int vibrato, float randomness)
		{
			return new Tweener(target, duration, () =>
			{
				var start = target.localRotation;
				var path = TweenMath.ShakePath(duration, new Vector3(strength, strength, strength), vibrato, randomness);
				return e => target.localRotation = start * Quaternion.Euler(TweenMath.PathAt(path, e));
			});
		}

		public static Tweener DOShakeScale(this Transform target, float duration, float strength, int vibrato, float randomness)
		{
			return new Tweener(target, duration, () =>
			{
				var start = target.localScale;
				var path = TweenMath.ShakePath(duration, new Vector3(strength, strength, strength), vibrato, randomness);
				return e => target.localScale = start + TweenMath.PathAt(path, e);
			});
		}

		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity)
		{
			return new Tweener(target, duration, () =>
			{
				var start = target.localScale;
				var path = TweenMath.PunchPath(punch, vibrato, elasticity);
				return e => target.localScale = start + TweenMath.PathAt(path, e);
			});
		}

		/// <summary>Punches the local rotation by <paramref name="punch"/> degrees.</summary>
		public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity)
		{
			return new Tweener(target, duration, () =>
			{
				var start = target.localRotation;
				var path = TweenMath.PunchPath(punch, vibrato, elasticity);
				return e => target.localRotation = start * Quaternion.Euler(TweenMath.PathAt(path, e));
			});
		}

		// ---- fades and colours ----

		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				float start = target.alpha;
				return e => target.alpha = TweenMath.Lerp(start, endValue, e);
			});
		}

		/// <summary>Tweens only the alpha of the graphic's colour.</summary>
		public static Tweener DOFade(this Graphic target, float endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				float start = target.color.a;
				return e =>
				{
					var c = target.color;
					c.a = TweenMath.Lerp(start, endValue, e);
					target.color = c;
				};
			});
		}

		public static Tweener DOColor(this Graphic target, Color endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				var start = target.color;
				return e => target.color = TweenMath.Lerp(start, endValue, e);
			});
		}

		// ---- control ----

		/// <summary>Kills, without completing them, the tweens playing on their own that target this
		/// component; tweens inside Sequences play on. Returns how many were killed.</summary>
		public static int DOKill(this Component target)
		{
			return TweenManager.KillByTarget(target);
		}

		// ---- helpers ----

		private static Tweener AxisTween(Transform target, float duration, Func<Vector3> get, Action<Vector3> set, int axis, float endValue, bool snapping)
		{
			return new Tweener(target, duration, () =>
			{
				float start = get()[axis];
				return e =>
				{
					var v = get();
					v[axis] = TweenMath.Snap(TweenMath.Lerp(start, endValue, e), snapping);
					set(v);
				};
			});
		}

		/// <summary>Fast and FastBeyond360 tween the Euler angles read at the start (Fast the short way
		/// to the end modulo 360); LocalAxisAdd turns the start rotation by a growing part of the end value.</summary>
		private static Tweener RotateTween(Transform target, Vector3 endValue, float duration, RotateMode mode, bool local)
		{
			return new Tweener(target, duration, () =>
			{
				if (mode == RotateMode.LocalAxisAdd)
				{
					var startRotation = local ? target.localRotation : target.rotation;
					return e =>
					{
						var r = startRotation * Quaternion.Euler(endValue * e);
						if (local)
							target.localRotation = r;
						else
							target.rotation = r;
					};
				}
				var start = local ? target.localEulerAngles : target.eulerAngles;
				var end = mode == RotateMode.Fast
					? start + new Vector3(TweenMath.DeltaAngle(start.x, endValue.x), TweenMath.DeltaAngle(start.y, endValue.y), TweenMath.DeltaAngle(start.z, endValue.z))
					: endValue;
				return e =>
				{
					var angles = TweenMath.Lerp(start, end, e);
					if (local)
						target.localEulerAngles = angles;
					else
						target.eulerAngles = angles;
				};
			});
		}
	}
}
