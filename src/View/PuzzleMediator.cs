/*
 * Connects the injected PuzzleView to the shared mini-game mediator logic: OnRegister hands it the
 * view and dispatcher before its registration step, and OnDestroy runs its removal step.
 */
#region using

using Biz.cylaVik.DragonBones_v_ColoredMeshes;
using DG.Tweening;
using Velterel.Constants;
using Velterel.Model;
using Velterel.Service;
using Velterel.View.Components;
using Velterel.View.Utils;
using strange.extensions.mediation.impl;
using UnityEngine;
using ViewUtil = Velterel.View.Utils.ViewUtil;

#endregion

namespace Velterel.View
{
  #region using
  using View = PuzzleView;
  #endregion
  public class PuzzleMediator : EventMediator
  {
    [Inject]
    public View View { get; set; }

    /// <summary>
    /// Each mediator owns one instance; Init must come before HandleOnRegister, the order that
    /// OnRegister keeps.
    /// </summary>
    private BaseMiniGameMediatorLogic _mediatorLogic = new BaseMiniGameMediatorLogic();

    #region Overrides of EventMediator
    public override void OnRegister()
    {
      _mediatorLogic.Init(View, dispatcher);
      _mediatorLogic.HandleOnRegister();
    }

    private void OnDestroy()
    {
      _mediatorLogic.HandleOnRemove();
    }
    #endregion
  }
}
