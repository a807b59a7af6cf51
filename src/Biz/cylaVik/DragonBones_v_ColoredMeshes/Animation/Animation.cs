/*
 * Drives the animation states of one armature, grouped into the layers held in _animationLayer.
 * GotoAndPlay finds an AnimationData by name and fades out existing states according to the
 * fade-out mode. It then borrows a pooled AnimationState, fades it in and repeats the call on
 * child armatures in the slots. AdvanceTime advances every state once per call and returns
 * finished states to the pool. It then blends the per-bone transforms of the states by weight into
 * each bone's tween values, with lower layers getting only the weight that higher layers leave.
 * OnComplete fires once each time everything becomes complete.
 */
using System;
using System.Collections.Generic;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Display;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Armatures;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Objects;
using UnityEngine;

namespace Biz.cylaVik.DragonBones_v_ColoredMeshes.Animation
{
	/// <summary>
	/// Animation roughly manages all animation states belong to an armature.
	/// One animation state manages a group of TimelineState.
	/// </summary>
	public class Animation
	{
		/// <summary>
		/// None fade out. 
		/// Single animation, or precise control is required.
		/// </summary>
		public const string NONE = "none";
		/// <summary>
		/// Fade out the animation states of the same layer. 
		/// Mutually exclusive between different layers animation.
		/// </summary>
		public const string SAME_LAYER = "sameLayer";
		/// <summary>
		/// Fade out the animation states of the same animation group. 
		/// Mutually exclusive between different group animation.
		/// </summary>
		public const string SAME_GROUP = "sameGroup";
		/// <summary>
		/// Fade out the animation state of the same layer and the same animation group. 
		/// Interchangeable between different layers and group animation.
		/// </summary>
		public const string SAME_LAYER_AND_GROUP = "sameLayerAndGroup";
		/// <summary>
		/// Fade out all animation states.
		/// </summary>
		public const string ALL = "all";

		/// <summary>
		/// GotoAndPlay copies this onto each new state, so changing it does not affect states that
		/// are already running.
		/// </summary>
		public bool TweenEnabled;
		/// <summary>
		/// @private
		/// </summary>
		public List<List<AnimationState>> _animationLayer;
		private Armature _armature;
		/// <summary>
		/// Maintained by setActive; IsPlaying needs both this flag and _isPlaying.
		/// </summary>
		private bool _isActive;
		/// <summary>
		/// @private
		/// </summary>
		public AnimationState _lastAnimationState;
		private bool _isPlaying;
		/// <summary>
		/// Defaults to an empty delegate so it can be invoked with no subscriber;
		/// DispatchOnCompleteIfNeed still checks for null in case it is assigned null.
		/// </summary>
		public Action OnComplete = () => {};
		/// <summary>
		/// Remembers whether the last check saw IsComplete true, so OnComplete fires only on the
		/// transition and not on every frame.
		/// </summary>
		private bool _lastIsComplete;
		private float _timeScale = 1;

		private List<AnimationData> _animationDataList;

		public Animation(Armature armature)
		{
			_armature = armature;
			
			_animationLayer = new List<List<AnimationState>>();
			_isPlaying = false;
			_isActive = false;
			TweenEnabled = true;
		}
		
		public AnimationState LastAnimationState
		{
			get
			{
				return _lastAnimationState;
			}
		}
		
		public bool IsPlaying
		{
			get
			{
				return _isPlaying && _isActive;
			}
		}
		
		public bool IsComplete
		{
			get
			{
				// The animation counts as complete only when a state has been started and the
				// latest state, plus every state on every layer, reports complete. Before any
				// state exists it is false.
				if(_lastAnimationState != null)
				{
					if(!_lastAnimationState.IsComplete)
					{
						return false;
					}
					int i = _animationLayer.Count;
					while(i-- > 0)
					{
						List<AnimationState> animationStates = _animationLayer[i];
						int j = animationStates.Count;
						while(j-- > 0)
						{
							if(!animationStates[j].IsComplete)
							{
								return false;
							}
						}
					}
					return true;
				}
				return false;
			}
		}
		
