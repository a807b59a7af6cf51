/*
 * Links MainView to the context dispatcher in both directions. Started and MinutePassed from the
 * view's own dispatcher are re-sent under the same keys on the context dispatcher. Each MustOpen
 * request from the context becomes a View.ChangeScreen call with the matching prefab paths.
 * Screens given only a UI path always take MainView's fading transition, while those that also
 * have a game prefab can use the between-screen transition.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using Velterel.Controller;
using Velterel.Constants;
using Velterel.Model;

namespace Velterel.View
{
    public class MainMediator : EventMediator
    {
        [Inject]
        public MainView View { get; set; }       

        public override void OnRegister()
        {
            View.dispatcher.AddListener(MainViewEvent.Started, ViewStartedHandler);
            View.dispatcher.AddListener(MainViewEvent.MinutePassed, ViewMinutePassedHandler);
            // Handlers are registered either with no arguments or with an IEvent; only the IEvent
            // ones read payload.data.
            dispatcher.AddListener(ScreensEvent.MustOpenGameCover, MustOpenGameCoverHandler);
            dispatcher.AddListener(ScreensEvent.MustOpenConfirmLanguage, MustOpenConfirmLanguageHandler);
            dispatcher.AddListener(ScreensEvent.MustOpenChooseUser, MustOpenChooseUserHandler);
            dispatcher.AddListener(ScreensEvent.MustOpenMainMenu, MustOpenMainMenuHandler);
            dispatcher.AddListener(ScreensEvent.MustOpenOptions, MustOpenOptionsHandler);
            dispatcher.AddListener(ScreensEvent.MustOpenCollectibles, MustOpenCollectiblesHandler);
            dispatcher.AddListener(ScreensEvent.MustOpenMiniGame, MustOpenMiniGameHandler);
        }

        private void OnDestroy()
        {
        }

        /// <summary>
        /// View.dispatcher and the mediator's dispatcher are separate objects, so re-dispatching
        /// the same key does not loop back here.
        /// </summary>
        private void ViewStartedHandler()
        {
            dispatcher.Dispatch(MainViewEvent.Started);
        }

        private void ViewMinutePassedHandler()
        {
            dispatcher.Dispatch(MainViewEvent.MinutePassed);
        }

        private void MustOpenGameCoverHandler()
        {
            View.ChangeScreen(UIPrefabPathes.GameCoverScreen, null);
        }

        private void MustOpenConfirmLanguageHandler(strange.extensions.dispatcher.eventdispatcher.api.IEvent payload)
        {
            View.ChangeScreen(UIPrefabPathes.ConfirmLanguageScreen, payload.data);
        }

        private void MustOpenChooseUserHandler(strange.extensions.dispatcher.eventdispatcher.api.IEvent payload)
        {
            View.ChangeScreen(UIPrefabPathes.ChooseUserScreen, payload.data);
        }

        private void MustOpenMainMenuHandler()
        {
            // The counter is incremented on every request to open the main menu, before the screen
            // changes.
            CrossPromoModel.IncrementOpenMainMenuTimes();
            View.ChangeScreen(UIPrefabPathes.MainMenuUI, GamePrefabPathes.MainMenu, null);
        }

        private void MustOpenOptionsHandler(strange.extensions.dispatcher.eventdispatcher.api.IEvent payload)
        {
            View.ChangeScreen(UIPrefabPathes.OptionsUI, payload.data);
        }

        private void MustOpenCollectiblesHandler()
        {
            View.ChangeScreen(UIPrefabPathes.CollectiblesUI, GamePrefabPathes.Collectibles, null);
        }

        private void MustOpenMiniGameHandler(strange.extensions.dispatcher.eventdispatcher.api.IEvent payload)
        {
            // The cast throws if payload.data is not an OpenMiniGame. The whole payload object,
            // not just MiniGame, becomes the screen parameters.
            var data = (ScreensEventPayloads.OpenMiniGame)payload.data;
            var miniGame = data.MiniGame;
            View.ChangeScreen(UIPrefabPathes.MiniGames.GetFor(miniGame), GamePrefabPathes.MiniGames.GetFor(miniGame), data);
        }
    }
}
