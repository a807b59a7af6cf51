/*
 * Passes the collectibles view's main-menu request on to the application dispatcher. The view
 * fires the request when its home handler runs, and this mediator dispatches it again without a
 * payload.
 */
using Velterel.Controller;

namespace Velterel.View
{
    public class CollectiblesMediator : strange.extensions.mediation.impl.EventMediator
    {
        [Inject]
        public CollectiblesView View { get; set; }
		
        public override void OnRegister()
		{   
			//Subscribe for local View events
			View.dispatcher.AddListener(ScreensEvent.WantOpenMainMenu, ViewHomeClickedHandler);
		}
		
		/// <summary>
		/// Undoes the subscription made in OnRegister.
		/// </summary>
		private void OnDestroy()
		{  
            View.dispatcher.RemoveListener(ScreensEvent.WantOpenMainMenu, ViewHomeClickedHandler);
        }

		private void ViewHomeClickedHandler()
		{
            dispatcher.Dispatch(ScreensEvent.WantOpenMainMenu);
        }
    }
}
