/*
 * Handles leaving a mini-game through the home button. An unfinished game is logged as canceled
 * under the current activity set and counted as a quit in the user's stats, and in every case the
 * main menu is requested.
 */
using strange.extensions.command.impl;
using UnityEngine;
using Velterel.Service;
using Velterel.Model;
using Velterel.View;

namespace Velterel.Controller
{
	public class QuitMiniGameCommand : EventCommand
	{
		[Inject]
		public IUsersModel UsersModel { get; set; }

		[Inject]
		public global::strange.extensions.dispatcher.eventdispatcher.api.IEvent Event { get; set; }

		[Inject]
		public ILocalNotificationsModel LocalNotificationsModelObject { get; set; }

		public override void Execute()
		{
			var eventData = (MiniGameEventPayloads.HomeClicked)Event.data;

			if (!eventData.IsFinished)
			{
				if (ActivitiesSet.CurrentActivitiesSet == ActivitiesSet.Type.Games)
				{
					AnalyticsService.Log(
						"MiniGameCanceled",
						eventData.MiniGame.ToString(),
						LocalNotificationsModelObject.AppEnteredTimes.ToString()
					);
				}
				else
				{
					AnalyticsService.Log(
						"TracingCanceled",
						eventData.MiniGame.ToString(),
						LocalNotificationsModelObject.AppEnteredTimes.ToString()
					);
				}

				UsersModel.GetCurrentUser().IncrementQuittingTimes(eventData.MiniGame);
				UsersModel.Save();
			}

			// Dispatched outside the check, so finished games also return to the main menu.
			dispatcher.Dispatch(ScreensEvent.MustOpenMainMenu);
		}
	}
}
