/*
 * Mediator for ClayView that passes the view and dispatcher to shared mini-game logic on register
 * and calls its removal handler on destroy.
 */
namespace Velterel.View
{
	public class ClayMediator : strange.extensions.mediation.impl.EventMediator
	{
		BaseMiniGameMediatorLogic _mediatorLogic = new BaseMiniGameMediatorLogic();
		[Inject] public ClayView View { get; set; }

		public override void OnRegister()
		{
			_mediatorLogic.Init(View, dispatcher);
			_mediatorLogic.HandleOnRegister();
		}

		void OnDestroy()
		{
			_mediatorLogic.HandleOnRemove();
		}
	}
}
