/*
 * Forwards the view's Finished event onto the mediator's dispatcher, adding the listener on
 * register and removing it on destroy.
 */
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace Velterel.View
{
	public class GameCoverMediator : EventMediator
	{
		[Inject]
		public GameCoverView View { get; set; }

		public override void OnRegister()
		{			
			View.dispatcher.AddListener(GameCoverEvent.Finished, ViewFinishedHandler);
		}

		private void OnDestroy()
		{
			View.dispatcher.RemoveListener(GameCoverEvent.Finished, ViewFinishedHandler);
		}

		private void ViewFinishedHandler()
		{
			dispatcher.Dispatch(GameCoverEvent.Finished);
		}
	}
}
