// Stand-in for DOTween's tween manager: keeps the tweens playing on their own and advances them by
// Time.deltaTime from the Update of a hidden object, so the engine's frame loop drives them. The
// object is made with the first tween; when it is gone (Engine.Reset) the next tween makes a new one
// and the tweens of before are dropped.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	internal static class TweenManager
	{
		private static readonly List<Tween> _tweens = new List<Tween>();
		private static TweenDriver _driver;

		internal static void Add(Tween tween)
		{
			if (_driver == null)
			{
				_tweens.Clear();
				var host = new GameObject("[DOTween]");
				Object.DontDestroyOnLoad(host);
				_driver = host.AddComponent<TweenDriver>();
			}
			_tweens.Add(tween);
		}

		internal static void Remove(Tween tween)
		{
			_tweens.Remove(tween);
		}

		/// <summary>Plays each tween on for <paramref name="deltaTime"/> seconds; finished ones are dropped.
		/// A tween made meanwhile starts with the next frame.</summary>
		internal static void Update(float deltaTime)
		{
			foreach (var tween in _tweens.ToArray())
			{
				if (tween.killed || tween.isSequenced)
					continue;
				tween.elapsed += deltaTime;
				tween.Goto(tween.elapsed);
				if (tween.complete)
					tween.killed = true;
			}
			_tweens.RemoveAll(t => t.killed || t.isSequenced);
		}

		/// <summary>Kills, without completing, the tweens playing on their own with this target.</summary>
		internal static int KillByTarget(object target)
		{
			int count = 0;
			foreach (var tween in _tweens)
			{
				if (!tween.killed && !tween.isSequenced && ReferenceEquals(tween.target, target))
				{
					tween.killed = true;
					count++;
				}
			}
			return count;
		}
	}

	internal sealed class TweenDriver : MonoBehaviour
	{
		private void Update()
		{
			TweenManager.Update(Time.deltaTime);
		}
	}
}
