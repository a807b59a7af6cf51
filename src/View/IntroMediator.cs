/*
 * Relays two events from the Intro view's dispatcher to the mediator's own dispatcher, passing the
 * payload data on unchanged.
 */
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace Velterel.View {
	public class IntroMediator : EventMediator {
		//Dispatches
		
		//Services
		
		//Consts
		
		//Models
		
		//Vars
		
		//Components
		
		//Properties
		[Inject]
		public Intro View {get; set;}

		//Methods
		
		//Public
		public override void OnRegister() {
			// Listeners are added on register and removed in OnDestroy with the same handlers, so
			// a destroyed intro stops forwarding events.
			View.dispatcher.AddListener(Controller.ScreensEvent.WantOpenMiniGame, ViewWantOpenMiniGameHandler);
			View.dispatcher.AddListener(Model.PurchasesEvent.WantBuy, ViewWantBuyHandler);
		}
		
		//Private
		#region Unity
		void OnDestroy() {
			View.dispatcher.RemoveListener(Controller.ScreensEvent.WantOpenMiniGame, ViewWantOpenMiniGameHandler);
			View.dispatcher.RemoveListener(Model.PurchasesEvent.WantBuy, ViewWantBuyHandler);
		}
		#endregion
		
		#region Callbacks
		private void ViewWantOpenMiniGameHandler(IEvent payload) {
			dispatcher.Dispatch(Controller.ScreensEvent.WantOpenMiniGame, payload.data);
		}
		private void ViewWantBuyHandler(IEvent payload) {
			dispatcher.Dispatch(Model.PurchasesEvent.WantBuy, payload.data);
		}
		#endregion
	}
}
