/*
 * Relays events from the options view's own dispatcher onto this mediator's dispatcher, so the
 * rest of the app gets them without reaching into the view. Listeners are added in OnRegister and
 * removed in OnDestroy. Both lists must name the same five event and handler pairs, or a handler
 * stays attached to the view's dispatcher after this object is gone.
 */
using strange.extensions.mediation.impl;
using Velterel.Model;

namespace Velterel.View
{
    public class OptionsMediator : EventMediator
    {
        [Inject]
        public OptionsView View { get; set; }

        public override void OnRegister()
        {
            View.dispatcher.AddListener(global::OptionsEvent.HomeClicked, ViewHomeClickedHandler);
            View.dispatcher.AddListener(global::OptionsEvent.WantResetStats, ViewWantResetStatsHandler);
            View.dispatcher.AddListener(global::OptionsEvent.WantChooseLanguage, ViewWantChooseLanguageHandler);
            View.dispatcher.AddListener(global::OptionsEvent.WantEditUsers, ViewWantEditUsersHandler);
            View.dispatcher.AddListener(PurchasesEvent.RestorePurchases, ViewRestorePurchasesHandler);
        }

        private void OnDestroy()
        {
            View.dispatcher.RemoveListener(global::OptionsEvent.HomeClicked, ViewHomeClickedHandler);
            View.dispatcher.RemoveListener(global::OptionsEvent.WantResetStats, ViewWantResetStatsHandler);
            View.dispatcher.RemoveListener(global::OptionsEvent.WantChooseLanguage, ViewWantChooseLanguageHandler);
            View.dispatcher.RemoveListener(global::OptionsEvent.WantEditUsers, ViewWantEditUsersHandler);
            View.dispatcher.RemoveListener(PurchasesEvent.RestorePurchases, ViewRestorePurchasesHandler);
        }

        #region Dispatched Event Handlers

        private void ViewHomeClickedHandler()
        {
            // Counts the close before relaying. Both the Home button and Escape come through here,
            // so both increment the counter.
            CrossPromoModel.IncrementCloseOptionsTimes();
            dispatcher.Dispatch(global::OptionsEvent.HomeClicked);
        }

        private void ViewWantResetStatsHandler()
        {
            dispatcher.Dispatch(global::OptionsEvent.WantResetStats);
        }

        private void ViewWantChooseLanguageHandler()
        {
            dispatcher.Dispatch(global::OptionsEvent.WantChooseLanguage);
        }

        /// <summary>
        /// The payload data is the ChooseUserView.Type that the view attached to the event, and it
        /// is forwarded unchanged.
        /// </summary>
        private void ViewWantEditUsersHandler(strange.extensions.dispatcher.eventdispatcher.api.IEvent payload)
        {
            dispatcher.Dispatch(global::OptionsEvent.WantEditUsers, payload.data);
        }

        private void ViewRestorePurchasesHandler()
        {
            dispatcher.Dispatch(PurchasesEvent.RestorePurchases);
        }

        #endregion
    }

}
