/*
 * Strange mediator for the mini-game UI view. OnRegister gives the injected view and the
 * mediator's dispatcher to a BaseMiniGameUIMediatorLogic and subscribes it, and Unity's OnDestroy
 * unsubscribes it.
 */
using Velterel.Controller;
using UnityEngine;
using strange.extensions.mediation.impl;

namespace Velterel.View
{
	public class BaseMiniGameUIMediator : EventMediator
	{
		private BaseMiniGameUIMediatorLogic _mediatorLogic = new BaseMiniGameUIMediatorLogic();

		[Inject] public BaseMiniGameUIView View { get; set; }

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
