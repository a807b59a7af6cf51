using System;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Armatures;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Objects;
using Com.Viperstudio.Geom;

namespace Biz.cylaVik.DragonBones_v_ColoredMeshes.Animation
{
	/// <summary>
	/// Plays one bone's key frames for an AnimationState. Transform holds the interpolated pose as
	/// an offset from the bone's setup pose, so that states can be summed by weight.
	/// </summary>
	public class TimelineState
	{
		/// <summary>
		/// False until the first update, and for a timeline with no key frames.
		/// </summary>
		public bool TweenActive;
		public DBTransform Transform = new DBTransform();
		public Point Pivot = new Point();

		private Bone _bone;
		private AnimationState _animationState;
		private TransformTimeline _timeline;
		private int _frameIndex;

		public void FadeIn(Bone bone, AnimationState animationState, TransformTimeline timeline)
		{
			_bone = bone;
			_animationState = animationState;
			_timeline = timeline;
			_frameIndex = -1;
			TweenActive = false;
		}

		/// <param name="position">Seconds from the animation's start, within one loop.</param>
		public void Update(float position)
		{
			int count = _timeline.Frames.Count;
			if(count == 0)
			{
				return;
			}
			int index = count - 1;
			while(index > 0 && _timeline.Frames[index].Position > position)
			{
				index--;
			}
			TransformFrame frame = _timeline.Frames[index];
			if(index != _frameIndex)
			{
				_frameIndex = index;
				if(_animationState.DisplayControl)
				{
					_bone.ChangeDisplay(frame.DisplayIndex);
				}
			}

			DBTransform from = frame.Transform;
			DBTransform origin = _bone.Origin;
			float progress = 0;
			TransformFrame next = index + 1 < count ? _timeline.Frames[index + 1] : null;
			if(next != null && _animationState.TweenEnabled && !Single.IsNaN(frame.TweenEasing) && frame.Duration > 0)
			{
				progress = Ease(Math.Min(1, (position - frame.Position) / frame.Duration), frame.TweenEasing);
			}
			DBTransform to = next != null ? next.Transform : from;

			Transform.X = from.X + (to.X - from.X) * progress - origin.X;
			Transform.Y = from.Y + (to.Y - from.Y) * progress - origin.Y;
			Transform.SkewX = WrapAngle(from.SkewX + WrapAngle(to.SkewX - from.SkewX) * progress - origin.SkewX);
			Transform.SkewY = WrapAngle(from.SkewY + WrapAngle(to.SkewY - from.SkewY) * progress - origin.SkewY);
			Transform.ScaleX = from.ScaleX + (to.ScaleX - from.ScaleX) * progress - origin.ScaleX;
			Transform.ScaleY = from.ScaleY + (to.ScaleY - from.ScaleY) * progress - origin.ScaleY;
			Point toPivot = next != null ? next.Pivot : frame.Pivot;
			Pivot.X = frame.Pivot.X + (toPivot.X - frame.Pivot.X) * progress;
			Pivot.Y = frame.Pivot.Y + (toPivot.Y - frame.Pivot.Y) * progress;
			TweenActive = true;
		}

		/// <summary>
		/// Easing 0 is linear; towards 1 it blends in an ease-out, towards -1 an ease-in.
		/// </summary>
		private static float Ease(float progress, float easing)
		{
			if(easing > 0)
			{
				return progress + (progress * (2 - progress) - progress) * Math.Min(1, easing);
			}
			if(easing < 0)
			{
				return progress + (progress * progress - progress) * Math.Min(1, -easing);
			}
			return progress;
		}

		/// <summary>
		/// Brings an angle in radians into -PI..PI, so rotations take the short way round.
		/// </summary>
		private static float WrapAngle(float angle)
		{
			while(angle > Math.PI)
			{
				angle -= 2 * (float)Math.PI;
			}
			while(angle < -Math.PI)
			{
				angle += 2 * (float)Math.PI;
			}
			return angle;
		}
	}
}
