/*
 * Relays mini-game events between a mini-game view's own dispatcher and the shared context
 * dispatcher, and defines the payload objects those events carry. A mediator calls Init with its
 * view and dispatcher, then HandleOnRegister to subscribe. WantOpenMiniGame, Started and Finished
 * raised by the view are dispatched again on the shared dispatcher with the same data.
 * MustShowOutro arriving on the shared dispatcher becomes a ShowOutro call on the view.
 * HandleOnRemove detaches the same four listeners, so it pairs with an earlier HandleOnRegister.
 */
using UnityEngine;
using Velterel.Constants;
using Velterel.Service;
using strange.extensions.dispatcher.eventdispatcher.api;
using Velterel.Controller;

namespace Velterel.View
{
	public class MiniGameEventPayloads
	{
		public class HomeClicked
		{
			public Velterel.Model.MiniGame MiniGame { get; private set; }
			public bool IsFinished { get; private set; }

			public HomeClicked (Velterel.Model.MiniGame miniGame, bool isFinished)
			{
				this.MiniGame = miniGame;
				this.IsFinished = isFinished;
			}
		}

		public class MustShowOutro
		{
			public int Progress { get; private set; }
			public bool HasBonus { get; private set; }
			public string Collectible { get; private set; }
			public Velterel.Model.MiniGame MiniGame { get; private set; }

			/// <summary>
			/// A caller that passes only progress and the bonus flag gets an empty collectible and
			/// BonusMemo as the game.
			/// </summary>
			public MustShowOutro (int progress, bool hasBonus, string collectible = "", Velterel.Model.MiniGame miniGame = Velterel.Model.MiniGame.BonusMemo)
			{
				this.Progress = progress;
				this.HasBonus = hasBonus;
				this.Collectible = collectible;
				this.MiniGame = miniGame;
			}
		}
	}

	public class BaseMiniGameMediatorLogic
	{
		private BaseMiniGameView _view;
		private IEventDispatcher _dispatcher;

		public void Init(BaseMiniGameView view, IEventDispatcher dispatcher)
		{
			this._view = view;
			this._dispatcher = dispatcher;
		}

		/// <summary>
		/// Init must run first, because both dispatchers are dereferenced here and a null view or
		/// dispatcher throws.
		/// </summary>
		public void HandleOnRegister()
		{
			this._view.dispatcher.AddListener(ScreensEvent.WantOpenMiniGame, this.ViewWantOpenMiniGameHandler);

			this._view.dispatcher.AddListener(MiniGameEvent.Started, this.ViewStartedHandler);
			this._view.dispatcher.AddListener(MiniGameEvent.Finished, this.ViewFinishedHandler);

			this._dispatcher.AddListener(MiniGameEvent.MustShowOutro, this.MustShowOutroHandler);
		}

		/// <summary>
		/// Passes the same method groups as HandleOnRegister so that the dispatcher can match and
		/// remove each listener.
		/// </summary>
		public void HandleOnRemove()
		{
			this._view.dispatcher.RemoveListener(ScreensEvent.WantOpenMiniGame, this.ViewWantOpenMiniGameHandler);

			this._view.dispatcher.RemoveListener(MiniGameEvent.Started, this.ViewStartedHandler);
			this._view.dispatcher.RemoveListener(MiniGameEvent.Finished, this.ViewFinishedHandler);

			this._dispatcher.RemoveListener(MiniGameEvent.MustShowOutro, this.MustShowOutroHandler);
		}

		private void ViewStartedHandler (IEvent payload)
		{
			this._dispatcher.Dispatch(MiniGameEvent.Started, payload.data);
		}

		private void ViewFinishedHandler(IEvent payload)
		{
			this._dispatcher.Dispatch(MiniGameEvent.Finished, payload.data);
		}

		private void MustShowOutroHandler(IEvent payload)
		{
			// Any payload data that is not a MustShowOutro makes this cast throw
			// InvalidCastException. The IMiniGame cast below holds because BaseMiniGameView
			// implements IMiniGame.
			MiniGameEventPayloads.MustShowOutro outroPayload = (MiniGameEventPayloads.MustShowOutro)payload.data;
			
			((IMiniGame)this._view).ShowOutro(outroPayload.Progress, outroPayload.HasBonus, outroPayload.Collectible, outroPayload.MiniGame);
		}

		private void ViewWantOpenMiniGameHandler (IEvent payload)
		{
			this._dispatcher.Dispatch(ScreensEvent.WantOpenMiniGame, payload.data);
		}
	}
}
