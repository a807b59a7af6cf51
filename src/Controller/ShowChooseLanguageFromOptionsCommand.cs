/*
 * Opens the confirm-language screen from options and waits for ConfirmLanguageEvent.Confirmed.
 * When it arrives, the command applies and saves the chosen language, removes its listener,
 * releases itself and asks for the options screen again.
 */
using strange.extensions.command.impl;
using UnityEngine;
using Velterel.Model;
using Velterel.View;

namespace Velterel.Controller
{
	public class ShowChooseLanguageFromOptionsCommand : EventCommand
	{
		[Inject]
		public IOptionsModel OptionsModel { get; set; }


		public override void Execute()
		{
			// Retain keeps the command alive after Execute returns until Finish calls Release. The
			// listener is added before the dispatch so that no confirmation is missed.
			Retain();
			AddContextListeners();

			dispatcher.Dispatch(ScreensEvent.MustOpenConfirmLanguage,
				new ScreensEventPayloads.OpenConfirmLanguage(true));
		}

		private void AddContextListeners()
		{
			dispatcher.AddListener(ConfirmLanguageEvent.Confirmed, ConfirmLanguageConfirmedHandler);
		}

		private void Finish()
		{
			RemoveContextListeners();
			Release();

			dispatcher.Dispatch(ScreensEvent.WantOpenOptions);
		}

		private void RemoveContextListeners()
		{
			dispatcher.RemoveListener(ConfirmLanguageEvent.Confirmed, ConfirmLanguageConfirmedHandler);
		}

		private void ConfirmLanguageConfirmedHandler(global::strange.extensions.dispatcher.eventdispatcher.api.IEvent payload)
		{
			var localizationLanguage = (LocalizationLanguage)payload.data;
			LocalizationModel.SetCurrentLanguage(localizationLanguage);
			OptionsModel.GetOptionsInstance().LocalizationLanguage = localizationLanguage;
			OptionsModel.Save();

			Finish();
		}
	}
}
