/*
 * Awards a random collectible from those active but not yet collected, saves purchases, and
 * dispatches GiftCollected with the chosen key.
 */
using System.Linq;
using strange.extensions.command.impl;
using UnityEngine;
using Velterel.Model;

namespace Velterel.Controller
{
	public class CollectGiftCommand : EventCommand
	{
		[Inject]
		public IPurchasesModel PurchasesModel { get; set; }

		public override void Execute()
		{
			var collectibles = Model.PurchasesModel.GetActivedButNotCollected();
			// Random.Range with ints excludes the upper bound, so the index stays below Count.
			var collectibleTypeKey = collectibles[Random.Range(0, collectibles.Count)];
			PurchasesModel.AddCollectible(collectibleTypeKey);
			PurchasesModel.Save();

			dispatcher.Dispatch(GiftCommandEvent.GiftCollected, collectibleTypeKey);
		}
	}
}
