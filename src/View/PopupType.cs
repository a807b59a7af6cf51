namespace Velterel.View
{
    /// <summary>
    /// Each member name is the name of its prefab under UIPrefabPathes.Popups.
    /// </summary>
    public enum PopupType
    {
        Tutorial,
        RateUs,
        OfferNotification,
        CrossAppOffer,
        CrossPromo,
        Store,
        ConfirmPopup,
        WarningPopup,
        BuyConfirmation,
        BuyTraceConfirmation,
        ComingSoon,
        CoinPurchase,
        StarsPurchase
    }
}
