/*
 * Requests the main menu by dispatching MustOpenMainMenu, with no payload.
 */
using strange.extensions.command.impl;
using UnityEngine;

namespace Velterel.Controller
{
	public class ShowMainMenuCommand : EventCommand
	{
		public override void Execute()
		{
			dispatcher.Dispatch(ScreensEvent.MustOpenMainMenu);
		}
	}
}
