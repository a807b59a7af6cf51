/*
 * Forwards the UI view's HomeClicked event, with its payload unchanged, from the view's own
 * dispatcher to the shared dispatcher given to Init. Init must come before HandleOnRegister, and
 * HandleOnRemove detaches the one listener that registration added.
 */
using Velterel.Controller;
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace Velterel.View
{
	public class BaseMiniGameUIMediatorLogic
	{
		private EventView _view;
		private IEventDispatcher _dispatcher;

		public void Init(EventView view, IEventDispatcher dispatcher)
		{
			this._view = view;
			this._dispatcher = dispatcher;
		}

		public void HandleOnRegister()
		{
			this._view.dispatcher.AddListener(MiniGameEvent.HomeClicked, this.ViewHomeClickedHandler);
		}

		public void HandleOnRemove()
		{
			this._view.dispatcher.RemoveListener(MiniGameEvent.HomeClicked, this.ViewHomeClickedHandler);
		}

		private void ViewHomeClickedHandler(IEvent payload)
		{
			this._dispatcher.Dispatch(MiniGameEvent.HomeClicked, payload.data);
		}
	}
}
