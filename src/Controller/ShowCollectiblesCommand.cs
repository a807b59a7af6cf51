/*
 * Requests the collectibles screen by dispatching MustOpenCollectibles, with no payload.
 */
using strange.extensions.command.impl;
using UnityEngine;

namespace Velterel.Controller
{
	public class ShowCollectiblesCommand : EventCommand
	{
		public override void Execute()
		{
			dispatcher.Dispatch(ScreensEvent.MustOpenCollectibles);
		}
	}
}
