/*
 * Runs a parental check: the player must tap three number toggles in the same order as their
 * localized names are shown. Start blocks the full screen, fades in, builds a random sequence and
 * schedules a spoken prompt. Each toggle press goes to OnNumberPressed, which either moves on
 * through the sequence or, on a wrong tap, shakes the toggles and restarts the same sequence from
 * its first number. Finish can be reached by success, by closing or by too many mistakes. It
 * removes the blocker, plays a sound and fades out, then invokes OnFinished with the result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Velterel.Constants;
using Velterel.CrossPromo;
using Velterel.Model;
using Velterel.Service;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

namespace Velterel.View.Components
{
    public class ParentalGate : FadingEventView
    {
        /// <summary>
        /// When false, finishing also asks CrossPromoManager to check its parental gate condition
        /// before OnFinished runs.
        /// </summary>
        public bool isLaunchedFromMain;
  
        [SerializeField] private TextMeshProUGUI _questText;
        [SerializeField] private Transform _togglesContainer;
        
        public const string OptionsShopTarget = "OptionsShopTarget";
        public const string MainMenuShopTarget = "MainMenuShopTarget";
        public const string CollectiblesShopTarget = "CollectiblesShopTarget";
        public const string OptionsTarget = "OptionsTarget";
        public const string CrossOfferingTarget = "CrossOfferingTarget";
        public const string RateUsTarget = "RateUsTarget";
        public const string ShareNameMiniGameTarget = "ShareNameMiniGameTarget";

        /// <summary>
        /// The gate fails once the mistake count for a single step goes above this value, which
        /// means on the fifth wrong tap counted against that step.
        /// </summary>
        private const int MaxMistakesCount = 4;

        /// <summary>
        /// The no-op default lets FinishCoroutine invoke the callback without a null check.
        /// </summary>
        public Action<bool> OnFinished = result => { };
        /// <summary>
        /// Numbers still to tap, in order, with index 0 being the one expected next; it is rebuilt
        /// from _requiredNumbers on every reset.
        /// </summary>
        private List<int> _requiredNumbersList;
        /// <summary>
        /// The sequence chosen on the first reset; later resets reuse it, so it stays the same for
        /// the life of this gate.
        /// </summary>
        private int[] _requiredNumbers;

        /// <summary>
        /// Wrong taps per step of the sequence, indexed by how many numbers have already been
        /// tapped; its length of 3 matches the three required numbers.
        /// </summary>
        private int[] _mistakesCount = new int[3];

        /// <summary>
        /// Ignored while the base view's IsInteractable is false; otherwise it ends the gate as
        /// failed.
        /// </summary>
        public void OnClose()
        {
            if (IsInteractable)
                Finish(false);
        }

        /// <summary>
        /// Replays the spoken prompt only when the voice-over channel is free, so a tap does not
        /// start it over another voice line.
        /// </summary>
        public void OnCircleTap()
        {
            if (SoundService.IsVoiceOverChannelFree())
                SoundService.PlayLocalizedSound("{0}_ParentalGate");
        }

        public void OnNumberPressed(Toggle toggle)
        {
            // The toggle's GameObject name must be the digit itself, because int.Parse throws for
            // any other name.
            var toggleValue = int.Parse(toggle.name);
            if (toggleValue == _requiredNumbersList[0])
            {
                // The index is computed before RemoveAt, so it points at the step just answered.
                // Example: with 3 numbers left, index 0 is cleared, then 2 remain and UpdateTexts
                // highlights 1 word.
                _mistakesCount[_mistakesCount.Length - _requiredNumbersList.Count] = 0;
                _requiredNumbersList.RemoveAt(0);
                UpdateTexts(_requiredNumbers.Length - _requiredNumbersList.Count);
                if (_requiredNumbersList.Count == 0)
                {
                    Finish(true);
                }
            }
            else
            {
                // Example: a wrong tap with 3 numbers left increments _mistakesCount[0], and a
                // wrong tap with 2 left increments _mistakesCount[1].
                _mistakesCount[_mistakesCount.Length - _requiredNumbersList.Count]++;

                toggle.isOn = false;

                // Finish does not return from this method, so the shake and reset below also run
                // after the failing tap.
                if (_mistakesCount[_mistakesCount.Length - _requiredNumbersList.Count] > MaxMistakesCount)
                    Finish(false);
                ShakeToggles();
                // Restarts the same sequence from its first number and turns every toggle off; the
                // mistake counts are kept.
                ResetParentalGate();
            }
        }


        private void Start()
        {
            // Paired with RemoveFullScreenRaycastBlocker in Finish.
            PopupSystem.Instance.AddFullScreenRaycastBlocker();

            // Fades in over half of the configured fade time.
            FadeIn(Config.FadingDuration / 2f);
            ResetParentalGate();
            // The prompt plays once after one second; OnCircleTap replays it on demand.
            StartCoroutine(PlayVoiceOverCoroutine());
        }

        private void Update()
        {
            // Unity maps the Android back button to Escape, so it closes the gate the same way as
            // the close button.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnClose();
            }
        }

        private void Finish(bool result)
        {
            PopupSystem.Instance.RemoveFullScreenRaycastBlocker();

            if (result)
            {
                // Random.Range with int bounds excludes the upper bound, so this picks sound 01 or
                // 02.
                SoundService.PlaySound("sfx_ui_finger_slide_0" + Random.Range(1, 3));
            }
            else
            {
                SoundService.PlaySound("sfx_memory_game_wrong_01");
            }

            StartCoroutine(FinishCoroutine(result));
        }

        private IEnumerator FinishCoroutine(bool result)
        {
            FadeOut(Config.FadingDuration);
            // OnFinished runs halfway through the fade-out, not after it completes.
            yield return new WaitForSeconds(Config.FadingDuration / 2);
            if (!isLaunchedFromMain)
            {
                CrossPromoManager.Instance.CheckParentGateCondition();
            }
            OnFinished(result);
        }

        private void ResetParentalGate()
        {
            // The order matters: UpdateTexts reads _requiredNumbers, which the first call to
            // CreateOrUpdateRequirement creates.
            CreateOrUpdateRequirement();
            UpdateTexts();
            ResetToggles();
        }

        private void CreateOrUpdateRequirement()
        {
            // A fresh list on each call makes the sequence restart from its first number.
            _requiredNumbersList = new List<int>();
            if (_requiredNumbers == null)
            {
                while (_requiredNumbersList.Count < 3)
                {
                    // Int Random.Range(1, 10) yields 1 to 9, the values GetTextForNumber has words
                    // for. Values already in the list are skipped, so the loop only ends with
                    // three different numbers.
                    var newNumber = Random.Range(1, 10);
                    if (!ArrayUtil.Contains(_requiredNumbersList, newNumber))
                        _requiredNumbersList.Add(newNumber);
                }

                _requiredNumbers = _requiredNumbersList.ToArray();
            }
            else
            {
                for (int i = 0; i < _requiredNumbers.Length; i++)
                {
                    _requiredNumbersList.Add(_requiredNumbers[i]);
                }
            }
        }

        /// <summary>
        /// rightAnswers is the count of leading words to highlight. Example: for the sequence 4, 9,
        /// 2 with rightAnswers 1, the text is the color-tagged word for 4, then ", ", then the
        /// plain words for 9 and 2.
        /// </summary>
        private void UpdateTexts(int rightAnswers = 0)
        {
            var text = string.Empty;

            for (int i = 0; i < _requiredNumbers.Length; i++)
            {
                var nextText = GetTextForNumber(_requiredNumbers[i]);
                if (i < rightAnswers)
                {
                    nextText = "<color=#FEB940>" + nextText + "</color>" ;
                }

                // Adds the separator after every word except the last.
                if (i < _requiredNumbers.Length - 1)
                    nextText += ", ";
                text += nextText;
            }

            _questText.text = text;
        }

        private void ResetToggles()
        {
            // GetComponentsInChildren also returns a Toggle on the container itself, and by
            // default it skips inactive children.
            var toggles = _togglesContainer.GetComponentsInChildren<Toggle>();
            foreach (var toggle in toggles)
            {
                toggle.isOn = false;
            }
        }

        /// <summary>
        /// Each call moves the container to -50, then to +50, 0.05 s per move, and then recurses
        /// with loopCount - 1. The call that sees 0 moves it back to 0 instead. With the default of
        /// 3 that makes four left-right swings plus a final centering move, 9 moves or 0.45 s in
        /// all.
        /// </summary>
        private void ShakeToggles(int loopCount = 3)
        {
            {   
                _togglesContainer.DOLocalMoveX(-50f, .05f).SetEase(Ease.Linear)
                    .OnComplete(() =>
                    {   
                        _togglesContainer.DOLocalMoveX(50, .05f).SetEase(Ease.Linear)
                            .OnComplete(() =>
                            {
                                if (loopCount <= 0)
                                {
                                    _togglesContainer.DOLocalMoveX(0,.05f).SetEase(Ease.Linear);
                                }
                                else 
                                    ShakeToggles(loopCount - 1);
                            });
                    });
            }
        }

        /// <summary>
        /// Returns the localized word for 1 to 9 and an empty string for any other number.
        /// </summary>
        private string GetTextForNumber(int number)
        {
            var numberText = string.Empty;
            switch (number)
            {
                case 1:
                    numberText = LocalizationModel.GetStringFor("ONE");
                    break;
                case 2:
                    numberText = LocalizationModel.GetStringFor("TWO");
                    break;
                case 3:
                    numberText = LocalizationModel.GetStringFor("THREE");
                    break;
                case 4:
                    numberText = LocalizationModel.GetStringFor("FOUR");
                    break;
                case 5:
                    numberText = LocalizationModel.GetStringFor("FIVE");
                    break;
                case 6:
                    numberText = LocalizationModel.GetStringFor("SIX");
                    break;
                case 7:
                    numberText = LocalizationModel.GetStringFor("SEVEN");
                    break;
                case 8:
                    numberText = LocalizationModel.GetStringFor("EIGHT");
                    break;
                case 9:
                    numberText = LocalizationModel.GetStringFor("NINE");
                    break;
            }

            return numberText;
        }

        /// <summary>
        /// Delays the first prompt by one second after Start.
        /// </summary>
        private IEnumerator PlayVoiceOverCoroutine()
        {
            yield return new WaitForSeconds(1f);
            SoundService.PlayLocalizedSound("{0}_ParentalGate");
        }
    }
}
