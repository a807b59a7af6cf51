using System;
using System.Collections.Generic;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Armatures;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Objects;

namespace Biz.cylaVik.DragonBones_v_ColoredMeshes.Animation
{
	/// <summary>
	/// One playing animation of an armature: its play head, loop count and fade weight, and a
	/// TimelineState for each bone the animation moves.
	/// </summary>
	public class AnimationState
	{
		private static readonly List<AnimationState> _pool = new List<AnimationState>();

		public static AnimationState borrowObject()
		{
			if(_pool.Count == 0)
			{
				return new AnimationState();
			}
			AnimationState animationState = _pool[_pool.Count - 1];
			_pool.RemoveAt(_pool.Count - 1);
			return animationState;
		}

		public static void returnObject(AnimationState animationState)
		{
			animationState.clear();
			if(!_pool.Contains(animationState))
			{
				_pool.Add(animationState);
			}
		}

		/// <summary>
		/// Timeline states by bone name. A bone with no timeline gives null.
		/// </summary>
		public TimelineStates _timelineStates = new TimelineStates();
		/// <summary>
		/// 0 to 1; rises over the fade-in time and falls over the fade-out time.
		/// </summary>
		public float _fadeWeight;

		private Armature _armature;
		private AnimationData _animationData;
		private float _timeScale;
		private int _loop;
		private bool _isPlaying;
		private bool _isComplete;
		private float _currentTime;
		private bool _isFadeIn;
		private bool _isFadeOut;
		private float _fadeTime;
		private float _fadeElapsed;
		private float _fadeOutBeginWeight;
		private bool _pauseBeforeFadeInComplete;
		private bool _pauseFadeOut;

		public AnimationState()
		{
			Weight = 1;
		}

		public string Name
		{
			get
			{
				return _animationData == null ? null : _animationData.Name;
			}
		}

		public string Group { get; set; }
		public bool TweenEnabled { get; set; }
		public uint Layer { get; private set; }
		public float Weight { get; set; }
		/// <summary>
		/// Whether key frames switch the displays of their bone's slots.
		/// </summary>
		public bool DisplayControl { get; private set; }

		/// <summary>
		/// True once every loop has been played. A state that repeats forever never completes.
		/// </summary>
		public bool IsComplete
		{
			get
			{
				return _isComplete;
			}
		}

		public bool IsPlaying
		{
			get
			{
				return _isPlaying && !_isComplete;
			}
		}

		/// <summary>
		/// Seconds one play takes at this state's speed.
		/// </summary>
		public float TotalTime
		{
			get
			{
				return _timeScale > 0 ? _animationData.Duration / _timeScale : 0;
			}
		}

		/// <summary>
		/// Seconds played since the play head started, counting every loop.
		/// </summary>
		public float CurrentTime
		{
			get
			{
				return _currentTime;
			}
		}

		/// <param name="timeScale">Play speed: 2 plays one loop in half the animation's duration.</param>
		/// <param name="loop">Number of plays; 0 or less repeats forever.</param>
		/// <param name="pauseBeforeFadeInComplete">Holds the play head on the first frame until the fade-in ends.</param>
		public void fadeIn(Armature armature, AnimationData animationData, float fadeInTime, float timeScale, int loop, uint layer, bool displayControl, bool pauseBeforeFadeInComplete)
		{
			_armature = armature;
			_animationData = animationData;
			_timeScale = timeScale;
			_loop = loop;
			Layer = layer;
			DisplayControl = displayControl;
			_pauseBeforeFadeInComplete = pauseBeforeFadeInComplete;

			_currentTime = 0;
			_isComplete = false;
			_isPlaying = true;
			_isFadeOut = false;
			_isFadeIn = true;
			_fadeTime = fadeInTime;
			_fadeElapsed = 0;
			_fadeWeight = fadeInTime > 0 ? 0 : 1;

			foreach(TransformTimeline timeline in animationData.Timelines.Values)
			{
				Bone bone = armature.GetBone(timeline.Name);
				if(bone != null)
				{
					TimelineState timelineState = new TimelineState();
					timelineState.FadeIn(bone, this, timeline);
					_timelineStates[timeline.Name] = timelineState;
				}
			}

			_armature.Animation.setActive(this, true);
		}

		/// <summary>
		/// Lowers the weight from its current value to 0 over fadeOutTime; the state is then done.
		/// </summary>
		/// <param name="pause">Holds the play head while fading.</param>
		public void FadeOut(float fadeOutTime, bool pause)
		{
			if(_isFadeOut)
			{
				return;
			}
			_isFadeIn = false;
			_isFadeOut = true;
			_fadeTime = fadeOutTime;
			_fadeElapsed = 0;
			_fadeOutBeginWeight = _fadeWeight;
			_pauseFadeOut = pause;
		}

		/// <summary>
		/// Moves the fade and the play head, then updates the timeline states. Returns true when a
		/// fade-out has ended and the state should be removed.
		/// </summary>
		public bool AdvanceTime(float passedTime)
		{
			bool playHeadMoves = _isPlaying && !_isComplete;
			if(_isFadeOut)
			{
				_fadeElapsed += passedTime;
				_fadeWeight = _fadeTime > 0 ? _fadeOutBeginWeight * (1 - Math.Min(1, _fadeElapsed / _fadeTime)) : 0;
				if(_fadeWeight <= 0)
				{
					return true;
				}
				playHeadMoves &= !_pauseFadeOut;
			}
			else if(_isFadeIn)
			{
				_fadeElapsed += passedTime;
				_fadeWeight = _fadeTime > 0 ? Math.Min(1, _fadeElapsed / _fadeTime) : 1;
				if(_fadeWeight >= 1)
				{
					_isFadeIn = false;
				}
				else
				{
					playHeadMoves &= !_pauseBeforeFadeInComplete;
				}
			}

			bool completedNow = false;
			if(playHeadMoves && passedTime > 0)
			{
				_currentTime += passedTime;
				if(_loop > 0 && _currentTime >= TotalTime * _loop)
				{
					_currentTime = TotalTime * _loop;
					_isComplete = true;
					completedNow = true;
				}
			}

			// Position inside the current loop, in the animation's own seconds. A complete state
			// rests on its last frame.
			float duration = _animationData.Duration;
			float position;
			if(duration <= 0)
			{
				position = 0;
			}
			else if(_isComplete)
			{
				position = duration;
			}
			else
			{
				position = (_currentTime * _timeScale) % duration;
			}
			foreach(TimelineState timelineState in _timelineStates.Values)
			{
				timelineState.Update(position);
			}

			if(completedNow)
			{
				_armature.Animation.setActive(this, false);
			}
			return false;
		}

		private void clear()
		{
			_timelineStates.Clear();
			_armature = null;
			_animationData = null;
			_isPlaying = false;
			_isComplete = false;
			_isFadeIn = false;
			_isFadeOut = false;
			_fadeWeight = 0;
			_currentTime = 0;
			Group = null;
			Weight = 1;
		}

		/// <summary>
		/// A dictionary whose lookup gives null for a missing bone instead of throwing.
		/// </summary>
		public class TimelineStates : Dictionary<string, TimelineState>
		{
			public new TimelineState this[string boneName]
			{
				get
				{
					TimelineState timelineState;
					return TryGetValue(boneName, out timelineState) ? timelineState : null;
				}
				set
				{
					base[boneName] = value;
				}
			}
		}
	}
}
