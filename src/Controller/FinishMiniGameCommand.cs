/*
 * Handles the end of a mini-game whose event data is a MiniGame. It updates the current user's
 * progress and counters, logs an analytics event and saves, then dispatches MustShowOutro with a
 * payload chosen from the new progress. The stats step must run first because the outro reads
 * CurrentProgress after it has been incremented.
 */
using strange.extensions.command.impl;
using UnityEngine;
using Velterel.Service;
using Velterel.Model;
using Velterel.View;

namespace Velterel.Controller
{
	public class FinishMiniGameCommand : EventCommand
	{
		[Inject]
		public IUsersModel UsersModel { get; set; }

		[Inject]
		public IPurchasesModel PurchasesModel { get; set; }

		[Inject]
		public global::strange.extensions.dispatcher.eventdispatcher.api.IEvent Event { get; set; }

		[Inject]
		public ILocalNotificationsModel LocalNotificationsModelObject { get; set; }


		public override void Execute()
		{
			ExecuteUsersModelAndAnalytics();
			ExecuteOutro();
		}

		private void ExecuteUsersModelAndAnalytics()
		{
			UsersModel.GetCurrentUser().IncrementCurrentProgress();

			// Event.data is cast to MiniGame here, so the event must carry that enum value.
			UsersModel.GetCurrentUser().IncrementFinishedTimes((MiniGame)Event.data);

			if (ActivitiesSet.CurrentActivitiesSet == ActivitiesSet.Type.Games)
			{
				AnalyticsService.Log(
					"MiniGamePassed",
					((MiniGame)Event.data).ToString(),
					LocalNotificationsModelObject.AppEnteredTimes.ToString()
				);
			}
			else
			{
				UsersModel.GetCurrentUser().IncrementFinishedTracings(ActivitiesSet.CurrentLetter);
				AnalyticsService.Log(
					"TracingPassed", 
					((MiniGame)Event.data).ToString(), 
					LocalNotificationsModelObject.AppEnteredTimes.ToString()
				);
			}

			UsersModel.Save();
		}

		private void ExecuteOutro()
		{
			int currentProgress = UsersModel.GetCurrentUser().CurrentProgress;
			if (currentProgress == 5) 
			{
				var collectibles = Model.PurchasesModel.GetActivedButNotCollected();
				// The Count check comes first and short-circuits, so the collectible branch below
				// runs only with a non-empty list; otherwise each branch has an even chance.
				bool mustShowBonusMemo = collectibles.Count == 0 || Random.value >= 0.5f;

				if (mustShowBonusMemo)
				{
					// Random.value lies in [0, 1], so each bonus mini-game is picked about half
					// the time.
					var mg = (Random.value < 0.5f) ? MiniGame.BonusMemo : MiniGame.LivePlayingBear;

					var payload = new MiniGameEventPayloads.MustShowOutro(currentProgress, true,
						string.Empty, mg);
					dispatcher.Dispatch(MiniGameEvent.MustShowOutro, payload);
				}
				else
				{
					var collectibleTypeKey = collectibles[Random.Range(0, collectibles.Count)];
					PurchasesModel.AddCollectible(collectibleTypeKey);
					PurchasesModel.Save();

					var payload = new MiniGameEventPayloads.MustShowOutro(currentProgress, 
						true, collectibleTypeKey, MiniGame.BonusMemo);
					dispatcher.Dispatch(MiniGameEvent.MustShowOutro, payload);
				}
			}
			else
			{
				// At any progress other than 5 no reward is given: the flag is false and the key
				// is empty.
				var payload = new MiniGameEventPayloads.MustShowOutro(currentProgress, 
					false, string.Empty, MiniGame.BonusMemo);
				dispatcher.Dispatch(MiniGameEvent.MustShowOutro, payload);
			}
		}
	}
}
