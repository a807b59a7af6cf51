/*
 * Plays a coloured splash bone animation 0.3 s after Play is called, then invokes an optional
 * callback when the animation completes. While the splash plays, its armature is kept in a list
 * shared with the caller. The completion handler removes it from that list, unregisters it from
 * the world clock and destroys it. The base colour, and for TubTime and Puzzle the drop slots too,
 * are tinted from ActivitiesSet.CurrentMiniGame and, for Clay, from the letter.
 */
using System;
using Biz.cylaVik.DragonBones_v_ColoredMeshes;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Animation;
using static Biz.cylaVik.DragonBones_v_ColoredMeshes.Animation.WorldClock;
using Velterel.Constants;
using Velterel.Model;
using Velterel.Utils;
using Velterel.View.Utils;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace Velterel.View.OutroManagers
{
	public class TypicalSplashManager
	{
		private Transform _rootTransform;
		private MonoBehaviour _monoBehaviour;
		
		private string _letterOrName;
		/// <summary>
		/// Holds only the most recent splash. The completion handler acts on this field, so a
		/// second splash started before the first completes leaves the handler working on the newer
		/// armature.
		/// </summary>
		private Armature _armature;
		private Action _onFinish;
		
		/// <summary>
		/// The constructor replaces this with the caller's list, so additions and removals made
		/// here are visible to the caller.
		/// </summary>
		private List<Armature> _armatures = new List<Armature>();

		
		public TypicalSplashManager(Transform rootTransform, List<Armature> armatures, MonoBehaviour monoBehaviour)
		{
			_rootTransform = rootTransform;
			_armatures = armatures;
			_monoBehaviour = monoBehaviour;
		}


		public void Play(string letterOrName, Action OnFinish = null)
		{
			_letterOrName = letterOrName;
			_onFinish = OnFinish;
			_monoBehaviour.StartCoroutine(StartSplashCoroutine());
		}


		private void StartSplash()
		{
			_armature = ViewUtil.CreateMeshedBoneAnimation(BoneAnimations.OutroDirectory + "Splash/", 
				BoneAnimations.Names.OutroSplash, false, false);
			_armature.Display.UnityTransform.SetParent(_rootTransform, false);
			_armature.Display.UnityTransform.localPosition = new Vector3(1, 0, -2);
			_armatures.Add(_armature);

			SetSplashColor();

			string animationName = BoneAnimations.MetaData.GetFor(
				BoneAnimations.Names.OutroSplash).BaseAnimationName;
			// Jumps to the first frame before playing the base animation named in the OutroSplash
			// metadata.
			_armature.GoFirstFrame(animationName);
			_armature.Animation.GotoAndPlay(animationName);
			_armature.Animation.OnComplete = AnimationCompleteHandler;
		}


		private void SetSplashColor()
		{
			MiniGame miniGame = ActivitiesSet.CurrentMiniGame;

			SetMainSplashColor(miniGame);

			// Drop slots are recoloured only for TubTime and Puzzle. Other games get only the base
			// colour change.
			if (miniGame == MiniGame.TubTime || miniGame == MiniGame.Puzzle)
				SetDotsSplashColor(miniGame);
		}


		private void SetMainSplashColor(MiniGame miniGame)
		{
			if (miniGame == MiniGame.TubTime)
				_armature.ChangeBaseColor(ColorUtil.FromHex("3fcff4"));
			else if (miniGame == MiniGame.Clay)
			{
				// The comparison is case-sensitive. For Clay, "R" gives blue but "r" falls through
				// to orange.
				if (_letterOrName.Equals("J") || _letterOrName.Equals("V"))
					_armature.ChangeBaseColor(ColorUtil.FromHex("12cf57"));		// Green
				else if (_letterOrName.Equals("R") || _letterOrName.Equals("F"))
					_armature.ChangeBaseColor(ColorUtil.FromHex("3fcff4"));		// Blue
				else
					_armature.ChangeBaseColor(ColorUtil.FromHex("f95e26"));		// Orange
			}
			else
				_armature.ChangeBaseColor(ColorUtil.FromHex("fee101"));
		}


		private void SetDotsSplashColor(MiniGame miniGame)
		{
			string[] _upperGreenDrops = new string[] 
			{ 
				"green_drop_2_0", "green_drop_3_0", 
				"green_drop_1_0", "green_drop_0_0", "green_drop" 
			};
			string[] _middleGreenDrops = new string[] 
			{ 
				"green_drop_8", "green_drop_6", 
				"green_drop_4", "green_drop_2", "green_drop_0" 
			};
			string[] _lowerGreenDrops = new string[] 
			{ 
				"green_drop_1", "green_drop_3", 
				"green_drop_7", "green_drop_9", "green_drop_5" 
			};		
			string[] _upperBlueDrops = new string[] 
			{ 
				"blue_drop",    "blue_drop_0_0", "blue_drop_1_0", 
				"blue_drop_2_0", "blue_drop_3_0" 
			};
			string[] _middleBlueDrops = new string[] 
			{ 
				"blue_drop_2", "blue_drop_5",  "blue_drop_8", 
				"blue_drop_8", "blue_drop_14" 
			};
			string[] _lowerBlueDrops = new string[] 
			{ 
				"blue_drop_1", "blue_drop_4", "blue_drop_13", 
				"blue_drop_7", "blue_drop_10" 
			};
			
			// TubTime tints only the three green drop groups and leaves the blue slots unchanged.
			// The other branch, reached only for Puzzle, colours all six groups with green, orange
			// and blue.
			if (miniGame == MiniGame.TubTime)
			{
				Color green = ColorUtil.FromHex("12cf57");
				SetDotsColor(_upperGreenDrops, green);
				SetDotsColor(_middleGreenDrops, green);
				SetDotsColor(_lowerGreenDrops, green);
			}
			else
			{
				// Green = 12CF57, Orange = F95E26, Blue = 3FCFF4 
				Color green = ColorUtil.FromHex("12cf57");
				Color orange = ColorUtil.FromHex("f95e26");
				Color blue = ColorUtil.FromHex("3fcff4");
				SetDotsColor(_upperGreenDrops, green);
				SetDotsColor(_middleGreenDrops, green);
				SetDotsColor(_lowerGreenDrops, orange);
				SetDotsColor(_upperBlueDrops, blue);
				SetDotsColor(_middleBlueDrops, orange);
				SetDotsColor(_lowerBlueDrops, blue);
			}
		}


		private void SetDotsColor(string[] drops, Color color)
		{
			for (int i = 0; i < drops.Length; ++i)
			{
				// Looks up each slot by name in the current armature and changes its base colour.
				_armature.GetSlot(drops[i]).ChangeBaseColor(color);
			}
		}


		private void AnimationCompleteHandler()
		{
			// The armature is removed from the shared list and the world clock and its GameObject
			// is destroyed before the callback runs.
			_armatures.Remove(_armature);
			WorldClock.Clock.Remove(_armature);
			UnityEngine.Object.Destroy(_armature.Display.UnityTransform.gameObject);

			// _onFinish can be null, since Play defaults it.
			CallbackUtil.CallIfNotNull(_onFinish);
		}


		private IEnumerator StartSplashCoroutine()
		{
			// Play returns immediately. Nothing is created until this 0.3 s wait ends.
			yield return new WaitForSeconds(0.3f);
			StartSplash();
		}
	}
}
