/*
 * Mini-game overlay UI that holds the home button, the accept button and a letter drawn in two
 * font styles, each with its own shadow. BaseMiniGameView drives it through the IMiniGameUI
 * interface. InitWith must run first, because it stores the game type that decides which font's
 * shadow is hidden and which is bumped. User input leaves through the dispatcher as HomeClicked,
 * which carries whether MarkGameFinished was called, and through the OnAcceptClicked callback.
 */
using System;
using Velterel.Model;
using Velterel.View.Components;
using Velterel.View.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Velterel.View
{
	public class BaseMiniGameUIView : BaseViewUI, IMiniGameUI
	{
		/// <summary>
		/// Starts as a no-op, so OnAcceptClick is safe to call before anyone subscribes.
		/// </summary>
		public System.Action OnAcceptClicked { get; set; } = () => { };

		[SerializeField] private GameObject _buttonHome;
		[SerializeField] private BumpButton _buttonAccept;
		[SerializeField] private TextMeshProUGUI _textLetterBurbank;
		[SerializeField] private TextMeshProUGUI _textLetterShadowBurbank;
		[SerializeField] private TextMeshProUGUI _textLetterVAG;
		[SerializeField] private TextMeshProUGUI _textLetterShadowVAG;

		private MiniGame _miniGame;
		private BaseMiniGameView _miniGameView;
		private bool _isGameFinished;

		private bool _isLetterBumpNow = false;

		public void OnHomeButtonClick()
		{
			dispatcher.Dispatch(MiniGameEvent.HomeClicked, new MiniGameEventPayloads.HomeClicked(this._miniGame, this._isGameFinished));
		}

		public void OnAcceptClick()
		{
			// Disabled before the callback runs, so repeated taps fire the callback only once. It
			// becomes tappable again only when ActivateAcceptButton's bump completes.
			this._buttonAccept.interactable = false;
			this.OnAcceptClicked();
		}

		public void OnLetterClick()
		{
			// For Tracing the VAG shadow is the visible one, because ChangeViewLetter hides the
			// Burbank shadow in that case. Other games use the Burbank shadow.
			TextMeshProUGUI shadowText = ((this._miniGame == MiniGame.Tracing) ? this._textLetterShadowVAG : this._textLetterShadowBurbank);

			// Bonus games pass an empty letter, so a tap does nothing there. The flag blocks a
			// second bump and intro replay until the running bump's completion clears it.
			if(!this._isLetterBumpNow && !string.IsNullOrEmpty(shadowText.text))
			{
				this._isLetterBumpNow = true;

				TweensUtil.DoBump(shadowText.transform, () =>
				{
					this._isLetterBumpNow = false;

				});

				this._miniGameView.PlayIntroAudio();
			}
		}

		#region IMiniGameUI implementation

		void IMiniGameUI.InitWith(MiniGame miniGame, string letterView, BaseMiniGameView miniGameView)
		{
			this._miniGame = miniGame;
			this._miniGameView = miniGameView;

			((IMiniGameUI)this).ChangeViewLetter(letterView);
			this.InitAcceptButton(miniGame);
		}

		void IMiniGameUI.ChangeViewLetter(string letterView)
		{
			this._textLetterBurbank.text = letterView;
			this._textLetterShadowBurbank.text = letterView;

			this._textLetterVAG.text = letterView;
			this._textLetterShadowVAG.text = letterView;

            // Hides the shadow of the style not in use: Burbank for Tracing, VAG for every other
            // game.
            TextMeshProUGUI shadowText = ( this._miniGame == MiniGame.Tracing) ? this._textLetterShadowBurbank : this._textLetterShadowVAG;

            shadowText.gameObject.SetActive(false);

		}

		void IMiniGameUI.MarkGameFinished()
		{
			this._isGameFinished = true;
		}

		void IMiniGameUI.ShowHomeButton()
		{
			this._buttonHome.SetActive(true);
		}

		void IMiniGameUI.ActivateAcceptButton()
		{
			TweensUtil.DoBump(this._buttonAccept.transform, () =>
			{
				this._buttonAccept.interactable = true;
			});
		}

		void IMiniGameUI.HideLetter()
		{
			this._textLetterBurbank.gameObject.SetActive(false);
			this._textLetterShadowBurbank.gameObject.SetActive(false);
			this._textLetterVAG.gameObject.SetActive(false);
			this._textLetterShadowVAG.gameObject.SetActive(false);
		}

		void IMiniGameUI.HideAcceptButton()
		{
			this._buttonAccept.gameObject.SetActive(false);
		}

		void IMiniGameUI.HideAll()
		{
			this.HideAllImpl();
		}
		#endregion

		protected virtual void HideAllImpl()
		{
			((IMiniGameUI)this).HideLetter();
			this._buttonHome.SetActive(false);
		}

		#region Private methods

		private void InitAcceptButton(MiniGame miniGame)
		{
			// The accept button is shown only for BonusName and always starts non-interactable
			// until ActivateAcceptButton.
			this._buttonAccept.gameObject.SetActive(miniGame.Equals(MiniGame.BonusName));
			this._buttonAccept.interactable = false;
		}

		private void Update()
		{
			// The Escape key, which is also the Android back button in Unity, behaves exactly like
			// tapping Home.
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				this.OnHomeButtonClick();
			}
		}
		#endregion
	}
}
