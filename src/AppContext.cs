/*
 * Sets up the StrangeIoC MVCS context that wires the app together. The constructor passes the root
 * MonoBehaviour to the base context, and the framework then calls mapBindings, which fills three
 * binders in a fixed order. Injection bindings give each model and service interface one shared
 * implementation instance. Mediation bindings pair each view type with the mediator that Strange
 * creates when that view registers with the context. Command bindings turn dispatched events into
 * command runs, and ContextEvent.START starts the app through StartCommand.
 */
using strange.extensions.context.api;
using strange.extensions.context.impl;
using Velterel.Controller;
using Velterel.Model;
using Velterel.Service;
using Velterel.View;
using Velterel.View.Popups;
using UnityEngine;

namespace Velterel
{
    public class AppContext : MVCSContext 
    {
        /// <summary>
        /// The given MonoBehaviour becomes the context view that the base Strange context roots
        /// itself on.
        /// </summary>
        public AppContext(MonoBehaviour view) : base(view) 
        {
        }

        /// <summary>
        /// Injection bindings are mapped first. Mediator and command bindings only name types, and
        /// their instances receive dependencies from the injection binder when Strange creates
        /// them.
        /// </summary>
        override protected void mapBindings()
        {
            MapInjectionBindings();
            MapMediationBindings();
            MapCommandBindings();
        }

        private void MapInjectionBindings()
        {
            // ToSingleton makes every injection point share one instance, so state held in a model
            // is visible to all mediators and commands. Dropping it would give each consumer its
            // own copy.
            injectionBinder.Bind<ICrossPromoModel>().To<CrossPromoModel>().ToSingleton();
            injectionBinder.Bind<IOptionsModel>().To<OptionsModel>().ToSingleton();
            injectionBinder.Bind<IUsersModel>().To<UsersModel>().ToSingleton();
            
            // Services are bound the same way as models, so each injected service is also one
            // shared instance.
            injectionBinder.Bind<IDownloadablesService>().To<DownloadablesService>().ToSingleton();
            
            injectionBinder.Bind<IPurchasesModel>().To<PurchasesModel>().ToSingleton();
            injectionBinder.Bind<ILocalizationModel>().To<LocalizationModel>().ToSingleton();
            
            injectionBinder.Bind<IPurchasesService>().To<PurchasesService>().ToSingleton();
            injectionBinder.Bind<IInternetConnection>().To<InternetConnection>().ToSingleton();
            injectionBinder.Bind<IContentUpdater>().To<ContentUpdater>().ToSingleton();
            injectionBinder.Bind<IAnalyticsService>().To<AnalyticsService>().ToSingleton();
            
            // The local and popup notification services each get their own singleton, separate
            // from the notifications model they work with.
            injectionBinder.Bind<ILocalNotificationsModel>().To<LocalNotificationsModel>().ToSingleton();
            injectionBinder.Bind<ILocalNotificationsService>().To<LocalNotificationsService>().ToSingleton();
            injectionBinder.Bind<IPopupNotificationsService>().To<PopupNotificationsService>().ToSingleton();
            injectionBinder.Bind<ISocialFeaturesService>().To<SocialFeaturesService>().ToSingleton();
            
            injectionBinder.Bind<ISoundService>().To<SoundService>().ToSingleton();
        }

