/*
 * Requests the options screen, passing the current options from the options model in an
 * OpenOptions payload.
 */
using strange.extensions.command.impl;
using UnityEngine;
using Velterel.Model;
using Velterel.View;

namespace Velterel.Controller
{
	public class ShowOptionsCommand : EventCommand
	{
		[Inject]
		public IOptionsModel OptionsModel { get; set; }


		public override void Execute()
		{
			dispatcher.Dispatch(ScreensEvent.MustOpenOptions,
				new ScreensEventPayloads.OpenOptions(OptionsModel.GetOptionsInstance()));
		}
	}
}
