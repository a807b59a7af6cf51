/*
 * Runs the letter-tracing mini-game. It builds the background, paper, letter outline and guide
 * points, then traces the letter one part at a time, with a PartManager for each part that Update
 * keeps driving. When the last part succeeds, every part animates and the success count goes up.
 * After five successes the game finishes; before that, it waits a delay set by the painter type,
 * moves on to the next painter type and restarts from part 0.
 */
#region

using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Velterel.Constants;
using Velterel.Model;
using Velterel.Service;
using Velterel.View.TracingConstants;
using Velterel.View.TracingManagers;
using Velterel.View.Utils;
using UnityEngine;

#endregion

namespace Velterel.View
{
  public class TracingView : BaseMiniGameView
  {
    #region Unity lifecycle

    private void Update()
    {
      _partManagers.ForEach(pm => pm.Update());
    }

    /// <summary>
    /// Queues three voice-over clips, each key prefixed with the current language code. "Ñ" is
    /// replaced by "ene" in the letter key.
    /// </summary>
    public override void PlayIntroAudio()
    {
      string letter = _letter;

      if (letter == "Ñ")
      {
        letter = "ene";
      }

      SoundService.PlayConsecutiveSounds(SoundService.SoundType.VoiceOver,
          string.Format("{0}_draw_the_letter",
             LocalizationModel.CurrentLanguageCode),
          string.Format("{0}_letter_{1}",
              LocalizationModel.CurrentLanguageCode,
              letter),
          string.Format(IsUpper ? "{0}_upper_case" : "{0}_lower_case",
              LocalizationModel.CurrentLanguageCode));
    }

    #endregion end region Unity lifecycle

    #region Initializing

    protected override MiniGame GetMiniGameValue()
    {
      return MiniGame.Tracing;
    }

    /// <summary>
    /// IsUpper is static, so it is reset here before SwitchToLowerCaseIfNeed; otherwise an earlier
    /// session's value would carry over. The integer Random.Range excludes its upper bound, so it
    /// picks an enum index from 0 to NumPainterTypes - 1.
    /// </summary>
    protected override void InitGame()
    {
      _maxDivergence = 0.8f;
      IsUpper = true;

      _painterType = (TracePainter.Type)Random.Range(0, NumPainterTypes);

      // Has to run before CreateContent, which reads IsUpper to pick the character.
      SwitchToLowerCaseIfNeed();
      CreateContent();
      CreateDecorationObjects();
    }

    protected override void OnMiniGameLoaded()
    {
      StartCoroutine(SendGameStartedEvent());

      SoundService.PlaySound("Music_Tracing_Final", SoundService.SoundType.Music, -1, false);
      StartCoroutine(PlayGameSounds());
    }

    protected override void StartGame()
    {
      GoPart(0);
    }

    private void CreateContent()
    {
      WaveBackgroundViewUtil.CreateWaveBackground(transform);
      PaperViewUtil.CreatePaper(transform, TracingValues.Paper.Z, TracingValues.Paper.RotationZ);

      var c = IsUpper ? _letter[0] : _letter.ToLower()[0];
      _letterContour = new LetterContour(transform);
      _letterContour.Show(c);

      // The guide-point prefab is chosen per character, so upper and lower case load different
      // point sets and parts.
      _guidePointsManager = ViewUtil.Instantinate<GuidePointsManager>(GamePrefabPathes.Tracings.GetGuidePointsPathFor(c), transform, false);
      _guidePointsManager.transform.localPosition = new Vector3(0f, 0f, TracingValues.LetterZ);
      _guidePointsManager.Init(_deltaBetweenWaypoints);
    }

    private void CreateDecorationObjects()
    {
      var decorationManager = new DecorationManager(transform);
      decorationManager.CreateDecorations();

      var eraseManager = new EraseManager(transform);
      eraseManager.Init();

      var markerManager = new MarkerManager(transform);
      markerManager.Init();
    }

    #endregion

    #region Logic

    /// <summary>
    /// Each later part is placed 3 units lower on z: part 0 at LetterZ - 1, part 1 at LetterZ - 4.
    /// </summary>
    private void GoPart(int partIndex)
    {
      _currentPartIndex = partIndex;
      var pm = new PartManager(transform, TracingValues.LetterZ - 1 - partIndex * 3, _painterType, _maxDivergence, _guidePointsManager, _guidePointsManager.Parts[partIndex]);
      pm.OnSuccess = PartManagerSuccessHandler;
      _partManagers.Add(pm);
    }

