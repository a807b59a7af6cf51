/*
 * Looks up the current user's difficulty for the requested mini-game, marks the name game as
 * played when it is BonusName, and dispatches the open request again with that difficulty.
 */
using strange.extensions.command.impl;
using UnityEngine;
using Velterel.Model;

namespace Velterel.Controller
{
	public class ShowMiniGameCommand : EventCommand
	{
		[Inject]
		public IUsersModel UsersModel { get; set; }

		[Inject]
		public global::strange.extensions.dispatcher.eventdispatcher.api.IEvent Event { get; set; }

		public override void Execute()
		{
			var miniGamePayload = (ScreensEventPayloads.OpenMiniGame)Event.data;
			MiniGame miniGame = miniGamePayload.MiniGame;

			float difficulty = UsersModel.GetCurrentUser().GetDifficultyFor(miniGame);

			if (miniGame == MiniGame.BonusName)
			{
				UsersModel.GetCurrentUser().MarkAsNameGamePlayed();
			}

			dispatcher.Dispatch(ScreensEvent.MustOpenMiniGame,
				new ScreensEventPayloads.OpenMiniGame(miniGame, miniGamePayload.Letter, difficulty));

			// ActivitiesSet is updated after the dispatch, so handlers that run during it still
			// see the previous values.
			ActivitiesSet.UpdateCurrent(miniGame, miniGamePayload.Letter);
		}
	}
}
