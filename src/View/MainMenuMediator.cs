/*
 * Relays the main menu view's requests to open a mini game or close the game onto the context
 * dispatcher. It also tells the view to refresh its purchase state whenever a purchase succeeds.
 * OnDestroy removes exactly the three listeners added in OnRegister.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using Velterel.Controller;
using Velterel.Service;

namespace Velterel.View
{
    public class MainMenuMediator : EventMediator
    {
        [Inject]
        public MainMenuView View { get; set; }

        public override void OnRegister()
        {
            View.dispatcher.AddListener(ScreensEvent.WantOpenMiniGame, ViewWantOpenMiniGameHandler);
            View.dispatcher.AddListener(ScreensEvent.WantCloseGame, ViewWantCloseGameHandler);
            dispatcher.AddListener(PurchasesServiceEvent.BuySuccess, PurchasesServiceSuccessHandler);
        }
        
        private void OnDestroy()
        {
            View.dispatcher.RemoveListener(ScreensEvent.WantOpenMiniGame, ViewWantOpenMiniGameHandler);
            View.dispatcher.RemoveListener(ScreensEvent.WantCloseGame, ViewWantCloseGameHandler);
            dispatcher.RemoveListener(PurchasesServiceEvent.BuySuccess, PurchasesServiceSuccessHandler);
        }
        
        private void ViewWantOpenMiniGameHandler(strange.extensions.dispatcher.eventdispatcher.api.IEvent payload)
        {
            // The mini game selection in payload.data is forwarded unchanged.
            dispatcher.Dispatch(ScreensEvent.WantOpenMiniGame, payload.data);
        }

        private void PurchasesServiceSuccessHandler(strange.extensions.dispatcher.eventdispatcher.api.IEvent payload)
        {
            View.UpdatePurchaseState();
        }
        
        private void ViewWantCloseGameHandler(strange.extensions.dispatcher.eventdispatcher.api.IEvent payload)
        {
            // Only the event key is forwarded; any payload data from the view is dropped.
            dispatcher.Dispatch(ScreensEvent.WantCloseGame);
        }
    }
}
