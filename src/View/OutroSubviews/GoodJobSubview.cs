/*
 * Shows a "great job" panel with a Next button. Next becomes touchable once its scale-up finishes,
 * and it presses itself after 4 s if untouched. A press asks ActivitiesSet for the letter after
 * the stored one and picks the mini-game for it. It then starts shrinking both objects and, 0.325
 * s later, hands the mini-game and letter to the OnNext callback. Start assigns the touch handler
 * and leaves the dispatcher off; only ActivateNextButton turns it on.
 */
#region using

using System;
using Velterel.Model;
using Velterel.Service;
using Velterel.View.Components;
using Velterel.View.Utils;
using UnityEngine;

#endregion

namespace Velterel.View.OutroSubviews
{
  public class GoodJobSubview : MonoBehaviour
  {
    #region UI

    [SerializeField]
    private GameObject _gameObjectGreatJob;
    [SerializeField]
    private GameObject _gameObjectNext;
    [SerializeField]
    private TouchDispatcher _touchDispatcherNext;

    #endregion

    #region Callbacks

    /// <summary>
    /// A no-op default, so a callback before Show does nothing.
    /// </summary>
    private Action<MiniGame, string> _onNext = (m, s) => { };

    #endregion

    /// <summary>
    /// Set by Show; GoNext derives the following letter and its index from it.
    /// </summary>
    private string _letter;

    #region Public

    public void Show(string letter, Action<MiniGame, string> OnNext)
    {
      _letter = letter;
      _onNext = OnNext;
      ActivateGreatJob();
      SoundService.PlaySound("sfx_mini_game_great_job");
    }

    #endregion

    #region Unity

    void Start()
    {
      _touchDispatcherNext.OnTouched = NextTouchedHandler;
      _touchDispatcherNext.enabled = false;
    }

    #endregion

    #region private methods

    private void ActivateGreatJob()
    {
      _gameObjectGreatJob.SetActive(true);
      // Resets the scale because DeactivateGreatJob leaves the panel shrunk from the previous
      // round.
      _gameObjectGreatJob.transform.localScale = Vector3.one;
      ActivateNextButton();
    }

    private void ActivateNextButton()
    {
      _gameObjectNext.SetActive(true);
      _gameObjectNext.transform.localScale = Vector3.one;
      TweensUtil.DoScaleUp(_gameObjectNext.transform, () =>
      {
        _touchDispatcherNext.enabled = true;
        StartCoroutine(PressNextAfterDelayCoroutine());
      });
    }

    /// <summary>
    /// Only the Games activity set picks the mini-game by the next letter's index; any other set
    /// always goes to Tracing.
    /// </summary>
    private void GoNext()
    {
      var index = ActivitiesSet.GetNextLetterIndex(_letter);
      var nextLetter = ActivitiesSet.GetNextLetter(_letter);
      // The index is looked up separately from the letter, because only the Games branch uses it.
      var nextMiniGame = (ActivitiesSet.CurrentActivitiesSet == ActivitiesSet.Type.Games) ? ActivitiesSet.GetGameFor(index) : MiniGame.Tracing;
      // Hide only starts the shrink tweens; the callback follows 0.325 s later through
      // CallNextCoroutine.
      Hide();
      StartCoroutine(CallNextCoroutine(nextLetter, nextMiniGame));
    }

    private void Hide()
    {
      DeactivateGreatJob();
      DeactivateNextButton();
    }

    private void DeactivateGreatJob()
    {
      // Starts the shrink from full size, whatever scale the panel was left at.
      _gameObjectGreatJob.transform.localScale = Vector3.one;
      TweensUtil.DoScaleDown(_gameObjectGreatJob.transform, () =>
      {
        _gameObjectGreatJob.SetActive(false);
      });
    }

    private void DeactivateNextButton()
    {
      TweensUtil.DoScaleDown(_gameObjectNext.transform, () =>
      {
        _gameObjectNext.SetActive(false);
      });
    }

    private void NextTouchedHandler(object data)
    {
      // Disabling first blocks repeat touches and cancels the pending auto-press, which checks
      // this flag.
      _touchDispatcherNext.enabled = false;
     global::Velterel.Service.SoundService.PlaySound("sfx_ui_boing");
      TweensUtil.DoBump(_gameObjectNext.transform, () =>
      {
        GoNext();
      });
    }

    #endregion

    #region coroutines

    private System.Collections.IEnumerator PressNextAfterDelayCoroutine()
    {
      yield return new WaitForSeconds(4f);
      // Runs only if nobody pressed Next during the 4 s wait.
      if(_touchDispatcherNext.enabled)
      {
        NextTouchedHandler(null);
      }
    }

    private System.Collections.IEnumerator CallNextCoroutine(string nextLetter, MiniGame nextMiniGame)
    {
      yield return new WaitForSeconds(0.325f);
      _onNext(nextMiniGame, nextLetter);
    }

    #endregion
  }
}
