/*
 * Abstract base for each mini-game screen. It turns the opening parameters into a difficulty
 * level, prepares the UI, plays an intro, and then hands control to the subclass. StartWith leads
 * to StartGameWith, which runs InitUI, InitGame and StartIntro in that order. The intro's
 * completion calls StartGame, and its load callback schedules the Started event, the music and the
 * voice-over. Subclasses call Finish, which marks the UI finished and later dispatches Finished.
 * The mediator logic answers with ShowOutro, which spawns the outro prefab.
 */
using System.Collections;
using Velterel.Constants;
using Velterel.Controller;
using Velterel.Model;
using Velterel.Service;
using Velterel.View.Utils;
using UnityEngine;

namespace Velterel.View
{
	public abstract class BaseMiniGameView : BaseView, IMiniGame
	{
		protected IMiniGameUI _miniGameUI;
		protected float _difficulty;
		protected int _localizedDifficulty;
		protected string _letter;
		protected MiniGame _miniGame;

		protected bool _isFinished;
		protected bool _isStarted;

		public override void StartWith (BaseViewUI viewUI, object parameters)
		{
			// parameters must be a ScreensEventPayloads.OpenMiniGame and viewUI must implement
			// IMiniGameUI, or these casts throw.
			ScreensEventPayloads.OpenMiniGame gameStartingInfo = (ScreensEventPayloads.OpenMiniGame)parameters;

			((IMiniGame)this).StartGameWith((IMiniGameUI)viewUI, gameStartingInfo.Difficulty, gameStartingInfo.Letter);
		}

		void IMiniGame.StartGameWith(IMiniGameUI miniGameUI, float difficulty, string letter)
		{
			this._miniGameUI = miniGameUI;
			this._difficulty = difficulty;
			this._letter = letter;

			// Maps difficulty into seven bands, each 0.14 wide. For example, 0.3 is above 0.28 and
			// not above 0.42, so it gives 3. Zero or negative values give 1, and anything above
			// 0.84 gives 7.
			if(this._difficulty <= 0.14f)
			{
				this._localizedDifficulty = 1;
			}
			else if(this._difficulty <= 0.28f)
			{
				this._localizedDifficulty = 2;
			}
			else if(this._difficulty <= 0.42f)
			{
				this._localizedDifficulty = 3;
			}
			else if(this._difficulty <= 0.56f)
			{
				this._localizedDifficulty = 4;
			}
			else if(this._difficulty <= 0.7f)
			{
				this._localizedDifficulty = 5;
			}
			else if(this._difficulty <= 0.84f)
			{
				this._localizedDifficulty = 6;
			}
			else
			{
				this._localizedDifficulty = 7;
			}

			// Assigned before InitUI and StartIntro, because both of them, and PlayIntroAudio,
			// branch on the game type.
			this._miniGame = this.GetMiniGameValue();

			this.InitUI();
			this.InitGame();
			this.StartIntro();
		}

		void IMiniGame.ShowOutro(int progress, bool hasBonus = false, string collectible = "", MiniGame bonusGame = MiniGame.BonusMemo)
		{
			// The outro is spawned under this view's transform. Bonus outros receive the
			// collectible and bonus game, and default outros receive the progress.
			OutroView outroView = ViewUtil.Instantinate<OutroView>(GamePrefabPathes.MiniGames.Outro, this.transform, false);

			if(hasBonus)
			{
				outroView.StartForBonus(this._miniGameUI, this._letter, collectible, bonusGame);
			}
			else
			{
				outroView.StartForDefault(this._miniGameUI, progress, this._letter);
			}
		}

		protected void Finish(float delay = 0)
		{
			this._isFinished = true;
			// Runs immediately, so a Home tap during the delay already reports the game as
			// finished, even before Finished is dispatched.
			this._miniGameUI.MarkGameFinished();

			StartCoroutine(this.FinishedCoroutine(delay));
		}

		protected abstract MiniGame GetMiniGameValue();
		protected abstract void InitGame();
        protected abstract void StartGame();
		
        #region Private methods

		private void InitUI()
		{
			if(this._miniGame == MiniGame.BonusName || this._miniGame == MiniGame.BonusBalls || this._miniGame == MiniGame.BonusMemo)
			{
				// Bonus games get an empty letter, so the UI shows no letter text and
				// OnLetterClick ignores taps.
				this._miniGameUI.InitWith(this._miniGame, string.Empty, this);
			}
			else
			{
				this._miniGameUI.InitWith(this._miniGame, this._letter, this);
			}
		}

		private void StartIntro()
		{
			Intro intro = ViewUtil.Instantinate<Intro>(GamePrefabPathes.MiniGames.Intro, this.transform, false);

			// The first callback runs when the intro ends: it destroys the intro, sets _isStarted
			// and calls StartGame. OnMiniGameLoaded is passed to Play as a separate callback.
			intro.Play(this._miniGame, this._miniGameUI, this._letter, () =>
			{
				GameObject.Destroy(intro.gameObject);
				this._isStarted = true;
				this.StartGame();
			}, this.OnMiniGameLoaded);
		}

		protected virtual void OnMiniGameLoaded()
		{
			// Started is dispatched 1 second after this call, and the voice-over plays 0.5 seconds
			// after it, both through coroutines.
			StartCoroutine(this.SendGameStartedEvent());
			SoundService.PlaySound("Music_MiniGame_Final", SoundService.SoundType.Music);
			StartCoroutine(this.PlayGameSounds());
		}

		private IEnumerator FinishedCoroutine(float delay)
		{
			yield return new WaitForSeconds(delay);

			this.dispatcher.Dispatch(MiniGameEvent.Finished, this._miniGame);
		}

		protected IEnumerator SendGameStartedEvent()
		{
			yield return new WaitForSeconds(1);

			this.dispatcher.Dispatch(MiniGameEvent.Started, this._letter);
		}

		private IEnumerator PlayGameSounds()
		{
			yield return new WaitForSeconds(0.5f);

			this.PlayIntroAudio();
		}

		public virtual void PlayIntroAudio()
		{
			// Builds the voice-over key from the current language code and the game's enum name,
			// for example "<code>_BonusMemo" for bonus games and "<code>_<game>_<letter>" for the
			// others.
			if(this._miniGame == MiniGame.BonusBalls || this._miniGame == MiniGame.BonusName || this._miniGame == MiniGame.BonusMemo)
			{
				SoundService.PlaySound(
					string.Format("{0}_{1}",
							  LocalizationModel.CurrentLanguageCode,
							  this._miniGame.ToString()),
				SoundService.SoundType.VoiceOver);
			}
			else
			{
				SoundService.PlaySound(
					string.Format("{0}_{1}_{2}",
							  LocalizationModel.CurrentLanguageCode,
							  this._miniGame.ToString(),
							  this._letter),
				SoundService.SoundType.VoiceOver);
			}

		}
		#endregion
	}
}
