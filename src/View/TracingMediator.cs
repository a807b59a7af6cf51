/*
 * Connects TracingView to the event dispatcher by passing both to a shared mini-game mediator
 * logic, and runs that logic's register and remove handling.
 */
#region

using strange.extensions.mediation.impl;

#endregion

namespace Velterel.View
{
  public class TracingMediator : EventMediator
  {
    #region Generated stuff

    [Inject]
    public TracingView View { get; set; }

    #endregion

    #region Unity lifecycle

    public override void OnRegister()
    {
      // Init must come before HandleOnRegister so the logic has the view and dispatcher when it
      // registers.
      _mediatorLogic.Init(View, dispatcher);
      _mediatorLogic.HandleOnRegister();
    }

    private void OnDestroy()
    {
      _mediatorLogic.HandleOnRemove();
    }

    #endregion end region Unity lifecycle

    #region Fields

    private BaseMiniGameMediatorLogic _mediatorLogic = new BaseMiniGameMediatorLogic();

    #endregion end region Fields
  }
}
