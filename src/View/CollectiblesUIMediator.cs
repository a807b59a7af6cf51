/*
 * Passes the collectibles UI's purchase and mini-game requests on to the application dispatcher,
 * with each event's data unchanged. It saves the injected purchases model when it is destroyed.
 * Subscriptions are added on registration and removed on destroy.
 */
using Velterel.Controller;
using Velterel.Model;

namespace Velterel.View
{
    public class CollectiblesUIMediator : strange.extensions.mediation.impl.EventMediator
    {
        [Inject]
        public CollectiblesUIView View { get; set; }

        [Inject]
        public IPurchasesModel PurchasesModel { get; set; }

        public override void OnRegister()
		{
			View.dispatcher.AddListener(PurchasesEvent.WantBuy, ViewWantBuyHandler);
			View.dispatcher.AddListener(ScreensEvent.WantOpenMiniGame, ViewWantOpenMiniGameHandler);
		}
		
		private void OnDestroy()
		{  
            // The model is saved each time this mediator is destroyed, before the listeners are
            // removed.
            PurchasesModel.Save();
            View.dispatcher.RemoveListener(PurchasesEvent.WantBuy, ViewWantBuyHandler);
			View.dispatcher.RemoveListener(ScreensEvent.WantOpenMiniGame, ViewWantOpenMiniGameHandler);
		}

        private void ViewWantBuyHandler(strange.extensions.dispatcher.eventdispatcher.api.IEvent payload)
		{
			dispatcher.Dispatch(PurchasesEvent.WantBuy, payload.data);
		}
	
		private void ViewWantOpenMiniGameHandler(strange.extensions.dispatcher.eventdispatcher.api.IEvent payload)
		{
            dispatcher.Dispatch(ScreensEvent.WantOpenMiniGame, payload.data);
        }
    }
}
