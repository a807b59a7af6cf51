/*
 * Builds the main menu's row of alphabet letters under a new container and animates it. The
 * container slides in from the left while each letter bobs up and down until the slide ends.
 * Callbacks from each LetterItem are routed to the public actions. CreateLetters must run before
 * StartAnimation, FinishAnimation, UpdatePurchaseState or the Transform properties, because it
 * creates the container and the items they use. The _animationCompleted flag links the two
 * animations: once set, every bobbing letter settles back to its resting height and stops.
 */
using System;
using System.Collections.Generic;
using Velterel.Constants;
using Velterel.Service;
using Velterel.View.MainMenuItems;
using DG.Tweening;
using UnityEngine;
using Velterel.Model;

namespace Velterel.View.MainMenuManagers
{
	public class RobotHandManager
	{
		/// <summary>
		/// Each letter takes a 2.5-unit slot, plus 0.4 of margin. For example, an alphabet of 26
		/// entries gives 65.4.
		/// </summary>
		public static float TotalWidth => 2.5f * Velterel.Constants.Config.Alphabet.Length + 0.4f;

		public System.Action OnAnimationCompleted = () => { };
		public System.Action<LetterItem> OnLetterTouched = letterItem => { };
		public System.Action<string> OnWantPlay = letter => { };
		public System.Action<string> OnWantDraw = letter => { };

		public UnityEngine.Transform TransformLettersContainer => this._transformContainer;
		public UnityEngine.Transform TransformNameLetter => this._transformNameLetter;
		public UnityEngine.Transform TransformFirstLetter => this._transformFirstLetter;
		public UnityEngine.Transform TransformLastLetter => this._transformLastLetter;

		private UnityEngine.Transform _transformRoot;
		private UnityEngine.Transform _transformContainer;
		private UnityEngine.Transform _transformNameLetter;
		private UnityEngine.Transform _transformFirstLetter;
		private UnityEngine.Transform _transformLastLetter;

		private List<LetterItem> _letterItems = new List<LetterItem>();
		private LetterItem _lastLetterItemSelected;
		private bool _animationCompleted;
		private bool _introAnimationInProgress;

		public RobotHandManager(UnityEngine.Transform transformRoot)
		{
			this._transformRoot = transformRoot;
		}

		public void CreateLetters()
		{
			this.CreateContainer();

			this.AddLetters();
		}

		public void StartAnimation()
		{
			this.StartAnimationImpl();
		}

		public void FinishAnimation()
		{
			this.FinishAnimationImpl();
		}

		public void UpdatePurchaseState()
		{
			this._letterItems.ForEach((item) => item.UpdatePurchaseState());
		}

		#region Impl

		private void CreateContainer()
		{
			var container = new UnityEngine.GameObject("LettersContainer");

			this._transformContainer = container.transform;

			this._transformContainer.SetParent(this._transformRoot);
			// Puts the row's left edge TotalWidth past the screen's left edge, so the whole row
			// starts just off-screen. The intro then moves it to -ViewWidthHalf. z is 10 for
			// depth.
			this._transformContainer.localPosition = new Vector3(-ViewValues.ViewWidthHalf - TotalWidth, -0.3f, 10);
		}

		private void AddLetters()
		{
			for(int i = 0; i < Config.Alphabet.Length; i++)
			{
				var name = Config.Alphabet[i];
				var letter = new GameObject(name);

				letter.transform.SetParent(this._transformContainer);
				// x centres each letter in its slot, giving 1.45 for index 0 and 3.95 for index 1.
				// y zigzags with PingPong: 0, 0.5, 1, 1.5, 2, 1.5 and so on.
				letter.transform.localPosition = new Vector3(0.2f + ((i + 0.5f) * 2.5f), Mathf.PingPong(i * 0.5f, 2), -1);

				LetterItem item = letter.AddComponent<LetterItem>();

				item.Init(name, false);
				item.OnSelected = this.LetterItemSelectedHandler;
				item.OnWantPlay = this.LetterItemWantPlayGameHandler;
				item.OnWantDraw = this.LetterItemWantDrawHandler;
				item.OnTouched = this.LetterItemTouchedHandler;

				this._letterItems.Add(item);

				// If several items report IsNameLetter, the last one wins. If none do, the field
				// keeps its previous value, which is null on the first build.
				this._transformNameLetter = item.IsNameLetter ? letter.transform : this._transformNameLetter;
			}

			// An empty alphabet would make this index throw.
			this._transformFirstLetter = this._letterItems[0].transform;
			this._transformLastLetter = this._letterItems[this._letterItems.Count - 1].transform;
		}

