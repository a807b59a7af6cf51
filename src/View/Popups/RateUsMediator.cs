using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using Velterel.Controller;
using Velterel.Model;

namespace Velterel.View.Popups
{
    /// <summary>
    /// A passed rating marks the app as rated, so the prompt never comes back, and asks
    /// CollectGiftCommand for the gift; the collected letter is handed back to the view.
    /// </summary>
    public class RateUsMediator : EventMediator
    {
        [Inject]
        public RateUsView View { get; set; }

        [Inject]
        public ILocalNotificationsModel LocalNotificationsModel { get; set; }

        public override void OnRegister()
        {
            View.dispatcher.AddListener(RateUsEvent.WantCollectGift, ViewWantCollectGiftHandler);
            dispatcher.AddListener(GiftCommandEvent.GiftCollected, GiftCollectedHandler);
        }

        public override void OnRemove()
        {
            View.dispatcher.RemoveListener(RateUsEvent.WantCollectGift, ViewWantCollectGiftHandler);
            dispatcher.RemoveListener(GiftCommandEvent.GiftCollected, GiftCollectedHandler);
        }

        private void ViewWantCollectGiftHandler(IEvent payload)
        {
            LocalNotificationsModel.AppWasRated = true;
            LocalNotificationsModel.Save();
            dispatcher.Dispatch(RateUsEvent.WantCollectGift);
        }

        private void GiftCollectedHandler(IEvent payload)
        {
            View.ShowGift((string)payload.data);
        }
    }
}
