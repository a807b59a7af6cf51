// Stand-in for DG.Tweening.Tween, Tweener and Sequence: tweens that play on the stand-in's simulated
// time. A tween plays from the frame after it is made, reads its start value when it starts, lands
// exactly on its end value and is dropped when done. A tween whose target was destroyed ends quietly.
using System;
using System.Collections.Generic;
using System.Linq;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public abstract class Tween
	{
		internal object target;
		internal Ease ease;
		/// <summary>Times the tween plays; -1 = forever.</summary>
		internal int loops = 1;
		internal TweenCallback onComplete;
		internal TweenCallback onUpdate;
		internal TweenCallback onStepComplete;
		/// <summary>Played by a Sequence rather than on its own.</summary>
		internal bool isSequenced;
		internal bool killed;
		internal bool started;
		internal bool complete;
		/// <summary>Seconds played so far, for a tween playing on its own.</summary>
		internal float elapsed;
		private int _completedLoops;

		/// <summary>Length of one loop in seconds.</summary>
		internal abstract float Duration { get; }

		internal float FullDuration
		{
			get { return loops < 0 ? float.PositiveInfinity : Duration * loops; }
		}

		internal bool TargetGone
		{
			get { return target is UnityEngine.Object o && o == null; }
		}

		/// <summary>Reads the start values.</summary>
		protected abstract void Startup();

		/// <summary>Shows the tween at <paramref name="position"/> seconds into a loop.</summary>
		protected abstract void Render(float position);

		/// <summary>Gets ready to play a loop again from its start.</summary>
		protected abstract void Rewind();

		/// <summary>Moves the tween to <paramref name="total"/> seconds after its start, all loops
		/// counted, firing the callbacks passed on the way.</summary>
		internal void Goto(float total)
		{
			if (killed || complete)
				return;
			if (TargetGone)
			{
				killed = true;
				return;
			}
			if (!started)
			{
				started = true;
				Startup();
			}
			float duration = Duration;
			int loop;
			float position;
			bool finished;
			if (duration <= 0f)
			{
				loop = Math.Max(loops, 1) - 1;
				position = duration;
				finished = loops >= 0;
			}
			else
			{
				loop = (int)(total / duration);
				position = total - loop * duration;
				finished = loops >= 0 && loop >= loops;
				if (finished)
				{
					loop = loops - 1;
					position = duration;
				}
			}
			while (_completedLoops < loop)
			{
				Render(duration);
				if (killed)
					return;
				onStepComplete?.Invoke();
				if (killed)
					return;
				_completedLoops++;
				Rewind();
			}
			Render(position);
			if (killed)
				return;
			onUpdate?.Invoke();
			if (killed)
				return;
			if (finished)
				Finish();
		}

		/// <summary>Jumps to the end of the last loop and fires the end callbacks.</summary>
		internal void CompleteNow()
		{
			if (killed || complete)
				return;
			if (TargetGone)
			{
				killed = true;
				return;
			}
			if (!started)
			{
				started = true;
				Startup();
			}
			Render(Duration);
			if (killed)
				return;
			onUpdate?.Invoke();
			if (!killed)
				Finish();
		}

		/// <summary>Puts a tween played by a Sequence back to its start for the Sequence's next loop.</summary>
		internal virtual void ResetForLoop()
		{
			complete = false;
			_completedLoops = 0;
		}

		private void Finish()
		{
			complete = true;
			onStepComplete?.Invoke();
			if (!killed)
				onComplete?.Invoke();
		}
	}

	/// <summary>A tween of one value from where it is at the start to an end value.</summary>
	public class Tweener : Tween
	{
		private readonly float _duration;
		private readonly Func<Action<float>> _startup;
		private Action<float> _apply;

		/// <param name="startup">Reads the start value when the tween starts and gives back what sets
		/// the value for an eased fraction (0 = start, 1 = end).</param>
		internal Tweener(object target, float duration, Func<Action<float>> startup)
		{
			this.target = target;
			_duration = duration;
			_startup = startup;
			ease = Ease.OutQuad;
			TweenManager.Add(this);
		}

		internal override float Duration
		{
			get { return _duration; }
		}

		protected override void Startup()
		{
			_apply = _startup();
		}

		protected override void Render(float position)
		{
			float fraction = position >= _duration ? 1f : position <= 0f ? 0f : EaseManager.Evaluate(ease, position, _duration);
			_apply(fraction);
		}

		protected override void Rewind()
		{
		}

		internal override void ResetForLoop()
		{
			base.ResetForLoop();
			_apply(0f);
		}
	}

	/// <summary>A timeline of tweens and callbacks placed at given times, played as one tween.</summary>
	public sealed class Sequence : Tween
	{
		private sealed class Item
		{
			public float at;
			public Tween tween;
			public TweenCallback callback;
			public bool fired;
		}

		private readonly List<Item> _items = new List<Item>();
		private Item[] _ordered;

		internal Sequence()
		{
			ease = Ease.Linear;
			TweenManager.Add(this);
		}

		/// <summary>The latest end of its tweens and callbacks.</summary>
		internal override float Duration
		{
			get
			{
				float duration = 0f;
				foreach (var item in _items)
				{
					duration = Math.Max(duration, item.at + (item.tween == null ? 0f : item.tween.FullDuration));
				}
				return duration;
			}
		}

		private Item[] Ordered
		{
			get { return _ordered ?? (_ordered = _items.OrderBy(i => i.at).ToArray()); }
		}

		/// <summary>Adds the tween at the current end of the sequence.</summary>
		public Sequence Append(Tween t)
		{
			return Insert(Duration, t);
		}

		/// <summary>Adds the tween at <paramref name="atPosition"/> seconds; the sequence plays it from now on
		/// (a nested tween cannot loop forever: it plays once).</summary>
		public Sequence Insert(float atPosition, Tween t)
		{
			if (t.loops < 0)
				t.loops = 1;
			t.isSequenced = true;
			TweenManager.Remove(t);
			_items.Add(new Item { at = atPosition, tween = t });
			_ordered = null;
			return this;
		}

		/// <summary>Adds a callback fired when the sequence reaches its current end.</summary>
		public Sequence AppendCallback(TweenCallback callback)
		{
			_items.Add(new Item { at = Duration, callback = callback });
			_ordered = null;
			return this;
		}

		protected override void Startup()
		{
		}

		/// <summary>Plays every item the (eased) playhead has reached, in order of their times.</summary>
		protected override void Render(float position)
		{
			float duration = Duration;
			float playhead = duration > 0f && ease != Ease.Linear && position < duration
				? EaseManager.Evaluate(ease, position, duration) * duration
				: position;
			foreach (var item in Ordered)
			{
				if (playhead < item.at)
					continue;
				if (item.callback != null)
				{
					if (!item.fired)
					{
						item.fired = true;
						item.callback();
					}
				}
				else
				{
					float full = item.tween.FullDuration;
					item.tween.Goto(playhead >= item.at + full ? full : playhead - item.at);
				}
				if (killed)
					return;
			}
		}

		/// <summary>Puts the started tweens back to their start values, latest first, and re-arms the callbacks.</summary>
		protected override void Rewind()
		{
			var ordered = Ordered;
			for (int i = ordered.Length - 1; i >= 0; i--)
			{
				var item = ordered[i];
				if (item.callback != null)
					item.fired = false;
				else if (item.tween.started && !item.tween.killed && !item.tween.TargetGone)
					item.tween.ResetForLoop();
			}
		}

		internal override void ResetForLoop()
		{
			base.ResetForLoop();
			Rewind();
		}
	}
}