		private void StartAnimationImpl()
		{
			this._introAnimationInProgress = true;

			// The first run slides for the configured time. After the persistent flag is set,
			// later runs snap in within 0.01 seconds.
			if(!Config.MainMenuIntroAnimationWasPlayed)
			{
				this._transformContainer.DOLocalMoveX(-ViewValues.ViewWidthHalf, Config.MainMenuStartAnimationTime)
					.SetEase(Ease.OutSine)
					.OnComplete(this.AnimationCompleteHandler);
			}
			else
			{
				this._transformContainer.DOLocalMoveX(-ViewValues.ViewWidthHalf, 0.01f)
					.SetEase(Ease.OutSine)
					.OnComplete(this.AnimationCompleteHandler);

			}

			for(int i = 0; i < this._letterItems.Count; i++)
			{
				this.AnimateItem(this._letterItems[i].transform, 1, i, true);
			}
		}

		private void FinishAnimationImpl()
		{
			this._introAnimationInProgress = false;

			// Kills the running intro slide before a linear 1-second move to the same target.
			// AnimationCompleteHandler then runs from this tween instead.
			this._transformContainer.DOKill();
			this._transformContainer.DOLocalMoveX(-ViewValues.ViewWidthHalf, 1f)
				.SetEase(Ease.Linear)
				.OnComplete(this.AnimationCompleteHandler);
		}

		private void AnimateItem(Transform itemTransform, float targetY, int index, bool firstStart = false, bool continueNext = true)
		{
			// Reverses the index, so letters further left wait longer. Tweening Y to its current
			// value lasts updatedIndex/5 seconds and only acts as a delay. With 26 letters, index
			// 0 waits 5 seconds and the last waits 0.
			int updatedIndex = Config.Alphabet.Length - index - 1;

			if(firstStart)
			{
				var tweener = itemTransform.DOLocalMoveY(itemTransform.localPosition.y, updatedIndex / 5f);

				tweener.OnComplete(() =>
				{
					this.AnimateItem(itemTransform, targetY, index);
				});
			}
			else
			{
				var tweener = itemTransform.DOLocalMoveY(targetY, 0.9f)
										   .SetEase(Ease.OutFlash);

				if(continueNext)
				{
					// Once the intro has completed, the next finished bob sends the letter back to
					// its PingPong rest height with continueNext false, which ends the chain.
					// Until then it keeps alternating between 1 and 0 every 0.9 seconds.
					if(this._animationCompleted)
					{
						tweener.OnComplete(() =>
						{
							this.AnimateItem(itemTransform, Mathf.PingPong(index * 0.5f, 2), index, false, false);
						});
					}
					else
					{
						tweener.OnComplete(() =>
						{
							this.AnimateItem(itemTransform, targetY > 0 ? 0 : 1, index);
						});
					}
				}
			}
		}

		private void AnimationCompleteHandler()
		{
			// Sets a persistent flag, so later StartAnimation calls use the short slide.
			Config.MainMenuIntroAnimationWasPlayed = true;

			SoundService.PlaySound("sfx_main_menu_lock_into_place", SoundService.SoundType.SFX);
			SoundService.PlayLocalizedSound("{0}_intro");

			this._animationCompleted = true;
			this._introAnimationInProgress = false;

			this.OnAnimationCompleted.Invoke();
		}

		private void LetterItemSelectedHandler(LetterItem letterItem)
		{
			if(letterItem.IsActive == true)
			{
				// Uses Unity's object truth test, which is false when the item is null or
				// destroyed. Only a different, still-existing previous selection is shrunk.
				if(this._lastLetterItemSelected && this._lastLetterItemSelected != letterItem)
				{
					this._lastLetterItemSelected.Shrink();
				}

				this._lastLetterItemSelected = letterItem;
			}
			else
			{
                if (_animationCompleted)
                {
                    // Tapping a locked letter opens a purchase popup only after the intro: stars
                    // if purchases are enabled, coins otherwise.
                    PopupSystem.Instance.Show(OptionsModel.PurchasesEnabled ? PopupType.StarsPurchase : PopupType.CoinPurchase);
                }
			}
		}

		private void LetterItemWantPlayGameHandler (string letter)
		{
			// Random.Range with int bounds excludes 4, so the sound picked is sfx_ui_select_01, 02
			// or 03.
			SoundService.PlaySound("sfx_ui_select_0"+UnityEngine.Random.Range(1,4), SoundService.SoundType.SFX);
			this.OnWantPlay(letter);
		}

		private void LetterItemWantDrawHandler(string letter)
		{
			SoundService.PlaySound("sfx_ui_select_0"+UnityEngine.Random.Range(1,4), SoundService.SoundType.SFX);
			this.OnWantDraw(letter);
		}

		private void LetterItemTouchedHandler(LetterItem letterItem)
		{
			if(this._introAnimationInProgress)
			{
				// Touching a letter during the intro skips it, by killing the slide and finishing
				// it over 1 second.
				this.FinishAnimationImpl();
			}

			this.OnLetterTouched(letterItem);
		}
		#endregion
	}
}
