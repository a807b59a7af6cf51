/*
 * Forwards the menu overlay's requests to open collectibles or options from the view's dispatcher
 * to the context dispatcher, without payload. OnDestroy removes both listeners.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using Velterel.Controller;

namespace Velterel.View
{
    public class MainMenuUIMediator : EventMediator
    {
        [Inject]
        public MainMenuUIView View { get; set; }

        public override void OnRegister()
        {
            View.dispatcher.AddListener(ScreensEvent.WantOpenCollectibles, ViewWantOpenCollectiblesHandler);
            View.dispatcher.AddListener(ScreensEvent.WantOpenOptions, ViewWantOpenOptionsHandler);
        }

        private void OnDestroy()
        {
            View.dispatcher.RemoveListener(ScreensEvent.WantOpenCollectibles, ViewWantOpenCollectiblesHandler);
            View.dispatcher.RemoveListener(ScreensEvent.WantOpenOptions, ViewWantOpenOptionsHandler);
        }

        /// <summary>
        /// Handlers take no arguments because neither event's data is used.
        /// </summary>
        private void ViewWantOpenCollectiblesHandler()
        {
            dispatcher.Dispatch(ScreensEvent.WantOpenCollectibles);
        }

        private void ViewWantOpenOptionsHandler()
        {
            dispatcher.Dispatch(ScreensEvent.WantOpenOptions);
        }
    }
}
