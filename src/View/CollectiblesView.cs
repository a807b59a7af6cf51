/*
 * Builds the collectibles screen: one animated letter per alphabet entry inside a container, two
 * backgrounds, and either a scrollable single row or a static grid of rows. StartWith sets
 * everything up in a fixed order. The layout is computed before the scroller is added, because the
 * scroller's limits come from the row length, and the auto-scroll tween needs the scroller. Each
 * frame, a short tap on a letter either plays it (if collected) or opens the purchase popup
 * through the UI view. The UI view's button actions call back into this view to switch layout or
 * resume after the popup.
 */
using System;
using System.Collections.Generic;
using Velterel.Constants;
using Velterel.Model;
using Velterel.View.Components;
using Velterel.View.Utils;
using Velterel.Controller;
using UnityEngine;
using Velterel.Service;
using DG.Tweening;

namespace Velterel.View
{
    public class CollectiblesView : BaseView
    {
        /// <summary>
        /// The state values also serve as indexes into the backgrounds and into the position data.
        /// </summary>
        private const int DEFAULT_STATE = 0;
        private const int GRID_STATE = 1;
        private const string DICTIONARY_Y_INC_INDEX = "y_inc_index";
        private const string DICTIONARY_X_START_POS = "x_pos";

        /// <summary>
        /// While this is true, taps are ignored. It is cleared when the popup closes.
        /// </summary>
        private bool isShowingPopup;

        //visual elements
        private Transform[] backgrounds;
        private CollectionLetter[] letters;
        private Transform[] lettersTransform;
        private GameObject lettersContainer;
        private Scroller scrollController;
        private int _currentState;
        /// <summary>
        /// End x of the laid-out letters in container space. SetLettersPositions sets it, and the
        /// scroll limits are based on it.
        /// </summary>
        private float _lettersLength;
        private Dictionary<string, Dictionary<string, bool>> _collectiblesData;
        /// <summary>
        /// Layout data per state: the letter indexes after which a new row starts, and the row
        /// start x values.
        /// </summary>
        private Dictionary<int, Dictionary<string, float[]>> _lettersPositionData;
        private CollectiblesUIView _collectiblesMenuUI;

        //handlers
        private Action showPurchasePopupAction = () => { };

        internal Action ShowPurchasePopupAction { set { showPurchasePopupAction = value; } }

        /// <summary>
        /// Screen position where the current touch began. It is compared at touch end to tell a tap
        /// from a drag.
        /// </summary>
        private Vector2 touchStartPosition;

        public override void StartWith(BaseViewUI viewUI, object parameters)
        {
            _collectiblesMenuUI = (CollectiblesUIView)viewUI;
            AnalyticsService.Log("CollectiblesMenuOpened", string.Empty, string.Empty);
            // SwitchToDefaultMenu must run before AddScrollComponent because the scroller's limits
            // use _lettersLength. It accepts the scroller being null at this point.
            InitBaseValues();
            CreateContainers();
            CreateBackgrounds();
            CreateLettersArmatures();
            SwitchToDefaultMenu();
            AddScrollComponent();
            AutoScroll();
            InitUIHandlers();
        }

        private void Update()
        {
            CheckUserActivity();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            //make sure its removed from everywhere
            for (var i = 0; i < letters.Length; ++i)
                Biz.cylaVik.DragonBones_v_ColoredMeshes.Animation.WorldClock.Clock.Remove(letters[i].letterArmature);
        }

        private void AutoScroll()
        {
            float _xPos = lettersContainer.transform.localPosition.x;
            //find first collected letter that was not animated yet
            for (int i = 0; i < letters.Length; i++)
            {
                if (PurchasesModel.IsCollected(letters[i].mainLetter) && !PurchasesModel.IsCollectedAnimated(letters[i].mainLetter))
                {
                    // Moves the target left by that letter's world x. Only the first collected
                    // letter not yet animated counts.
                    _xPos -= letters[i].transform.position.x;
                    break;
                }
            }
            // Clamps to the same range the scroller gets. With ViewWidth 10 and _lettersLength 30,
            // the range is [-25, -5]. A letter at world x 12 gives -5 - 12 = -17, which is kept.
            float minLimit = -this._lettersLength + ViewValues.ViewWidth / 2;
            float maxLimit = -ViewValues.ViewWidth / 2;
            if (_xPos < minLimit) { _xPos = minLimit; }
            if (_xPos > maxLimit) { _xPos = maxLimit; }
            if (scrollController != null)
            {
                // Inertia is switched off for the 1.1 s ease-out move and switched back on in the
                // tween's completion callback.
                scrollController.Inertia = false;
                lettersContainer.transform.DOLocalMoveX(_xPos, 1.1f).SetEase(Ease.OutExpo).OnComplete(() => { scrollController.Inertia = true; } );
            }
        }