        /// <summary>
        /// Each binding pairs one view type with one mediator type. A view whose type has no
        /// binding here gets no mediator and so receives no injected services through one.
        /// </summary>
        private void MapMediationBindings()
        {
            mediationBinder.Bind<MainView>().To<MainMediator>();
            
            mediationBinder.Bind<GameCoverView>().To<GameCoverMediator>();
            mediationBinder.Bind<ConfirmLanguageView>().To<ConfirmLanguageMediator>();
            mediationBinder.Bind<ChooseUserView>().To<ChooseUserMediator>();
            
            mediationBinder.Bind<MainMenuView>().To<MainMenuMediator>();
            mediationBinder.Bind<MainMenuUIView>().To<MainMenuUIMediator>();
            mediationBinder.Bind<OptionsView>().To<OptionsMediator>();
            mediationBinder.Bind<StoreView>().To<StoreMediator>();
            mediationBinder.Bind<CollectiblesView>().To<CollectiblesMediator>();
            mediationBinder.Bind<CollectiblesUIView>().To<CollectiblesUIMediator>();
            // A single mediator is bound for the mini-game UI base view type.
            mediationBinder.Bind<BaseMiniGameUIView>().To<BaseMiniGameUIMediator>();
            
            // Each mini-game screen and the outro have their own view-to-mediator pair.
            mediationBinder.Bind<Intro>().To<IntroMediator>();
            mediationBinder.Bind<BonusBallsView>().To<BonusBallsMediator>();
            mediationBinder.Bind<BonusMemoView>().To<BonusMemoMediator>();
            mediationBinder.Bind<BonusNameView>().To<BonusNameMediator>();
            mediationBinder.Bind<ClayView>().To<ClayMediator>();
            mediationBinder.Bind<PuzzleView>().To<PuzzleMediator>();
            mediationBinder.Bind<RobotsView>().To<RobotsMediator>();
            mediationBinder.Bind<TracingView>().To<TracingMediator>();
            mediationBinder.Bind<TubTimeView>().To<TubTimeMediator>();
            mediationBinder.Bind<OutroView>().To<OutroMediator>();
            
            // Popup views are mediated the same way as full screens.
            mediationBinder.Bind<RateUsView>().To<RateUsMediator>();
            mediationBinder.Bind<PremiumBundleView>().To<PremiumBundleMediator>();
            mediationBinder.Bind<GamesPackView>().To<GamesPackMediator>();
            mediationBinder.Bind<TracingPackView>().To<TracingPackMediator>();
            mediationBinder.Bind<OfferNotificationView>().To<OfferNotificationMediator>();
        }

        /// <summary>
        /// Each event maps to one or more command types, and Strange creates a fresh command
        /// instance for each dispatch.
        /// </summary>
        private void MapCommandBindings()
        {
            // Once removes this binding after its first run, so any later START dispatch runs no
            // command.
            commandBinder.Bind(ContextEvent.START)
                .To<StartCommand>()
                .Once();
            
            // Buying and restoring purchases are separate events, each with its own command.
            commandBinder.Bind(PurchasesEvent.WantBuy)
                .To<TryBuyPurchaseCommand>();
            
            commandBinder.Bind(PurchasesEvent.RestorePurchases)
                .To<RestorePurchasesCommand>();
            
            // Screen navigation is event-driven: a view dispatches a want-open event, and a show
            // command does the switching.
            commandBinder.Bind(ScreensEvent.WantOpenMainMenu)
                .To<ShowMainMenuCommand>();
            
            commandBinder.Bind(ScreensEvent.WantOpenOptions)
                .To<ShowOptionsCommand>();
            
            commandBinder.Bind(ScreensEvent.WantOpenCollectibles)
                .To<ShowCollectiblesCommand>();
            
            commandBinder.Bind(ScreensEvent.WantOpenMiniGame)
                .To<ShowMiniGameCommand>();
            
            // A close request goes through ShowRateUsOrExitCommand instead of quitting directly.
            commandBinder.Bind(ScreensEvent.WantCloseGame)
                .To<ShowRateUsOrExitCommand>();
            
            // Once the main view reports that it has started, the pre-menu screens are shown.
            commandBinder.Bind(MainViewEvent.Started)
                .To<ShowPremenuScreensCommand>();
            
            // A periodic event from the main view is turned into a tracking command once per
            // minute.
            commandBinder.Bind(MainViewEvent.MinutePassed)
                .To<TrackMinuteCommand>();
            
            commandBinder.Bind(MiniGameEvent.HomeClicked)
                .To<QuitMiniGameCommand>();

            commandBinder.Bind(MiniGameEvent.Started)
                .To<StartMiniGameCommand>();
            
            commandBinder.Bind(MiniGameEvent.Finished)
                .To<FinishMiniGameCommand>();
            
            // One event runs two commands in the order listed, so options are saved before the
            // main menu is shown. Without InSequence, a command that retains itself does not hold
            // back the next one.
            commandBinder.Bind(OptionsEvent.HomeClicked)
                .To<SaveOptionsCommand>()
                .To<ShowMainMenuCommand>();
            
            commandBinder.Bind(OptionsEvent.WantResetStats)
                .To<ResetStatsCommand>();
            
            commandBinder.Bind(OptionsEvent.WantChooseLanguage)
                .To<ShowChooseLanguageFromOptionsCommand>();
            
            commandBinder.Bind(OptionsEvent.WantEditUsers)
                .To<ShowEditUsersFromOptionsCommand>();
            
            commandBinder.Bind(RateUsEvent.WantCollectGift)
                .To<CollectGiftCommand>();
        }
    }
}
