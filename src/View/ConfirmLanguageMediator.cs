/*
 * Forwards the view's Confirmed event, with its data, onto the mediator's own dispatcher; the
 * listener is added on register and removed on destroy.
 */
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace Velterel.View
{
	public class ConfirmLanguageMediator : EventMediator
	{
		[Inject]
		public ConfirmLanguageView View { get; set; }

		public override void OnRegister()
		{			
			View.dispatcher.AddListener(ConfirmLanguageEvent.Confirmed, ViewConfirmedHandler);
		}

		private void OnDestroy()
		{
			View.dispatcher.RemoveListener(ConfirmLanguageEvent.Confirmed, ViewConfirmedHandler);
		}

		private void ViewConfirmedHandler(IEvent payload)
		{
			dispatcher.Dispatch(ConfirmLanguageEvent.Confirmed, payload.data);
		}
	}
}