        private void InitBaseValues()
        {
            _lettersPositionData = new Dictionary<int, Dictionary<string, float[]>>();
            _lettersPositionData[DEFAULT_STATE] = new Dictionary<string, float[]>();
            // Default state has no row breaks: a single row starting at x 1.
            _lettersPositionData[DEFAULT_STATE][DICTIONARY_Y_INC_INDEX] = new float[]{ };
            _lettersPositionData[DEFAULT_STATE][DICTIONARY_X_START_POS] = new float[]{ 1 };
            _lettersPositionData[GRID_STATE] = new Dictionary<string, float[]>();
            // In the grid, rows break after letter indexes 8 and 17. Only the first start x is
            // read, and SetLettersPositions replaces it with a centred value.
            _lettersPositionData[GRID_STATE][DICTIONARY_Y_INC_INDEX] = new float[] { 8, 17 };
            _lettersPositionData[GRID_STATE][DICTIONARY_X_START_POS] = new float[] { 4, 4, 5 };
        }

        private void CreateContainers()
        {
            lettersContainer = new GameObject("lettersContainer");
            lettersContainer.transform.SetParent(this.transform);
            // Places the container at the view's left edge, so container-local x 0 sits at
            // -ViewWidth/2.
            lettersContainer.transform.localPosition = new Vector3(-ViewValues.ViewWidth/ 2, 0f, 0f);
        }

        private void CreateBackgrounds()
        {
            backgrounds = new Transform[2];
            for (int i = 0; i < backgrounds.Length; i++)
            {
                // Background index matches the state value: background_0 is for default and
                // background_1 is for the grid.
                backgrounds[i] = ViewUtil.CreateFullScreenMesh("background_" + i, "Textures/Collectibles/background_" + i, transform).transform;
            }
        }

        private void CreateLettersArmatures()
        {
            string[] _vocabulary = Config.UsualAlphabet;

            letters = new CollectionLetter[_vocabulary.Length];
            lettersTransform = new Transform[_vocabulary.Length];
            for (int i = 0; i < _vocabulary.Length; i++)
            {
                GameObject lObj = new GameObject(_vocabulary[i]);
                letters[i] = lObj.AddComponent<CollectionLetter>();
                letters[i].Init(_vocabulary[i]);
                lettersTransform[i] = lObj.transform;
                lettersTransform[i].SetParent(lettersContainer.transform);
            }
        }

        private void SetLettersPositions()
        {
            int linePos = 0;
            // Start x of row 0 comes from the state's data. In default it is 1, and it stays 1
            // because that state has no breaks.
            float lPosX = _lettersPositionData[_currentState][DICTIONARY_X_START_POS][linePos];
            float lPosY;
            List<float> lineStartX = GetLineStartX();
            if (_currentState == DEFAULT_STATE)
            {
                lPosY = -3;
            } else
            {
                // Shrinks every letter from scale 0.5 in steps of 0.03 until the centred start of
                // the second row is positive, meaning that row is narrower than the view. The
                // scale left on the letters is the last one tried.
                float _scale = 0.5f;
                while (true)
                {
                    for (int i = 0; i < lettersTransform.Length; i++)
                    {
                        lettersTransform[i].localScale = new Vector3(_scale, _scale, 1);
                    }
                    lineStartX = GetLineStartX();
                    _scale -= 0.03f;
                    if (lineStartX[1] > 0f)
                        break;
                }
                // Grid rows start at y 2, and each break moves down 3.05, giving rows at 2, -1.05
                // and -4.1.
                lPosX = lineStartX[0];
                lPosY = 2;
            }
            float[] desiredLetterLineIndexes = _lettersPositionData[_currentState][DICTIONARY_Y_INC_INDEX];
            for (int i= 0; i < lettersTransform.Length; i++)
            {
                lettersTransform[i].localPosition = new Vector3(lPosX, lPosY, -1);
                // Each letter advances x by its scaled width plus a 0.3 gap. GetLineStartX
                // measures rows the same way, so the centring matches.
                lPosX += letters[i].letterWidth * lettersTransform[i].localScale.x + 0.3f;
                if (linePos < desiredLetterLineIndexes.Length)
                {
                    // The break comes after letter i is placed, so each index is the last letter
                    // of its row, and x jumps to the start of the next row.
                    if (i == desiredLetterLineIndexes[linePos])
                    {
                        lPosY += -3.05f;
                        linePos++;
                        lPosX = lineStartX[linePos];
                    }
                }
            }
            // This value includes the trailing 0.3 gap. In default mode it is the row's right end
            // and sets the scroll limits.
            _lettersLength = lPosX;
        }

