/*
 * Casts the event data to Purchase.Type and hands it to the purchases service, which carries out
 * the purchase attempt.
 */
using strange.extensions.command.impl;
using Velterel.Service;
using Velterel.Model;

namespace Velterel.Controller
{
	public class TryBuyPurchaseCommand : EventCommand
	{
		[Inject]
		public IPurchasesService PurchasesService { get; set; }

		[Inject]
		public global::strange.extensions.dispatcher.eventdispatcher.api.IEvent Event { get; set; }

		public override void Execute()
		{
			PurchasesService.TryBuyPurchase((Purchase.Type)Event.data);
		}
	}
}
