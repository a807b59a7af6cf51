using System.Collections.Generic;
using Velterel.Model;
using Velterel.Service;

namespace Velterel.View.Popups
{
    /// <summary>
    /// The premium bundle offer that PopupNotificationsService shows on an offer day. Its extra
    /// data holds "type": SuperUpgradeOffering sells the super offer bundle, UpgradeOffering and
    /// UpgradeOffer the regular one, each with its own analytics events.
    /// </summary>
    public class OfferNotificationView : PurchasePopupView
    {
        private const string SuperOfferType = "SuperUpgradeOffering";

        protected override void SetPurchases()
        {
            _purchaseType = Purchase.Type.PremiumBundle;
        }

        protected override void StartWith(object extraData)
        {
            if (((Dictionary<string, string>)extraData)["type"] == SuperOfferType)
            {
                _purchaseType = Purchase.Type.PremiumBundleSuperOffer;
                _analyticsOKEventName = AnalyticsService.SuperOfferSelectedOK;
                _analyticsCancelEventName = AnalyticsService.SuperOfferSelectedClose;
            }
            else
            {
                _analyticsOKEventName = AnalyticsService.UpgradeOfferSelectedOK;
                _analyticsCancelEventName = AnalyticsService.UpgradeOfferSelectedClose;
            }
        }
    }
}
