/*
 * Strange mediator for the bonus balls view that reuses BaseMiniGameMediatorLogic. OnRegister
 * passes the injected view and the dispatcher and subscribes the shared relays, and Unity's
 * OnDestroy removes them.
 */
using Velterel.Constants;
using Velterel.Controller;
using Velterel.Model;
using Velterel.Service;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace Velterel.View
{
	public class BonusBallsMediator : EventMediator
	{
		private BaseMiniGameMediatorLogic _mediatorLogic = new BaseMiniGameMediatorLogic();

		[Inject] public BonusBallsView View { get; set; }

		public override void OnRegister()
		{
			this._mediatorLogic.Init(this.View, this.dispatcher);
			this._mediatorLogic.HandleOnRegister();
		}

		private void OnDestroy()
		{
			this._mediatorLogic.HandleOnRemove();
		}
	}
}
