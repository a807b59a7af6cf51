/*
 * Boots the app in a fixed order, then builds the main view. The options are loaded before
 * localization starts, because LocalizationModel.Init receives the stored language from them.
 * AppEnteredTimes is incremented right after it is loaded, so a first run sees 1, the value that
 * ShowPremenuScreensCommand checks.
 */
using strange.extensions.command.impl;
using strange.extensions.context.api;
using Velterel;
using Velterel.Model;
using Velterel.Service;
using Velterel.View;
using UnityEngine;


namespace Velterel.Controller
{
    public class StartCommand : EventCommand
    {
		[Inject(ContextKeys.CONTEXT_VIEW)]
		public GameObject ContextView { get; set; }

		[Inject]
		public IContentUpdater ContentUpdater { get; set; }
		
		[Inject]
		public IAnalyticsService Analytics { get; set; }
		
		[Inject]
		public ILocalNotificationsService LocalNotification { get; set; }
		
		[Inject]
		public ILocalNotificationsModel LocalNotificationsModel { get; set; }
		
		[Inject]
		public IOptionsModel OptionsModel { get; set; }

		[Inject]
		public IUsersModel UsersModel { get; set; }
		
		[Inject]
		public IPurchasesModel PurchasesModel { get; set; }
		
		[Inject]
		public ILocalizationModel LocalizationModel { get; set; }

		[Inject]
		public ISoundService SoundService { get; set; }

		[Inject]
		public IPurchasesService PurchasesService { get; set; }

		[Inject]
		public ICrossPromoModel CrossPromoModel { get; set; }

		public override void Execute()
		{
			CrossPromoModel.Init();

			OptionsModel.Load();
			UsersModel.Load();

			LocalizationModel.Init(Velterel.Model.OptionsModel.LocalizationLanguage);

			ContentUpdater.UpdateContentIfRequired();

			Analytics.Init();

			LocalNotification.Init();
			LocalNotificationsModel.Load();
			LocalNotificationsModel.AppEnteredTimes++;

			PurchasesModel.Load();
			PurchasesService.Init();
			SoundService.Init();

			CreateMainView();
		}

		private void CreateMainView()
		{
			// The new "Main View" object gets a MainView, which is initialised with the context
			// view's Root and its transform.
			var contextView = ContextView.GetComponent<AppContextView>();
			var viewObject = new GameObject("Main View");
		
			var mainView = viewObject.AddComponent<MainView>();
			mainView.Init(contextView.Root, contextView.transform);
		}
    }
}