		public List<AnimationData> AnimationDataList
		{
			get
			{
				return _animationDataList;
			}
			set
			{
				_animationDataList = value;
			}
		}

		public float TimeScale
		{
			get
			{
				return _timeScale;
			}
			set
			{
				// Negative scales are clamped to 0, which freezes playback because AdvanceTime
				// multiplies passedTime by this value.
				if(value < 0)
				{
					value = 0;
				}
				_timeScale = value;
			}
		}

		public AnimationState GotoAndPlay(string animationName, float fadeInTime = -1, float duration = -1, float loop = Single.NaN, uint layer = 0, string group = null, string fadeOutMode = SAME_LAYER_AND_GROUP, bool displayControl = true, bool pauseFadeOut = true, bool pauseFadeIn = true)
		{
			if(_animationDataList == null) {
				return null;
			}
			// The search runs from the end, so with duplicate names the last match wins. An
			// unknown name falls back to the first animation, and an empty list returns null.
			int i = _animationDataList.Count;
			AnimationData animationData = null;
			while(i-- > 0)
			{
				if(_animationDataList[i].Name == animationName)
				{
					animationData = _animationDataList[i];
					break;
				}
			}
			if(animationData == null)
			{
				if(_animationDataList.Count > 0)
				{
					animationData = _animationDataList[0];
				}
				else{
					return null;
				}
			}

			_isPlaying = true;
			// Fade-in falls back to the data's own value, or to 0.3 when that is negative too:
			// fadeInTime -1 with data -1 gives 0.3.
			fadeInTime = fadeInTime < 0?(animationData.FadeInTime < 0?0.3f:animationData.FadeInTime):fadeInTime;
			float animationTimeScale;
			if(duration < 0)
			{
				animationTimeScale = animationData.Scale < 0 ? 1 : animationData.Scale;
			}
			else
			{
				// A requested duration rescales speed: a 2-second animation asked to last 4
				// seconds gives 2 here, and fadeIn then receives 1 / 2 = 0.5.
				animationTimeScale = duration/animationData.Duration;
			}

			// NaN marks a loop value that was not given, because any number, including 0, is a
			// valid loop value. The value is cast to int when it is passed on.
			loop = Single.IsNaN(loop) ? animationData.Loop : loop;

			// A layer past the end becomes a new layer at index Count: asking for layer 5 with two
			// layers creates and uses layer 2.
			layer = addLayer(layer);
			
			AnimationState animationState;
			List<AnimationState> animationStates;
			// Existing states fade out over the new state's fade-in time so the crossfade lines
			// up. Unrecognised mode strings take the SAME_LAYER_AND_GROUP branch.
			switch(fadeOutMode)
			{
				case NONE:
				break;
				case SAME_LAYER:
				animationStates = _animationLayer[(int)layer];
				i = animationStates.Count;
				while(i-- > 0)
				{
					animationState = animationStates[i];
					animationState.FadeOut(fadeInTime, pauseFadeOut);
				}
				break;
				case SAME_GROUP:
				i = _animationLayer.Count;
				while(i-- > 0)
				{
					animationStates = _animationLayer[i];
					int j = animationStates.Count;
					while(j-- > 0)
					{
						animationState = animationStates[j];
						// Groups are compared as strings, so a null group matches every state that
						// was started without a group.
						if(animationState.Group == group)
						{
							animationState.FadeOut(fadeInTime, pauseFadeOut);
						}
					}
				}
				break;
				case ALL:
				i = _animationLayer.Count;
				while(i-- > 0)
				{
					animationStates = _animationLayer[i];
					int j = animationStates.Count;
					while(j-- > 0)
					{
						animationState = animationStates[j];
						animationState.FadeOut(fadeInTime, pauseFadeOut);
					}
				}
				break;
				case SAME_LAYER_AND_GROUP:
				default:
				animationStates = _animationLayer[(int)layer];
				i = animationStates.Count;
				while(i-- > 0)
				{
					animationState = animationStates[i];
					if(animationState.Group == group)
					{
						animationState.FadeOut(fadeInTime, pauseFadeOut);
					}
				}
				
				break;
			}
			
			// States come from a pool and go back to it in removeState. Group and TweenEnabled are
			// set before fadeIn runs.
			_lastAnimationState = AnimationState.borrowObject();
			_lastAnimationState.Group = group;
			_lastAnimationState.TweenEnabled = TweenEnabled;
			_lastAnimationState.fadeIn(_armature, animationData, fadeInTime, 1 / animationTimeScale, (int)loop, layer, displayControl, pauseFadeIn);
			addState(_lastAnimationState);

			// Child armatures restart the same animation name with the same fade and duration, but
			// with their own default loop, layer 0 and no group.
			foreach(Slot childSlot in _armature.Slots)
			{
				foreach(ISlotDisplay slotDisplay in childSlot.ContainerDisplay.SlotDisplays)
				{
					if (slotDisplay.IsChildArmature)
					{
						slotDisplay.ChildArmature.Animation.GotoAndPlay(animationName, 
							fadeInTime, 
							duration, 
							Single.NaN, 
							0, 
							null, 
							Animation.SAME_LAYER_AND_GROUP,
							true,
							true,
							true);
					}
				} 
			}
			
			_lastAnimationState.AdvanceTime(0);
			
			return _lastAnimationState;
		}
		
