/*
 * Runs a memory pairs mini-game in which lettered cards are flipped two at a time until every pair
 * is matched. Setup builds the scene, then creates ten cards at fixed positions. It uses a subset
 * of them for the current difficulty, assigns each pair a random distinct letter and a colour, and
 * flips the used cards face-down in an intro. Update turns taps into flips through a raycast, and
 * each second flip starts a coroutine that scores or flips back the pair. State lives in the view
 * fields, and input is blocked through isInteractable until each coroutine allows it again.
 */
using Biz.cylaVik.DragonBones_v_ColoredMeshes;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Velterel.Constants;
using Velterel.Model;
using Velterel.Service;
using Velterel.Utils;
using Velterel.View.Utils;

namespace Velterel.View
{
    public class BonusMemoView : BaseMiniGameView
    {
        /// <summary>
        /// Maps difficulty, as its decimal string "1" to "7", to the card indexes in play; each
        /// array has even length, so the number of pairs is Length / 2, e.g. 4 cards give 2 pairs
        /// and 10 cards give 5.
        /// </summary>
        private Dictionary<string, int[]> activeElementsIndexes;
        /// <summary>
        /// One MemoButton per entry of buttonsPositionsData, in the same order, so a card's list
        /// index is also its position index.
        /// </summary>
        private List<MemoButton> memoButtons;
        private List<Vector3> buttonsPositionsData;

        private int correctPairsCount;
        /// <summary>
        /// Cards face-up in the current attempt: 0 before the first flip of a pair, 1 after it, and
        /// reset to 0 by both pair-processing coroutines.
        /// </summary>
        private int turnedLettersCounter;
        private bool isInteractable;
        private bool bearIsSad;
        /// <summary>
        /// Letter and list index of the first card of the current attempt, compared against the
        /// second card's letter and index.
        /// </summary>
        private string lastTurnedLetter;
        private int lastTurnedLetterIndex;

        private Sequence beesAnimationSequence;
        private Sequence cogwheelsAnimation;

        private Armature animatedBear;
        private Transform bee1;
        private Transform bee2;
        private Transform bee3;

        private GameObject lamp1;
        private GameObject lamp2;

        private GameObject buttonsContainer;

        protected override MiniGame GetMiniGameValue()
        {
            return MiniGame.BonusMemo;
        }

        protected override void InitGame()
        {
            InitBaseValues();
            CreateStartContent();
        }

        protected override void StartGame()
        {

        }

        /// <summary>
        /// Polled every frame; the checks inside make it do nothing while finished or between
        /// animations.
        /// </summary>
        void Update()
        {
            CheckUserActivity();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Takes the bear's armature off the shared animation clock so the clock stops
            // advancing it once this view is gone.
            Biz.cylaVik.DragonBones_v_ColoredMeshes.Animation.WorldClock.Clock.Remove(animatedBear);
        }

