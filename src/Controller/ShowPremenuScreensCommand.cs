/*
 * Runs the screens shown before the main menu and stays alive until the user is settled. Execute
 * retains the command, subscribes to the cover, language and user events, fixes two flags, and
 * opens the game cover. When the cover finishes, the flow may ask the user to confirm the
 * language, then either picks a user itself or opens the chooser. FinishFor, Finish and the
 * handlers all read the flags _skipFirstLaunch and _isFirstLaunch, so Execute must set them before
 * any event can arrive. Finish unsubscribes, releases the command, starts notifications, runs the
 * tutorial or cross-promo step, and asks for the main menu.
 */
using strange.extensions.command.impl;
using strange.extensions.context.api;
using Velterel;
using Velterel.Service;
using Velterel.View;
using Velterel.Model;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;


namespace Velterel.Controller
{
    public class ShowPremenuScreensCommand : EventCommand
    {
		private bool _skipFirstLaunch;
		private bool _isFirstLaunch;

		[Inject]
		public IOptionsModel OptionsModel { get; set; }
		
		[Inject]
		public IUsersModel UsersModel { get; set; }

		[Inject]
		public IPopupNotificationsService PopupNotificationsService { get; set; }
		
		[Inject]
		public ILocalNotificationsService LocalNotification { get; set; }
		
		[Inject]
		public ILocalNotificationsModel LocalNotificationsModel { get; set; }

		public override void Execute()
		{
			// Keeps the command alive across the asynchronous screen events; Finish is where
			// Release balances this call.
			Retain();
			AddContextListeners();

			// Random.value lies in 0..1, so this is true roughly four times in five; together with
			// a first launch it skips both language confirmation and user choice.
			_skipFirstLaunch = UnityEngine.Random.value >= 0.2f;
			// StartCommand increments AppEnteredTimes after loading it, so 1 means this is the
			// first entry into the app.
			_isFirstLaunch = LocalNotificationsModel.AppEnteredTimes == 1;
			ShowGameCoverScreen();
		}

		private void AddContextListeners()
		{
			dispatcher.AddListener((object)GameCoverEvent.Finished, GameCoverFinishedHandler);
			dispatcher.AddListener((object)ConfirmLanguageEvent.Confirmed, ConfirmLanguageConfirmedHandler);
			dispatcher.AddListener((object)ChooseUserEvent.Skiped, ChooseUserSkipedHandler);
			dispatcher.AddListener((object)ChooseUserEvent.Choosed, ChooseUserChoosedHandler);

			dispatcher.AddListener((object)ChooseUserEvent.UsersChanged, ChooseUserUsersChangedHandler);
		}

		private void ShowGameCoverScreen()
		{
			SoundService.PlaySound("Music_MainMenu_Final", SoundService.SoundType.Music);
			dispatcher.Dispatch(ScreensEvent.MustOpenGameCover);
		}
		
		private void ShowConfirmLanguageScreen()
		{
			dispatcher.Dispatch(ScreensEvent.MustOpenConfirmLanguage,
			                    new ScreensEventPayloads.OpenConfirmLanguage(false));
		}

		private void ShowChooseUserScreenOrFinish()
		{
			// On a skipped first launch, the language already in effect is stored in the options,
			// and a default user is created without showing any screen.
			if (_skipFirstLaunch && _isFirstLaunch)
			{
				OptionsModel.GetOptionsInstance().LocalizationLanguage = LocalizationModel.CurrentLanguage;
				OptionsModel.Save();
				ChooseUserSkipedHandler();
				return;
			}
			
			// One user is taken directly; two users whose first is the default take the second;
			// any other count, including zero, opens the chooser.
			if (UsersModel.GetUsersCount() == 1)
			{
				FinishFor(UsersModel.GetUsers()[0]);
			}
			else if (UsersModel.GetUsersCount() == 2 && UsersModel.GetUsers()[0].IsDefault > 0)
			{
				FinishFor(UsersModel.GetUsers()[1]);
			}
			else
			{
				ShowChooseUserScreen();
			}
		}
		
