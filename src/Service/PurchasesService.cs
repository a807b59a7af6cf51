using System;
using StandIn.Billing;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using Velterel.Model;

namespace Velterel.Service
{
	/// <summary>
	/// Buys and restores the packs through the store. Product IDs come from the notifications
	/// config (ShopOfferKey), in Purchase.Type order. A paid product is added to the purchases,
	/// saved, and announced with PurchasesServiceEvent.BuySuccess.
	/// </summary>
	public class PurchasesService : IPurchasesService
	{
		[Inject(ContextKeys.CONTEXT_DISPATCHER)]
		public IEventDispatcher Dispatcher { get; set; }

		[Inject]
		public IPurchasesModel PurchasesModel { get; set; }

		[Inject]
		public ILocalNotificationsModel LocalNotificationsModel { get; set; }

		private string[] _productIDs;

		/// <summary>
		/// Sets the products the store offers, so an empty list (no store or no internet) makes
		/// every price read "no internet".
		/// </summary>
		void IPurchasesService.Init()
		{
			_productIDs = LocalNotificationsModel.GetLoadedStringData(Model.LocalNotificationsModel.ShopOfferKey).Split(',');
			Store.OnPurchased = PurchasedHandler;
			Store.OnPurchaseFailed = id => AnalyticsService.Log(AnalyticsService.PurchaseFailed, id);

			var products = Store.GetProducts(_productIDs);
			var available = new Purchase[products.Length];
			for (int i = 0; i < products.Length; i++)
			{
				available[i] = new Purchase(TypeFor(products[i].ID), products[i].ID);
				available[i].PurchasePrice = products[i].Price;
				available[i].PurchasePriceFloat = products[i].PriceValue;
			}
			PurchasesModel.AwailableProducts = available;
		}

		void IPurchasesService.TryBuyPurchase(Purchase.Type purchaseType)
		{
			Store.Buy(_productIDs[(int)purchaseType]);
		}

		void IPurchasesService.RestorePurchases()
		{
			foreach (var id in Store.Restore())
			{
				PurchasedHandler(id);
			}
		}

		private Purchase.Type TypeFor(string id)
		{
			return (Purchase.Type)Array.IndexOf(_productIDs, id);
		}

		private void PurchasedHandler(string id)
		{
			AnalyticsService.Log(AnalyticsService.PurchaseOK, id);
			PurchasesModel.AddPurchase(TypeFor(id));
			PurchasesModel.Save();
			Dispatcher.Dispatch(PurchasesServiceEvent.BuySuccess);
		}
	}
}