        //-----------------------------------------------------------------------------
        //  INITIAL METHODS
        //-----------------------------------------------------------------------------        
        private void InitBaseValues()
        {
            // Local positions of all ten card slots, three columns of three plus one extra slot at
            // the right edge; indexes 0 to 9 are what activeElementsIndexes refers to.
            buttonsPositionsData = new List<Vector3>();
            buttonsPositionsData.Add(new Vector3(-2.38f, 3.67f, 0f));
            buttonsPositionsData.Add(new Vector3(-3.59f, 1.52f, 0f));
            buttonsPositionsData.Add(new Vector3(-2.38f, -0.65f, 0f));
            buttonsPositionsData.Add(new Vector3(0.05f, 3.67f, 0f));
            buttonsPositionsData.Add(new Vector3(-1.16f, 1.52f, 0f));
            buttonsPositionsData.Add(new Vector3(0.05f, -0.65f, 0f));
            buttonsPositionsData.Add(new Vector3(2.49f, 3.67f, 0f));
            buttonsPositionsData.Add(new Vector3(1.28f, 1.52f, 0f));
            buttonsPositionsData.Add(new Vector3(2.49f, -0.65f, 0f));
            buttonsPositionsData.Add(new Vector3(3.72f, 1.52f, 0f));

            activeElementsIndexes = new Dictionary<string, int[]>();
            activeElementsIndexes["1"] = new int[] { 3, 4, 5, 7 };
            activeElementsIndexes["2"] = new int[] { 0, 3, 4, 5, 6, 7 };
            activeElementsIndexes["3"] = new int[] { 0, 2, 3, 4, 5, 6, 7, 8 };
            // Levels 4 and 7 use every slot; levels 2 and 5, and 3 and 6, share the same layouts
            // and differ only in how SetLettersForButtons colours the cards.
            activeElementsIndexes["4"] = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };
            activeElementsIndexes["5"] = new int[] { 0, 3, 4, 5, 6, 7 };
            activeElementsIndexes["6"] = new int[] { 0, 2, 3, 4, 5, 6, 7, 8 };
            activeElementsIndexes["7"] = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9 };
        }
        
        private void CreateStartContent()
        {
            // Order matters: the container must exist before positions are set, and the cards must
            // exist before letters are assigned. Positions come after letters, and the intro
            // coroutine runs last, once every card is built.
            CreateContainers();
            CreateBackground();
            CreateAnimatedCogwheels();

            CreateAnimatedBear();
            CreateMemoButtons();
            SetLettersForButtons();
            SetMemoButtonsPositions();
            CreateInteractiveBackgroundElements();
         
            StartCoroutine("PlayIntroAnimation");
        }

        private void CreateContainers()
        {
            buttonsContainer = new GameObject("buttonsContainer");
            buttonsContainer.transform.SetParent(transform);
            // Cards sit at z 2 inside this container, in front of the backgrounds at z 20 and 25.
            buttonsContainer.transform.localPosition = new Vector3(0f, 0f, 2f);            
        }
        
        private void CreateBackground()
        {
            ViewUtil.CreateFullScreenMesh("background", "Textures/MiniGames/Memo/background", transform);
            GameObject bg = ViewUtil.CreateSimpleMesh("bg_0", "Textures/MiniGames/Memo/bg_0", transform);
            bg.transform.localPosition = new Vector3(0f, 1.57f, 20f);
        }

        private void CreateInteractiveBackgroundElements()
        {
            bee1 = ViewUtil.CreateSimpleMesh("bee1", "Textures/MiniGames/Memo/bg_1", transform).GetComponent<Transform>();
            bee1.localPosition = new Vector3(-5.54f, 1.6f, 2f);

            bee2 = ViewUtil.CreateSimpleMesh("bee2", "Textures/MiniGames/Memo/bg_2", transform).GetComponent<Transform>();
            bee2.localPosition = new Vector3(2.07f, -3.3f, 2f);

            bee3 = ViewUtil.CreateSimpleMesh("bee3", "Textures/MiniGames/Memo/bg_3", transform).GetComponent<Transform>();
            bee3.localPosition = new Vector3(5.22f, 2.57f, 2f);

            lamp1 = ViewUtil.CreateSimpleMesh("lamp1", "Textures/MiniGames/Memo/lamp_0", transform);
            lamp1.transform.localPosition = new Vector3(5.963f, -3.51f, 2f);

            lamp2 = ViewUtil.CreateSimpleMesh("lamp2", "Textures/MiniGames/Memo/lamp_1", transform);
            lamp2.transform.localPosition = new Vector3(5.964f, -3.512f, 2f);

            // Both lamps start hidden and are only shown briefly: lamp2 after a match and lamp1
            // after a mismatch.
            lamp1.SetActive(false);
            lamp2.SetActive(false);
        }

        private void CreateMemoButtons()
        {
            memoButtons = new List<MemoButton>();

            GameObject tmpButton;

            // All ten cards are always built, including slots unused at the current difficulty,
            // which stay showing only their slot background.
            for ( int i = 0; i < buttonsPositionsData.Count; i++ )
            {
                tmpButton = new GameObject("button_" + i.ToString());
                memoButtons.Add(tmpButton.AddComponent<MemoButton>());
                memoButtons[i].CreateMainElements();
                // CreateMainElements must come first because SetDeactivatedState hides objects it
                // creates.
                memoButtons[i].SetDeactivatedState();
            }
        }

        private void SetMemoButtonsPositions()
        {
            for (int i=0; i < buttonsPositionsData.Count; i++)
            {
                // Cards are created with no parent and only moved under buttonsContainer here, so
                // their localPosition is relative to the container.
                memoButtons[i].transform.SetParent(buttonsContainer.transform);
                memoButtons[i].transform.localPosition = buttonsPositionsData[i];
            }
        }

        private void SetLettersForButtons()
        {
            string[] fonAlphabet = Config.Alphabet;
            List<int> allIndexes = new List<int>();

            List<string> currentKeys = new List<string>();
            // _localizedDifficulty must be 1 to 7, or the dictionary lookup throws.
            int[] currentIndexes = activeElementsIndexes[_localizedDifficulty.ToString()];

            int colorIndex = 2;
            int[] indexesOfCurrentButtons;
            string tmpKey;
            int tmpIndex;

            // One pass per pair; a pass that draws an already used letter decrements i and
            // retries, so the alphabet needs at least as many distinct letters as there are pairs
            // for the loop to end.
            for(int i=0; i < (int)Mathf.Floor( currentIndexes.Length / 2f ); i++)
            {
                tmpKey = fonAlphabet[UnityEngine.Random.Range(0, fonAlphabet.Length)];

                for(int j=0; j < currentKeys.Count; j++)
                {
                    if ( tmpKey == currentKeys[j] )
                    {
                        tmpKey = string.Empty;
                        break;
                    }
                }

                if (tmpKey != string.Empty)
                {
                    currentKeys.Add(tmpKey);
                }
                else
                {
                    i--;
                    continue;
                }

                indexesOfCurrentButtons = new int[2];

                // Draws two card indexes from the active layout, retrying with j-- whenever one
                // was already taken, so every active card ends up in exactly one pair.
                for(int j=0; j < indexesOfCurrentButtons.Length; j++)
                {
                    tmpIndex = currentIndexes[UnityEngine.Random.Range(0, currentIndexes.Length)];

                    for(int k=0; k < allIndexes.Count; k++)
                    {
                        if (tmpIndex == allIndexes[k])
                        {
                            tmpIndex = -1;
                            break;
                        }
                    }

                    if (tmpIndex != -1)
                    {
                        indexesOfCurrentButtons[j] = tmpIndex;
                        allIndexes.Add(tmpIndex);
                    }
                    else
                    {
                        j--;
                        continue;
                    }
                }

                for(int j=0; j < indexesOfCurrentButtons.Length; j++)
                {
                    // From difficulty 5 the colour advances before every card, so the two cards of
                    // a pair differ in colour and only the letter matches; starting at 2, the
                    // first pair gets 3 and 4 and the second gets 5 and 6.
                    if (_localizedDifficulty >= 5)
                    {
                        colorIndex = GetNextColor(colorIndex);
                    }

                    memoButtons[indexesOfCurrentButtons[j]].Init(tmpKey, colorIndex);
                }

                // Below difficulty 5 both cards of a pair share one colour, advanced once per
                // pair: 2 for the first pair, 3 for the second, and so on.
                if (_localizedDifficulty < 5)
                {
                    colorIndex = GetNextColor(colorIndex);
                }                
            }
        }

        /// <summary>
        /// Cycles through the colour codes 2 to 6 used by MemoButton; 6 wraps back to 2, and 3 goes
        /// to 4.
        /// </summary>
        private int GetNextColor(int currentColor)
        {
            int returnedValue = currentColor;
            returnedValue++;

            if ( returnedValue > 6 )
            {
                returnedValue = 2;
            }

            return returnedValue;
        }

        private void CreateAnimatedCogwheels()
        {
            cogwheelsAnimation = DOTween.Sequence();

            GameObject mesh = ViewUtil.CreateSimpleMesh("bg_4_1", "Textures/MiniGames/Memo/bg_4", transform);
            mesh.transform.localPosition = new Vector3(4.82f, -0.41f, 25f);

            // Both cogwheels are inserted at time 0, so they turn together, one full linear turn
            // every 4 seconds; SetLoops(-1) repeats the sequence forever.
            cogwheelsAnimation.Insert(0, mesh.transform.DOLocalRotate(new Vector3(0f, 0f, 360f), 4f, RotateMode.FastBeyond360).SetEase(Ease.Linear));

            mesh = ViewUtil.CreateSimpleMesh("bg_4_2", "Textures/MiniGames/Memo/bg_4", transform);
            mesh.transform.localPosition = new Vector3(-4.8f, 3.64f, 25f);

            cogwheelsAnimation.Insert(0, mesh.transform.DOLocalRotate(new Vector3(0f, 0f, 360f), 4f, RotateMode.FastBeyond360).SetEase(Ease.Linear));

            cogwheelsAnimation.SetLoops(-1);
        }

        private void CreateAnimatedBear()
        {
            animatedBear = ViewUtil.CreateMeshedBoneAnimation("BoneAnimations/MiniGames/Memo/Bear/", "Bear", false, false);
            animatedBear.Display.UnityTransform.SetParent(transform);

            // Keeps the bear no further left than -8.25, or at the left screen edge on narrower
            // views; a half width of 9 gives -8.25 and one of 7 gives -7.
            float tmpPos = ViewValues.ViewWidthHalf > 8.25f ? -8.25f : -ViewValues.ViewWidthHalf;
            animatedBear.Display.UnityTransform.localPosition = new Vector3(tmpPos, -0.32f, 0f);
        }

        private void CheckUserActivity()
        {
            if (_isFinished)
            {
                return;
            }

            if (!isInteractable)
            {
                return;
            }

            // Picks the card under the pointer on touch begin or move; only face-down cards can be
            // hit, since the collider sits on the card's face-down element, which is hidden while
            // the letter shows.
            if (TouchUtil.IsTouchBegin || TouchUtil.IsTouchMove)
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;

                if (Physics.Raycast(ray, out hit))
                {
                    for (int i = 0; i < memoButtons.Count; i++)
                    {
                        // A card counts only when it is not mid-flip (isActive), and, on a second
                        // tap, only when it is not the card already turned.
                        if (hit.collider == memoButtons[i].buttonCollider && memoButtons[i].isActive && !(turnedLettersCounter > 0 && i == lastTurnedLetterIndex))
                        {
                            memoButtons[i].TurnLetter();

                            if (turnedLettersCounter <= 0)
                            {
                                lastTurnedLetter = memoButtons[i].mainLetter;
                                lastTurnedLetterIndex = i;
                                turnedLettersCounter++;
                            }
                            else
                            {
                                // Input stays off until the started coroutine switches it back on,
                                // so no third card can be turned while a pair is judged.
                                isInteractable = false;

                                if (lastTurnedLetter == memoButtons[i].mainLetter)
                                {
                                    StartCoroutine("ProcessTwoSameElements", i);
                                }
                                else
                                {
                                    StartCoroutine("ProcessTwoDifferentElements", i);
                                }
                            }
                        }
                    }
                }
            }
        }

        IEnumerator PlayIntroAnimation()
        {
            // The intro flips the active cards one by one, 0.1 seconds apart, and only then plays
            // the bear intro and allows input.
            yield return new WaitForSeconds(1f);

            for (int i=0; i < activeElementsIndexes[_localizedDifficulty.ToString()].Length; i++)
            {
                memoButtons[ activeElementsIndexes[_localizedDifficulty.ToString()][i] ].PlayIntroAnimation();
                yield return new WaitForSeconds(0.1f);
            }

            animatedBear.Animation.GotoAndPlay("bear_intro");
            isInteractable = true;
        }

        IEnumerator ProcessTwoSameElements(int secondElementIndex)
        {
            // Resetting bearIsSad lets the next mistake play the sad reaction again.
            turnedLettersCounter = 0;            
            bearIsSad = false;

            // The 0.5-second wait lets the second card's 0.21-second flip finish first; its
            // completion sets isActive true, which would otherwise undo the false assigned below.
            yield return new WaitForSeconds(0.5f);

            lamp2.SetActive(true);

            // Kills any spin still running from an earlier match so two sequences never rotate the
            // bees at once.
            if (beesAnimationSequence != null)
            {
                beesAnimationSequence.Kill(false);
            }

            beesAnimationSequence = DOTween.Sequence();

            beesAnimationSequence.Insert(0, bee1.DOLocalRotate(new Vector3(0f, 0f, 360f), 2f, RotateMode.FastBeyond360).SetEase(Ease.Linear));
            beesAnimationSequence.Insert(0, bee2.DOLocalRotate(new Vector3(0f, 0f, 360f), 2f, RotateMode.FastBeyond360).SetEase(Ease.Linear));
            beesAnimationSequence.Insert(0, bee3.DOLocalRotate(new Vector3(0f, 0f, 360f), 2f, RotateMode.FastBeyond360).SetEase(Ease.Linear));

            // Range(1, 3) with integers yields 1 or 2, picking one of two success sounds.
            SoundService.PlaySound("sfx_memory_game_success_0" + UnityEngine.Random.Range(1, 3).ToString());

            memoButtons[lastTurnedLetterIndex].isActive = false;
            memoButtons[secondElementIndex].isActive = false;
            memoButtons[lastTurnedLetterIndex].PlaySuccessAnimation();
            memoButtons[secondElementIndex].PlaySuccessAnimation();

            animatedBear.Animation.GotoAndPlay("bear_success");

            correctPairsCount++;

            // Finishes once every pair is found; with level 3, 8 / 2 = 4 matches end the game.
            // Integer division keeps this in step with the pair count used in
            // SetLettersForButtons.
            if (correctPairsCount >= activeElementsIndexes[_localizedDifficulty.ToString()].Length / 2)
            {
                Finish(0f);
            }

            yield return new WaitForSeconds(0.5f);

            isInteractable = true;

            yield return new WaitForSeconds(1f);

            lamp2.SetActive(false);
        }

        IEnumerator ProcessTwoDifferentElements(int secondElementIndex)
        {
            turnedLettersCounter = 0;

            yield return new WaitForSeconds(0.5f);
            lamp1.SetActive(true);

            // Turns both cards face-down again; they stay active, so they can be picked in later
            // attempts.
            memoButtons[lastTurnedLetterIndex].TurnLetter();
            memoButtons[secondElementIndex].TurnLetter();

            // The mistake sound and bear animation play only on the first of consecutive mistakes;
            // a match clears bearIsSad again.
            if (!bearIsSad)
            {
                SoundService.PlaySound("sfx_memory_game_wrong_0" + UnityEngine.Random.Range(1, 3).ToString());
                animatedBear.Animation.GotoAndPlay("bear_mistake");

                bearIsSad = true;
            }
           
            yield return new WaitForSeconds(0.5f);

            isInteractable = true;

            yield return new WaitForSeconds(1f);
            lamp1.SetActive(false);
        }
    }

    /// <summary>
    /// One card: a slot background, the green and red face-down elements used by the intro, and,
    /// after Init, a coloured front with a letter, its border and a success overlay. Flips swap
    /// which of these objects is visible.
    /// </summary>
    public class MemoButton: MonoBehaviour
    {
        public const int PURPLE_COLOR = 2;
        public const int YELLOW_COLOR = 3;
        public const int ORANGE_COLOR = 4;
        public const int BLUE_COLOR = 5;
        public const int LIGHT_BLUE_COLOR = 6;

        /// <summary>
        /// Letter compared by the view to decide whether two cards match; also the text drawn on
        /// the card front.
        /// </summary>
        public string mainLetter;
        /// <summary>
        /// False while a flip animation runs and after the card is matched; the view ignores taps
        /// on inactive cards.
        /// </summary>
        public bool isActive;

        private int mainColor;

        private GameObject elementsBackground;
        private GameObject greenBack;
        private GameObject redBack;

        private GameObject greenBorder;
        private GameObject mainBorder;
        private GameObject mainBack;
        private GameObject overlay;

        private Color mainLetterColor;

        public BoxCollider buttonCollider;

        private bool isInited;
        private bool letterIsVisible;
        /// <summary>
        /// Number of TurnLetter calls so far, used to know whether mainBack has been shrunk by an
        /// earlier flip.
        /// </summary>
        private int turnsCount;

        private Sequence animationSequence;

        /// <summary>
        /// Sets the letter tint from the colour code given to Init; codes outside 2 to 6 leave
        /// mainLetterColor unchanged.
        /// </summary>
        private void SetMainColor()
        {
            switch (mainColor)
            {
                case MemoButton.YELLOW_COLOR:
                    mainLetterColor = new Color(0.97f, 0.37f, 0.15f, 1f);
                    break;
                case MemoButton.PURPLE_COLOR:
                    mainLetterColor = new Color(0.55f, 0.38f, 0.52f, 1f);
                    break;
                case MemoButton.ORANGE_COLOR:
                    mainLetterColor = ColorUtil.FromHex("00a05a");
                    break;
                case MemoButton.BLUE_COLOR:
                    mainLetterColor = ColorUtil.FromHex("ffcc00");
                    break;
                case MemoButton.LIGHT_BLUE_COLOR:
                    mainLetterColor = ColorUtil.FromHex("e98a30");
                    break;
            }
        }

        // run only one time for each button
        public void CreateMainElements()
        {
            elementsBackground = ViewUtil.CreateSimpleMesh("button_background", "Textures/MiniGames/Memo/bg_5", transform);
            elementsBackground.transform.localPosition = new Vector3(0f, 0f, 3f);

            greenBack = ViewUtil.CreateSimpleMesh("el_0", "Textures/MiniGames/Memo/el_0", transform);
            redBack = ViewUtil.CreateSimpleMesh("el_1", "Textures/MiniGames/Memo/el_1", transform);
            greenBorder = ViewUtil.CreateSimpleMesh("el_0_1", "Textures/MiniGames/Memo/el_0_1", transform);
        }

        /// <summary>
        /// Creates the front and border from textures named after the colour code, e.g. colour 3
        /// loads el_3 and el_1_3, so each call adds new objects and it must run only once per card.
        /// </summary>
        private void CreateCustomElements()
        {
            mainBack = ViewUtil.CreateSimpleMesh("el_" + mainColor, "Textures/MiniGames/Memo/el_" + mainColor, transform);
            mainBorder = ViewUtil.CreateSimpleMesh("el_1_" + mainColor, "Textures/MiniGames/Memo/el_1_" + mainColor, transform);

            // Only the first character of mainLetter is turned into a mesh.
            Mesh letter = MeshUtil.LoadLetterMesh(mainLetter[0], LetterMeshValues.Font.Burbank);
            GameObject letterMesh = new GameObject(mainLetter);

            MeshUtil.ApplyMeshFor(letter, letterMesh, Biz.cylaVik.DragonBones_v_ColoredMeshes.Materials.CustomMaterials.OnlyVerticesColorMaterial);
            MeshUtil.ChangeVerticesColor(letterMesh.GetComponent<MeshFilter>().mesh, mainLetterColor);

            // Parented to mainBack so the letter flips, scales and hides together with the card
            // front.
            letterMesh.transform.SetParent(mainBack.transform, false);
            letterMesh.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            letterMesh.transform.localPosition = Vector3.back;

            overlay = ViewUtil.CreateSimpleMesh("overlay", "Textures/MiniGames/Memo/el", transform);
            overlay.transform.localPosition = new Vector3(0f, 0f, -1f);
        }

        /// <summary>
        /// Flips by shrinking firstElement on x to 15% over 0.1 seconds, then shows secondElement
        /// at 10% width, and after 0.01 seconds more hides firstElement. Last, it grows
        /// secondElement back to its width captured on this line over 0.1 seconds. firstElement is
        /// left shrunk, which callers must undo before that object is shown again.
        /// </summary>
        private void AnimateTurn(GameObject firstElement, GameObject secondElement, GameObject border)
        {
            SoundService.PlaySound("sfx_memory_game_flip_0" + UnityEngine.Random.Range(1, 3).ToString());
            isActive = false;

            animationSequence = DOTween.Sequence();

            float newScale = 0.15f * firstElement.transform.localScale.x;

            animationSequence.Append(firstElement.transform.DOScaleX(newScale, 0.1f).SetEase(Ease.Linear).OnComplete(() =>
            {
                border.SetActive(true);
                secondElement.SetActive(true);

                secondElement.transform.localScale = new Vector3(secondElement.transform.localScale.x * 0.1f, secondElement.transform.localScale.y, secondElement.transform.localScale.z);
            }));

            animationSequence.Append(firstElement.transform.DOScaleX(newScale, 0.01f).SetEase(Ease.Linear).OnComplete(() =>
            {                
                firstElement.SetActive(false);
                border.SetActive(false);
            }));

            // Read while the sequence is being built, before the callback squashes it, so this is
            // the full width the second element grows back to.
            newScale = secondElement.transform.localScale.x;

            animationSequence.Append(secondElement.transform.DOScaleX(newScale, 0.1f).SetEase(Ease.Linear).OnComplete(() =>
            {                
                isActive = true;

                // The collider is added once, during the intro flip, onto redBack, and reused
                // afterwards.
                if (buttonCollider == null)
                {
                    buttonCollider = secondElement.AddComponent<BoxCollider>();
                }
            }));
        }

        // use only for elements with letters
        public void Init(string letter, int color)
        {
            mainLetter = letter;
            mainColor = color;

            // Set before SetDeactivatedState so that it also hides the objects just created.
            isInited = true;

            SetMainColor();
            CreateCustomElements();

            SetDeactivatedState();
        }

        public void SetDeactivatedState()
        {
            redBack.SetActive(false);
            greenBorder.SetActive(false);

            // Front objects exist only after Init, so unused cards skip them.
            if (isInited)
            {
                mainBack.SetActive(false);
                mainBorder.SetActive(false);
                overlay.SetActive(false);
            }
        }

        public void PlayIntroAnimation()
        {
            // Swaps the green element for the red face-down one; cards that never run this get no
            // collider and cannot be tapped.
            AnimateTurn(greenBack, redBack, greenBorder);
        }

        public void TurnLetter()
        {
            // Turning face-down: redBack was shrunk to 15% when it was last flipped away, so
            // dividing by 0.15 restores its width before it grows back in.
            if (letterIsVisible)
            {
                redBack.transform.localScale = new Vector3(redBack.transform.localScale.x / 0.15f, redBack.transform.localScale.y, redBack.transform.localScale.z);

                AnimateTurn(mainBack, redBack, mainBorder);

                letterIsVisible = false;
            }
            else
            {
                // Turning face-up: on the first reveal (turnsCount 0) mainBack has never been
                // shrunk, but from the third call onward (turnsCount 2, 4, ...) it was shrunk by
                // the previous hide and needs restoring.
                if (turnsCount > 1)
                {
                    mainBack.transform.localScale = new Vector3(mainBack.transform.localScale.x / 0.15f, mainBack.transform.localScale.y, mainBack.transform.localScale.z);
                }

                AnimateTurn(redBack, mainBack, mainBorder);
                letterIsVisible = true;
            }

            turnsCount++;
        }

        /// <summary>
        /// Pulses the front and overlay to 110% over 0.3 seconds, then back to their current sizes
        /// over 0.15 seconds, and hides the overlay at the end; the sizes to return to are read
        /// before any tween has run.
        /// </summary>
        public void PlaySuccessAnimation()
        {
            animationSequence = DOTween.Sequence();
            overlay.SetActive(true);

            float newScaleX = mainBack.transform.localScale.x * 1.1f;
            float newScaleY = mainBack.transform.localScale.y * 1.1f;
            animationSequence.Insert(0, mainBack.transform.DOScale(new Vector3(newScaleX, newScaleY, mainBack.transform.localScale.z), 0.3f).SetEase(Ease.Linear));

            newScaleX = overlay.transform.localScale.x * 1.1f;
            newScaleY = overlay.transform.localScale.y * 1.1f;
            animationSequence.Insert(0, overlay.transform.DOScale(new Vector3(newScaleX, newScaleY, overlay.transform.localScale.z), 0.3f).SetEase(Ease.Linear));

            newScaleX = mainBack.transform.localScale.x;
            newScaleY = mainBack.transform.localScale.y;
            animationSequence.Insert(0.3f, mainBack.transform.DOScale(new Vector3(newScaleX, newScaleY, mainBack.transform.localScale.z), 0.15f).SetEase(Ease.Linear));

            newScaleX = overlay.transform.localScale.x;
            newScaleY = overlay.transform.localScale.y;
            animationSequence.Insert(0.3f, overlay.transform.DOScale(new Vector3(newScaleX, newScaleY, overlay.transform.localScale.z), 0.15f).SetEase(Ease.Linear));

            animationSequence.OnComplete(() =>
            {
                overlay.SetActive(false);
            });            
        }
    }
}