		private void ShowChooseUserScreen()
		{
			// The tutorial may be offered on the chooser only on the first app entry.
			var isCanShowTutorial = LocalNotificationsModel.AppEnteredTimes == 1;
			dispatcher.Dispatch(ScreensEvent.MustOpenChooseUser,
			                    new ScreensEventPayloads.OpenChooseUser(ChooseUserView.Type.Default, UsersModel.GetUsers(), isCanShowTutorial));
		}

		private void FinishFor(User user)
		{
			// The current user must be set first, because the increment and save act on
			// GetCurrentUser.
			UsersModel.SetCurrentUser(user);
			UsersModel.GetCurrentUser().IncrementAppLaunchedTimes();
			UsersModel.Save();
			Finish();
		}

		private void Finish()
		{
			// Unsubscribes before Release so that events arriving later do not reach a released
			// command.
			RemoveContextListeners();
			Release();

			if (LocalNotificationsModel.AreNotificationsActive)
			{
				LocalNotification.ActivateLocalNotifications();
				PopupNotificationsService.Init();
			}

			if (_isFirstLaunch)
			{
				// On the first launch the cross-promo check waits until the tutorial popup's
				// callback; otherwise it runs at once.
				PopupSystem.Instance.Show(PopupType.Tutorial, null, (data) =>
				                          {
					                          PopupSystem.Instance.RemoveFullScreenRaycastBlocker();
					                          CrossPromo.CrossPromoManager.Instance.CheckOpenCondition();
				                          });
			}
			else
			{
				CrossPromo.CrossPromoManager.Instance.CheckOpenCondition();
			}

			dispatcher.Dispatch(ScreensEvent.WantOpenMainMenu);
		}

		private void RemoveContextListeners()
		{
			dispatcher.RemoveListener((object)GameCoverEvent.Finished, GameCoverFinishedHandler);
			dispatcher.RemoveListener((object)ConfirmLanguageEvent.Confirmed, ConfirmLanguageConfirmedHandler);
			dispatcher.RemoveListener((object)ChooseUserEvent.Skiped, ChooseUserSkipedHandler);
			dispatcher.RemoveListener((object)ChooseUserEvent.Choosed, ChooseUserChoosedHandler);

			dispatcher.RemoveListener((object)ChooseUserEvent.UsersChanged, ChooseUserUsersChangedHandler);
		}

		private void GameCoverFinishedHandler()
		{
			// None means no language has been stored in the options yet.
			if (Velterel.Model.OptionsModel.LocalizationLanguage == LocalizationLanguage.None)
			{
				if (_skipFirstLaunch && _isFirstLaunch)
				{
					ShowChooseUserScreenOrFinish();
				}
				else
				{
					ShowConfirmLanguageScreen();
				}
			}
			else
			{
				ShowChooseUserScreenOrFinish();
			}
		}
		
		private void ConfirmLanguageConfirmedHandler(IEvent payload)
		{
			// The payload carries the chosen language as its data; it is applied, written to the
			// options and saved before the flow moves on.
			var language = (LocalizationLanguage)payload.data;
			LocalizationModel.SetCurrentLanguage(language);
			OptionsModel.GetOptionsInstance().LocalizationLanguage = language;
			OptionsModel.Save();
			
			ShowChooseUserScreenOrFinish();
		}
		
		private void ChooseUserSkipedHandler()
		{
			// The new default user is appended to the users list; the list is saved in FinishFor.
			var defaultUser = User.CreateDefaultUser();
			UsersModel.GetUsers().Add(defaultUser);
			FinishFor(defaultUser);
		}

		private void ChooseUserChoosedHandler(IEvent payload)
		{
			var user = (User)payload.data;
			FinishFor(user);
		}

		private void ChooseUserUsersChangedHandler()
		{
			// Runs when the chooser's user list changes; the users model is saved at once.
			UsersModel.CopyStatsFromDefaultIfMustAndRemoveDefault();
			UsersModel.Save();
		}
    }
}
