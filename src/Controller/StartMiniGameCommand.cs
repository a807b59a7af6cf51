/*
 * Logs an opened event for a game or a tracing, depending on the current activity set, then counts
 * a play in the current user's stats and saves.
 */
using strange.extensions.command.impl;
using UnityEngine;
using Velterel.Service;
using Velterel.Model;

namespace Velterel.Controller
{
	public class StartMiniGameCommand : EventCommand
	{
		[Inject]
		public IUsersModel UsersModel { get; set; }

		[Inject]
		public global::strange.extensions.dispatcher.eventdispatcher.api.IEvent Event { get; set; }

		[Inject]
		public ILocalNotificationsModel LocalNotificationsModelObject { get; set; }


		public override void Execute()
		{
			if (ActivitiesSet.CurrentActivitiesSet == ActivitiesSet.Type.Games)
			{
				AnalyticsService.Log(
					"MiniGameOpened", 
					Event.data.ToString(), 
					LocalNotificationsModelObject.AppEnteredTimes.ToString()
				);
			}
			else
			{
				AnalyticsService.Log(
					"TracingOpened", 
					Event.data.ToString(), 
					LocalNotificationsModelObject.AppEnteredTimes.ToString()
				);
			}

			// Event.data is cast to string here, so the event must carry a string; the ToString
			// calls above only format it for the log.
			UsersModel.GetCurrentUser().IncrementPlayedTimes((string)Event.data);
			UsersModel.Save();
		}
	}
}
