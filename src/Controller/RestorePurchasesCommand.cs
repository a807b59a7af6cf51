/*
 * Forwards a restore request to the injected purchases service; any result comes from that
 * service, not from this command.
 */
using strange.extensions.command.impl;
using UnityEngine;
using Velterel.Service;

namespace Velterel.Controller
{
	public class RestorePurchasesCommand : EventCommand
	{
		[Inject]
		public IPurchasesService PurchasesService { get; set; }

		public override void Execute()
		{
			PurchasesService.RestorePurchases();
		}
	}
}