        /// <summary>
        /// Returns one centred start x per row, computed as (ViewWidth - rowLength) / 2. A row ends
        /// at each break index and at the last letter. With ViewWidth 10, a row of length 12 gives
        /// -1 and a row of 9.4 gives 0.3. The local _lettersLength hides the field, so the field is
        /// not changed here.
        /// </summary>
        private List<float> GetLineStartX()
        {
            List<float> _result = new List<float>();
            float _lettersLength = 0;
            int lineIndex = 0;
            float[] desiredLetterLineIndexes = _lettersPositionData[_currentState][DICTIONARY_Y_INC_INDEX];

            for (int i = 0; i < lettersTransform.Length; i++)
            {
                _lettersLength += letters[i].letterWidth * lettersTransform[i].localScale.x + 0.3f;
                if ((lineIndex < desiredLetterLineIndexes.Length && i == desiredLetterLineIndexes[lineIndex]) || i == lettersTransform.Length - 1)
                {
                    float _startPos = (ViewValues.ViewWidth - _lettersLength) / 2;
                    _result.Add(_startPos);
                    _lettersLength = 0;
                    lineIndex++;
                }
            }
            return _result;
        }

        private void UpdateBackground()
        {
            for (int i = 0; i < backgrounds.Length; i++)
            {
                backgrounds[i].gameObject.SetActive(i == _currentState);
            }
        }

        private void AddScrollComponent()
        {
            scrollController = lettersContainer.AddComponent<Scroller>();
            scrollController.Init(lettersContainer.transform, -(_lettersLength - ViewValues.ViewWidth / 2), -ViewValues.ViewWidth / 2);
        }

        private void CheckUserActivity()
        {
            if (isShowingPopup)
                return;
            if (Velterel.Utils.TouchUtil.IsTouchBegin)
            {
                touchStartPosition = Velterel.Utils.TouchUtil.GetTouchPosition();
            } else if (Velterel.Utils.TouchUtil.IsTouchEnd)
            {
                // Counts as a tap only if the horizontal movement is less than a twentieth of the
                // screen width, for example 54 px on a screen 1080 px wide.
                if (Mathf.Abs(touchStartPosition.x - Velterel.Utils.TouchUtil.GetTouchPosition().x) < Screen.width / 20f)
                {                    
                    RaycastHit hit;
                    // The nearest collider hit by a ray through the pointer is compared with each
                    // letter's collider.
                    Ray raycast = Camera.main.ScreenPointToRay(Input.mousePosition);
                    bool raycastHit = Physics.Raycast(raycast, out hit);
                    if (raycastHit)
                    {
                        for (int i = 0; i < letters.Length; i++)
                        {
                            if (hit.collider == letters[i].letterCollider)
                            {
                                // A collected letter animates and speaks, and any other letter
                                // opens the purchase popup.
                                if (PurchasesModel.IsCollected(letters[i].mainLetter))
                                {
                                    letters[i].OnActiveLetterClicked();
                                } else
                                {
                                    ShowPurchasePopup();
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }

        private void ShowPurchasePopup()
        {
            _collectiblesMenuUI.ShowPurchasePopup();
            // Blocks taps and stops scrolling while the popup is open. OnPopupClosed undoes both.
            isShowingPopup = true;
            scrollController.enabled = false;
        }

        private void InitUIHandlers()
        {
            // UI Dispatcher
            _collectiblesMenuUI.OnHomeClicked = () =>
            {
                // Home goes out through this view's dispatcher, and CollectiblesMediator relays it
                // from there.
                dispatcher.Dispatch(ScreensEvent.WantOpenMainMenu);
            };

            _collectiblesMenuUI.OnGridClicked = () =>
            {
                SwitchToGridMenu();
            };

            _collectiblesMenuUI.OnBackClicked = () =>
            {
                SwitchToDefaultMenu();
            };

            _collectiblesMenuUI.OnPopupClosed = () =>
            {
                OnPopupClosed();
            };
        }

        public void OnPopupClosed()
        {
            // Scrolling resumes only in the default state, because the grid layout stays static.
            scrollController.enabled = (_currentState != GRID_STATE);
            isShowingPopup = false;
        }

        public void SwitchToGridMenu()
        {
            if (scrollController != null)
            {
                // The grid is laid out on a container at -ViewWidthHalf with scrolling off. The
                // null check covers calls made before the scroller exists.
                lettersContainer.transform.localPosition = new Vector3(-ViewValues.ViewWidthHalf, 0f, 0f);
                scrollController.enabled = false;
            }
            _currentState = GRID_STATE;
            UpdateBackground();
            SetLettersPositions();
        }

        public void SwitchToDefaultMenu()
        {
            if (scrollController != null)
            {
                lettersContainer.transform.localPosition = new Vector3(-ViewValues.ViewWidth / 2, 0f, 0f);
                scrollController.enabled = true;
            }
            _currentState = DEFAULT_STATE;
            UpdateBackground();
            for (int i = 0; i < lettersTransform.Length; i++)
            {
                
                    // Undoes the grid's shrinking, so the single row is laid out at full scale.
                    lettersTransform[i].localScale = new Vector3(1f, 1f, 1f);
            }
            SetLettersPositions();
        }

        
    }
}
