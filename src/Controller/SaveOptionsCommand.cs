/*
 * Persists the options model, then asks the content updater to download video when its own
 * conditions require it; the save runs first.
 */
using strange.extensions.command.impl;
using UnityEngine;
using Velterel.Model;
using Velterel.Service;

namespace Velterel.Controller
{
	public class SaveOptionsCommand : EventCommand
	{
		[Inject]
		public IOptionsModel OptionsModel { get; set; }

		[Inject]
		public ILocalNotificationsModel LocalNotificationsModelObj { get; set; }

		[Inject]
		public IContentUpdater ContentUpdater { get; set; }


		public override void Execute()
		{
			OptionsModel.Save();

			ContentUpdater.DownloadVideoIfRequired();
		}
	}
}
