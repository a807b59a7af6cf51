/*
 * Runs a horizontal carousel of language flags, one per language, where enum value n maps to flag
 * index n - 1. LanguageItem reports a click on a flag with that flag's language. ShowFor enlarges
 * the current flag and, after one frame, pads the row, shows only that flag, wires the click
 * handlers and locks scrolling. ShowAll then reveals every flag, unlocks scrolling and jumps to
 * the selected flag. While scrolling, OnScrollValueChanged selects the nearest flag, and
 * LateUpdate eases the scroll toward that flag and snaps to it when close.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using DG.Tweening;

using Velterel.Utils;
using Velterel.Service;
using Velterel.Model;

using Velterel.View.Utils;
using Velterel.View.Components;

namespace Velterel.View.ConfirmLanguage
{
    public class LanguageItem : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private LocalizationLanguage _language;

        public Action<LocalizationLanguage> OnClicked = (LocalizationLanguage l) => {};

        void IPointerClickHandler.OnPointerClick (PointerEventData eventData)
        {   
            OnClicked(_language);
        }
    }

    public class LanguagesPanel : MonoBehaviour
    {
        [SerializeField] private LayoutElement _layoutElementSpaceLeft;
        [SerializeField] private LayoutElement _layoutElementSpaceRight;
        [SerializeField] private List<RectTransform> _flags;
        [SerializeField] private ScrollRect _scrollRect;

        public Action<LocalizationLanguage> OnLanguageSelected = (LocalizationLanguage language) => {};
        public Action OnConfirmed = () => {};

        public bool IsShowed { get; private set; }

        private float _viewportWidth;
        private float _contentWidth;

        private LocalizationLanguage _languageSelected;

        /// <summary>
        /// -1 means no snap target; 0 or more is the flag index LateUpdate is easing toward.
        /// </summary>
        private int _currentIndex = -1;
        
        /// <summary>
        /// The enlarged flag, shrunk again when another language is selected.
        /// </summary>
        private Transform _currentFlag;

        #region Main metods

        public void OnScrollValueChanged()
        {   
            int nearestIndex = 0;
            float distMin = float.MaxValue;

            // A new nearest flag is looked for only when there is no target yet or the row is
            // moving fast (500 or more on x).
            if(_currentIndex < 0 || Mathf.Abs(_scrollRect.velocity.x) >= 500f){
                for (int i = 0; i < _flags.Count; i++) 
                {
                    float flagX = (_flags[i].offsetMin.x + _flags[i].offsetMax.x) / 2f;
                    // Same centre-to-scroll mapping as elsewhere, e.g. flag centre 900, viewport
                    // 600, content 1800 gives (900 - 300) / 1200 = 0.5.
                    float flagPosition = (flagX - _viewportWidth / 2f) / (_contentWidth - _viewportWidth);

                    float dist = Mathf.Abs(_scrollRect.horizontalNormalizedPosition - flagPosition);

                    if(dist < distMin){
                        distMin = dist;
                        nearestIndex = i;
                    }   
                }

                // Index 0 pairs with enum value 1, so a language is selected only when the nearest
                // flag differs.
                if(nearestIndex + 1 != (int)_languageSelected){
                    SelectLanguage((LocalizationLanguage)nearestIndex + 1);
                }
            }
        }
        
        public void ShowFor(LocalizationLanguage language, bool showAll = false){
            _languageSelected = language;
            // The language value must lie between 1 and the flag count, or indexing fails.
            _currentFlag = _flags[(int)_languageSelected - 1];
            _currentFlag.DOScale(new Vector3(1.2f,1.2f, 1f), 0.3f);

            StartCoroutine(InitCoroutine(showAll));
        }

        public void ShowAll(){
            IsShowed = true;
            foreach(var flag in _flags){
                flag.gameObject.SetActive(true);
            }
            // Positioning waits a frame so the content width includes every flag now shown.
            StartCoroutine(SetScrollPositionForSelectedLanguage());
            _scrollRect.enabled = true;
        }

        #endregion

        private void Awake(){
            IsShowed = false;
        }

        private void LateUpdate(){
            // Eases only when speed is 500 or less; at exactly 500 the scroll handler may also
            // pick a new target.
            if(Mathf.Abs(_scrollRect.velocity.x) <= 500f && _currentIndex >= 0)
            {
                float flagX = (_flags[_currentIndex].offsetMin.x + _flags[_currentIndex].offsetMax.x) / 2f;
                float flagPosition = (flagX - _viewportWidth / 2f) / (_contentWidth - _viewportWidth);

                // Within 0.01 of the target it snaps, stops the row and clears the target so free
                // scrolling resumes.
                if(Mathf.Abs(_scrollRect.horizontalNormalizedPosition - flagPosition) <= 0.01f){
                    _scrollRect.horizontalNormalizedPosition = flagPosition;
                    _scrollRect.velocity = Vector2.zero;
                    _currentIndex = -1;
                }
                else{
                    // Moves at most 0.5 normalized units per second, e.g. a gap of 0.1 closes in
                    // about 0.2 s.
                    _scrollRect.horizontalNormalizedPosition = Mathf.MoveTowards( 
                        _scrollRect.horizontalNormalizedPosition, flagPosition, Time.deltaTime * 0.5f);
                }
            }
        }

        #region Event handlers

        private void SelectLanguage(LocalizationLanguage language)
        {   
            _languageSelected = language;
            _currentIndex = (int)_languageSelected - 1;
            
            // Stopping running tweens first keeps an earlier enlarge from fighting this shrink.
            _currentFlag.DOKill();
            _currentFlag.DOScale(new Vector3(1f,1f, 1f), 0.3f);
            
            _currentFlag = _flags[_currentIndex];
            _currentFlag.DOKill();
            _currentFlag.DOScale(new Vector3(1.2f,1.2f, 1f), 0.3f);      

            OnLanguageSelected(_languageSelected);
        }

        /// <summary>
        /// Clicking the selected flag confirms; clicking any other flag selects it.
        /// </summary>
        private void LanguageItemClickedHandler(LocalizationLanguage language)
        {
            if(_languageSelected == language){
                OnConfirmed();
            }
            else{
                SelectLanguage(language);
            }
        }

        #endregion

        #region Coroutines

        private IEnumerator InitCoroutine(bool showAll){
            yield return new WaitForEndOfFrame();
            
            #region size & flag position

            _layoutElementSpaceLeft.minWidth = _scrollRect.viewport.rect.width / 2f - _flags[0].rect.width / 2f;
            // Left padding uses the first flag and right padding the flag at index 5, so at least
            // six flags are required.
            _layoutElementSpaceRight.minWidth = _scrollRect.viewport.rect.width / 2f - _flags[5].rect.width / 2f;
            _viewportWidth = _scrollRect.viewport.rect.width;

            for (int i = 0; i < _flags.Count; i++) {
                // Only the selected flag is visible until ShowAll.
                _flags[i].gameObject.SetActive((int)_languageSelected - 1 == i);
                _flags[i].gameObject.GetComponent<LanguageItem>().OnClicked = LanguageItemClickedHandler;
            }

            _scrollRect.horizontalNormalizedPosition = 0.5f;
            // Scrolling stays locked until ShowAll re-enables it.
            _scrollRect.enabled = false;

            #endregion
            
            if(showAll){
                ShowAll();
            }
        }

        private IEnumerator SetScrollPositionForSelectedLanguage()
        {   
            yield return new WaitForEndOfFrame();

            // Content width is first stored here, so the snap math relies on ShowAll having run.
            _contentWidth = _scrollRect.content.rect.width;

            float flagX = (_flags[(int)_languageSelected - 1].offsetMin.x + _flags[(int)_languageSelected - 1].offsetMax.x) / 2f;
            _scrollRect.horizontalNormalizedPosition = (flagX - _viewportWidth / 2f) / (_contentWidth - _viewportWidth);
        }

        #endregion
    }
}