		public void Play()
		{
			if(_animationDataList == null || _animationDataList.Count == 0)
			{
				return;
			}
			// With no state yet, this starts the first animation. If playback was stopped, it only
			// resumes. If already playing, it starts the last state's animation again through
			// GotoAndPlay.
			if(_lastAnimationState == null)
			{
				GotoAndPlay(_animationDataList[0].Name, -1, -1, Single.NaN, 0, null, Animation.SAME_LAYER_AND_GROUP, true, true, true);
			}
			else if(!_isPlaying)
			{
				_isPlaying = true;
			}
			else
			{
				GotoAndPlay(_lastAnimationState.Name, -1, -1, Single.NaN, 0, null, Animation.SAME_LAYER_AND_GROUP, true, true, true);
			}
		}
		
		public void Stop()
		{
			_isPlaying = false;
		}
		
		public AnimationState getState(string name, uint layer = 0)
		{
			int i = _animationLayer.Count;
			if(i == 0)
			{
				return null;
			}
			// A layer past the end is clamped to the top layer instead of returning null.
			if(layer >= i)
			{
				layer = (uint)(i - 1);
			}
			
			List<AnimationState> animationStates = _animationLayer[(int)layer];
			if(animationStates == null)
			{
				return null;
			}
			i = animationStates.Count;
			while(i-- > 0)
			{
				if(animationStates[i].Name == name)
				{
					return animationStates[i];
				}
			}
			
			return null;
		}
		