    #endregion

    #region Event handlers

    private void ProcessSuccess()
    {
      // The integer Random.Range(1, 13) gives 1 to 12.
      SoundService.PlayLocalizedSound("{0}_success_" + Random.Range(1, 13));
      ++_numPaintersFinished;
      // Until NeedToFinish (5) tracings are done, the same letter restarts with the next painter
      // type after a delay.
      if (_numPaintersFinished < NeedToFinish)
        StartCoroutine(GoNextPainterCoroutine(GetDelay()));
      else
      {
        _goQuadCollider.SetActive(true);
        Finish(GetDelay());
      }
    }

    private void SwitchToLowerCaseIfNeed()
    {
      var finishedTracingsByLetter = UsersModel.GetFinishedTracingsByLetter(_letter);
      // Lower case needs age 5 or more and an even finished count above 1. For example, 2 or 4
      // finished tracings switch to lower case, while 0 or 3 stay upper case.
      if (UsersModel.GetUserAge() >= 5 && finishedTracingsByLetter > 1 && finishedTracingsByLetter % 2 == 0)
      {
        IsUpper = false;
        _miniGameUI.ChangeViewLetter(_letter.ToLower());
      }
    }

    private void PartManagerSuccessHandler()
    {
      if (_guidePointsManager.Parts.Count > _currentPartIndex + 1)
      {
        GoPart(_currentPartIndex + 1);
      }
      else
      {
        _partManagers.ForEach(pm => pm.ActivateAnimation());
        ProcessSuccess();
      }
    }

    /// <summary>
    /// The painter type wraps to 0 after the last one. All existing parts are destroyed and the
    /// list is cleared before the trace restarts at part 0.
    /// </summary>
    private void WantNextHandler()
    {
      int nextPainterType = ((int)_painterType);

      nextPainterType = (nextPainterType < NumPainterTypes - 1 ? nextPainterType + 1 : 0);
      _painterType = (TracePainter.Type)nextPainterType;

      _partManagers.ForEach(pm => pm.Destroy());
      _partManagers.Clear();
      GoPart(0);
    }

    #endregion

    #region Private details

    /// <summary>
    /// Delays in seconds before the next tracing, per painter type; any type not listed gets 3.5.
    /// </summary>
    private float GetDelay()
    {
      switch (_painterType)
      {
        case(TracePainter.Type.Toothpaste): return 1.5f;
        case(TracePainter.Type.Aqueduct): 
        case(TracePainter.Type.Road): return 5.5f;
        case(TracePainter.Type.Zebra):
        case(TracePainter.Type.Balloon): return 4;
        case(TracePainter.Type.Cheese):
        case(TracePainter.Type.Train): return 7;
        case(TracePainter.Type.River): return 11;
        default: return 3.5f;
      }
    }

    private IEnumerator GoNextPainterCoroutine(float delay)
    {
      yield return new WaitForSeconds(delay);
      WantNextHandler();
    }

    private IEnumerator PlayGameSounds()
    {
      yield return new WaitForSeconds(0.5f);
      PlayIntroAudio();
    }

    #endregion end region Private details

    #region Properties

    public static bool IsUpper { get; private set; }

    #endregion end region Properties

    #region Fields

    [SerializeField]
    private GameObject _goQuadCollider;
    
    private TracePainter.Type _painterType;
    private int _currentPartIndex = 0;
    private int _numPaintersFinished = 0;

    private GuidePointsManager _guidePointsManager;
    private LetterContour _letterContour;
    private char _char;

    private List<PartManager> _partManagers = new List<PartManager>();

    /// <summary>
    /// InitGame overwrites this value with 0.8 before any part is created.
    /// </summary>
    private float _maxDivergence = 1.5f;
    private float _deltaBetweenWaypoints = 0.8f;

    /// <summary>
    /// Counts the enum's names. The casts to TracePainter.Type depend on its values running from 0
    /// to this count minus one.
    /// </summary>
    private static int NumPainterTypes = System.Enum.GetNames(typeof(TracePainter.Type)).Length;
    private static int NeedToFinish = 5;

    #endregion end region Fields
  }
}
