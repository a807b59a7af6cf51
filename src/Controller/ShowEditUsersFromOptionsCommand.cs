/*
 * Opens the choose-user screen from options with the current user list, using the view type passed
 * as event data, and stays retained while it listens for the screen's results. Choosing or
 * skipping sets the current user, counts an app launch, saves and returns to options. A change to
 * the users only merges stats and saves, and the command keeps listening.
 */
using strange.extensions.command.impl;
using Velterel.View;
using Velterel.Model;

namespace Velterel.Controller
{
	public class ShowEditUsersFromOptionsCommand : EventCommand
	{
		[Inject]
		public IUsersModel UsersModel { get; set; }

		[Inject]
		public global::strange.extensions.dispatcher.eventdispatcher.api.IEvent Event { get; set; }


		public override void Execute()
		{
			Retain();
			AddContextListeners();

			var type = (ChooseUserView.Type)Event.data;
			dispatcher.Dispatch(
				ScreensEvent.MustOpenChooseUser,
				new ScreensEventPayloads.OpenChooseUser(type, UsersModel.GetUsers())
			);
		}

		private void AddContextListeners()
		{
			dispatcher.AddListener(ChooseUserEvent.Skiped, ChooseUserSkipedHandler);
			dispatcher.AddListener(ChooseUserEvent.Choosed, ChooseUserChoosedHandler);
			dispatcher.AddListener(ChooseUserEvent.UsersChanged, ChooseUserUsersChangedHandler);
		}

		private void Finish()
		{
			// Listeners are removed before Release so the released command gets no further events;
			// options are requested last.
			RemoveContextListeners();
			Release();

			dispatcher.Dispatch(ScreensEvent.WantOpenOptions);
		}

		private void RemoveContextListeners()
		{
			dispatcher.RemoveListener(ChooseUserEvent.Skiped, ChooseUserSkipedHandler);
			dispatcher.RemoveListener(ChooseUserEvent.Choosed, ChooseUserChoosedHandler);
			dispatcher.RemoveListener(ChooseUserEvent.UsersChanged, ChooseUserUsersChangedHandler);
		}

		private void ChooseUserChoosedHandler(global::strange.extensions.dispatcher.eventdispatcher.api.IEvent payload)
		{
			UsersModel.SetCurrentUser((User)payload.data);
			UsersModel.GetCurrentUser().IncrementAppLaunchedTimes();
			UsersModel.Save();

			Finish();
		}

		private void ChooseUserUsersChangedHandler()
		{
			UsersModel.CopyStatsFromDefaultIfMustAndRemoveDefault();
			UsersModel.Save();
		}

		private void ChooseUserSkipedHandler()
		{
			// Skipping creates a default user, adds it to the stored list and makes it current.
			var user = User.CreateDefaultUser();
			UsersModel.GetUsers().Add(user);
			UsersModel.SetCurrentUser(user);
			UsersModel.GetCurrentUser().IncrementAppLaunchedTimes();
			UsersModel.Save();

			Finish();
		}
	}
}