		public bool HasAnimation(string animationName)
		{
			int i = _animationDataList.Count;
			while(i-- > 0)
			{
				if(_animationDataList[i].Name == animationName)
				{
					return true;
				}
			}
			return false;
		}
		public void AdvanceTime(float passedTime)
		{
			passedTime *= _timeScale;
			
			// Bones are visited from last to first. States are advanced and removed only while
			// visiting the first bone (index len), so each state advances once per call. With no
			// bones, no state advances.
			int bonesCount = _armature.Bones.Count;
			int i = bonesCount;
			int layerCount = -1;
			int stateCount = 0;
			int len = bonesCount - 1;
			
			while(i-- > 0)
			{
				Bone bone = _armature.Bones[i];
				string boneName = bone.Name;
				
				float weigthLeft = 1;
				
				float x = 0;
				float y = 0;
				float skewX = 0;
				float skewY = 0;
				float scaleX = 0;
				float scaleY = 0;
				float pivotX = 0;
				float pivotY = 0;
				
				layerCount = _animationLayer.Count;
				while(layerCount-- > 0)
				{
					float weight = 0;
					
					List<AnimationState> animationStateList = _animationLayer[layerCount];
					stateCount = animationStateList.Count;
					for(int ii = 0; ii < stateCount; ii++)
					{
						AnimationState animationState = animationStateList[ii];

						if(i == len && animationState.AdvanceTime (passedTime))
						{
							removeState(animationState);
							// removeState deletes from this same list, so ii and stateCount step
							// back to keep the loop on the element that moved into this slot.
							ii--;
							stateCount--;
							continue;
						}
						
						TimelineState timelineState = animationState._timelineStates[boneName];
						if(timelineState == null || !timelineState.TweenActive)
						{
							continue;
						}

						// A state's share is its fade weight times its own weight times what the
						// higher layers left.
						float tweenWeight = animationState._fadeWeight * animationState.Weight * weigthLeft;
						DBTransform transform = timelineState.Transform;
						Com.Viperstudio.Geom.Point pivot = timelineState.Pivot;
						x += transform.X * tweenWeight;
						y += transform.Y * tweenWeight;
						skewX += transform.SkewX * tweenWeight;
						skewY += transform.SkewY * tweenWeight;
						scaleX += transform.ScaleX * tweenWeight;
						scaleY += transform.ScaleY * tweenWeight;
						pivotX += pivot.X * tweenWeight;
						pivotY += pivot.Y * tweenWeight;
						weight += tweenWeight;
					}

					// Once a layer's total reaches what is left, lower layers get nothing;
					// otherwise the remainder carries down. With layers at 0.6 and 0.5, the top
					// layer takes 0.6 and leaves 0.4; the next layer uses 0.5 × 0.4 = 0.2 and
					// leaves 0.2.
					if(weight >= weigthLeft)
					{
						break;
					}
					else
					{
						weigthLeft -= weight;
					}
				}
				// A bone that no state touches gets all-zero tween values here, including scale.
				DBTransform tweenTransform = new DBTransform();
				tweenTransform.X = x;
				tweenTransform.Y = y;
				tweenTransform.SkewX = skewX;
				tweenTransform.SkewY = skewY;
				tweenTransform.ScaleX = scaleX;
				tweenTransform.ScaleY = scaleY;
				bone.TransformTween = tweenTransform;
				bone.TweenPivot = new Com.Viperstudio.Geom.Point(pivotX, pivotY);
			}
			
			DispatchOnCompleteIfNeed();
		}
		
		private void DispatchOnCompleteIfNeed()
		{
			if(!_lastIsComplete)
			{
				if(IsComplete)
				{
					_lastIsComplete = true;
					if(OnComplete != null)
					{
						OnComplete();
					}
				}
			}
			else
			{
				if(!IsComplete)
				{
					_lastIsComplete = false;
				}
			}
		}
		
		public void setActive(AnimationState animationState, bool active)
		{
			// Turning on takes effect at once; turning off only clears _isActive when no state on
			// any layer is still playing.
			if(active)
			{
				_isActive = true;
			}
			else
			{
				int i = _animationLayer.Count;
				while(i-- > 0)
				{
					List<AnimationState> animationStates = _animationLayer[i];
					int j = animationStates.Count;
					while (j-- > 0)
					{
						if(animationStates[j].IsPlaying)
						{
							return;
						}
					}
				}
				_isActive = false;
			}
		}
		
		private uint addLayer(uint layer)
		{
			if(layer >= _animationLayer.Count)
			{
				layer = (uint)_animationLayer.Count;
				_animationLayer.Add(new List<AnimationState>());
			}
			return layer;
		}
		
		private void addState(AnimationState animationState)
		{
			List<AnimationState> animationStates = _animationLayer[(int)animationState.Layer];
			animationStates.Add(animationState);
		}

		private void removeState(AnimationState animationState)
		{
			int layer = (int)animationState.Layer;
			List<AnimationState> animationStates = _animationLayer[layer];
			animationStates.RemoveAt(animationStates.IndexOf(animationState));
			AnimationState.returnObject(animationState);
			
			// Only an empty top layer is dropped. Empty layers below it stay, so the layer indices
			// of other states keep pointing at the right list.
			if(animationStates.Count == 0 && layer == _animationLayer.Count - 1)
			{
				_animationLayer.RemoveAt(_animationLayer.Count - 1);
			}
		}
	}
}
