/*
 * Runs a clay-factory mini-game as a Unity view. It builds a background, a factory of textured
 * house parts, a clay bucket and clay bone animations, a draggable stencil and hint pointers, and
 * then drives play from Update. Play is a three-step state machine held in currentState: tapping
 * the bucket opens it, the clay is dragged or tapped into the factory, and then the stencil is
 * slid between snap positions before the lever is pulled. CheckUserActivity turns touches into
 * state changes and drags, while UpdateCurrentVisualState reveals the clay and starts the matching
 * hint coroutine once per state. A correct stencil position plays a looping squash animation that
 * spawns letters and finishes the game; a wrong one plays a smoke animation and re-arms the hints.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using Biz.cylaVik.DragonBones_v_ColoredMeshes;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Animation;
using Velterel.Constants;
using Velterel.Model;
using Velterel.Service;
using Velterel.Utils;
using Velterel.View.Utils;
using static Velterel.Constants.BoneAnimations;

namespace Velterel.View
{
    /// <summary>
    /// Most fields are created once in CreateStartContent and only read afterwards, so the order of
    /// the Create calls there decides which fields exist when later calls need them.
    /// </summary>
    public class ClayView : BaseMiniGameView
    {
        /// <summary>
        /// False while a lever result animation plays, and Update skips all input and visual-state
        /// work then. The failure sequence sets it back to true when it completes; the success
        /// sequence leaves it false because Finish follows.
        /// </summary>
        private bool isComponentInteractable = true;

        #region States

        /// <summary>
        /// Set on touch begin over the clay or stencil collider. Cleared on touch end, or for the
        /// clay also when it reaches the target rect. While set, each touch move goes to the
        /// matching drag method.
        /// </summary>
        private bool isDraggingClay = false;
        private bool isDraggingStencil = false;
        #endregion
        #region Factory

        /// <summary>
        /// Root of the factory, parented under this view at z 85 and scaled to 0.85 in x and y.
        /// Both element containers hang from it.
        /// </summary>
        GameObject factoryContainer;
        Transform mainFactory;
        Transform factoryTower;
        Transform lever;
        /// <summary>
        /// Transforms of every factory part keyed by GameObject name, plus "smoke", so that tweens
        /// can look parts up by name. The keys match those of housePositionsData.
        /// </summary>
        Dictionary<string, Transform> factoryElements = new Dictionary<string, Transform>();
        const float pivotCorrection = 5.0f;
        float pivotTransformCorrection = -3.6f;

        #region Front Elements
        /// <summary>
        /// Front container scaled in Y by the result animations. Its pivot holds the front parts
        /// and the stencil.
        /// </summary>
        GameObject firstElementsContainer;
        GameObject firstElementsPivot;
        /// <summary>
        /// Texture names for the front parts; entries repeat for the second cogwheel and the second
        /// house_06 piece. This array is read by index in parallel with the next one, and its
        /// length drives the loop in CreateFactory, so both arrays must keep the same length.
        /// </summary>
        string[] houseElementsForFirstContainerTextureNames = new string[]{
                "house_01",
                "house_02",
                "house_02",
                "house_04",
                "house_05",
                "house_06",
                "house_06"
            };
        
        /// <summary>
        /// Unique GameObject names for the same parts. They key factoryElements and
        /// housePositionsData, which is why repeated textures get a _1 suffix here.
        /// </summary>
        string[] houseElementsForFirstContainerGameObjectNames = new string[]{
                "house_01",
                "house_02",
                "house_02_1",
                "house_04",
                "house_05",
                "house_06",
                "house_06_1"
            };
        #endregion
        #region Back Elements
        /// <summary>
        /// The back container holds only house_03 and is squashed opposite to the front container
        /// during the result animations.
        /// </summary>
        GameObject secondElementsContainer;
        GameObject secondElementsPivot;

        string[] houseElementsForSecondContainerTextureNames = new string[]{
                "house_03"
            };

        string[] houseElementsForSecondContainerGameObjectNames = new string[]{
                "house_03"
            };
        #endregion
        /// <summary>
        /// Resource folder prefixed to every factory and arrow texture name.
        /// </summary>
        string houseElementsPath = "Textures/MiniGames/Clay/";
        /// <summary>
        /// The two cogwheel parts are rotated together while the stencil moves, and the lever part
        /// receives the collider that triggers the factory.
        /// </summary>
        string cogwheel1Name = "house_02";
        string cogwheel2Name = "house_02_1";
        string leverName = "house_04";
        #endregion
        #region Lever
        BoxCollider leverCollider;
        /// <summary>
        /// Uniform x/y scale given to factoryContainer at creation. The failure sequence also uses
        /// it as a Y scale target for the front container.
        /// </summary>
        const float factoryStartScaleValue = 0.85f;
        #endregion
        #region Stencil
        /// <summary>
        /// Created in CreateStencil and parented to the front pivot, so it squashes together with
        /// the front parts.
        /// </summary>
        Stencil stencil;
        #endregion

        #region Pointers
        /// <summary>
        /// Hint hand and arrow meshes, all hidden by DisableHints and shown one group at a time by
        /// ShowHint.
        /// </summary>
        GameObject pointer0, pointer1, pointer2, pointer3;
        GameObject arrow1, arrow2, arrow3;
        #endregion

        #region Logic
        /// <summary>
        /// DragonBones armatures for the bucket and the clay. Each display object gets a
        /// BoxCollider of the same offset and size for raycasts.
        /// </summary>
        Armature clayBucket;
        BoxCollider clayBucketCollider;
        BoxCollider clayCollider;
        Armature clay;
        /// <summary>
        /// 0 waits for a bucket tap, 1 waits for the clay drag or tap, and 2 accepts stencil moves
        /// and the lever. Only UpdateState changes it, always by incrementing.
        /// </summary>
        int currentState = 0;
        /// <summary>
        /// Last state whose hint UpdateCurrentVisualState has started. When it equals currentState
        /// that method returns early, so each state's hint starts once.
        /// </summary>
        int currentStateInProgress = -1;
        /// <summary>
        /// Highest hint number shown so far. ShowHint ignores requests at or below it, so hints
        /// only move forward unless ModifyLastHint lowers it.
        /// </summary>
        int currentHint = -1;
        /// <summary>
        /// Looping tween of the visible hint; DisableHints kills it.
        /// </summary>
        Sequence hintSequence;
        /// <summary>
        /// The single hint coroutine in flight. Every caller that starts a hint stops this one
        /// before replacing it.
        /// </summary>
        IEnumerator hintsCoroutine;
        /// <summary>
        /// Clay position at drag start, compared on release to tell a tap from a drag.
        /// </summary>
        Vector3 _clayStartPosition;
        #endregion
        #region Logic
        /// <summary>
        /// Makes DragStencil request hint 4 only once per round. ModifyLastHint clears it after a
        /// failed lever pull.
        /// </summary>
        bool lastHintCoroutineStarted = false;
        /// <summary>
        /// Area in view-local coordinates, x 1 to 5 and y 3 to 6. A clay drag ends as soon as the
        /// clay's local position falls inside it.
        /// </summary>
        Rect clayDragTargetRect = new Rect(1,3,4,3);
        /// <summary>
        /// Point the clay slides to when state 2 begins; it lies inside clayDragTargetRect.
        /// </summary>
        Vector2 clayDragTargetPosition = new Vector2(2.95f,4.9f);
        #endregion
        #region Animations
        /// <summary>
        /// World-space touch point and stencil local position captured when a stencil drag begins.
        /// DragStencil measures movement against them, and TweenStencilToClosestPosition uses the
        /// position to tell a tap from a drag.
        /// </summary>
        Vector3 startStencilDragValue;
        Vector3 startStencilPosition;
        /// <summary>
        /// Base Euler rotation for the cogwheels, taken from the stencil's local rotation at drag
        /// start.
        /// </summary>
        Vector3 startCogwheelRotation;
        /// <summary>
        /// Each sequence is kept so it can be killed before a new one of the same kind is built.
        /// stencilSequence is also killed when a new stencil drag begins.
        /// </summary>
        Sequence stencilSequence;
        Sequence leverSequence;
        Sequence successSequence;
        /// <summary>
        /// The smoke's creation position and scale, restored before each failure animation.
        /// </summary>
        Vector3 startSmokePosition;
        Vector3 startSmokeScale;
        Sequence failureSequence;
        #endregion

        #region HousesAnimationData
        /// <summary>
        /// Local positions, z included, for each part keyed by GameObject name. SetNormalLeverState
        /// also returns the lever to its entry here.
        /// </summary>
        Dictionary<string, Vector3> housePositionsData = new Dictionary<string, Vector3>
        {
            {"house_01",new Vector3(0,-0.33f,0.5f)},
            {"house_02",new Vector3(2.07f,0.20f,0.4f)},
            {"house_02_1",new Vector3(2.07f,-2.6f,0.4f)},
            {"house_03",new Vector3(5.28f,-0.19f,0.6f)},
            {"house_04",new Vector3(-3.25f,2.58f,0.6f)},
            {"house_05",new Vector3(1.51f,-3.11f,0.7f)},
            {"house_06",new Vector3(0.04f,0.19f,0.3f)},
            {"house_06_1",new Vector3(0.04f,-2.56f,0.3f)},
            {"smoke",new Vector3(5.27f,1.29f,0.6f)},
        };
        #endregion
        /// <summary>
        /// Step added to the nearest snap index when the stencil is tapped rather than dragged. It
        /// flips to -1 at the last index and to 1 at the first, so repeated taps walk back and
        /// forth.
        /// </summary>
        int _noStencilDragExtraValue = 1;

        /// <summary>
        /// Identifies this view as the Clay mini-game.
        /// </summary>
        protected override MiniGame GetMiniGameValue()
        {
            return MiniGame.Clay;
        }

        /// <summary>
        /// DisableHints must follow CreateStartContent because it deactivates the pointer and arrow
        /// meshes created there. All hints then stay hidden until UpdateCurrentVisualState starts
        /// hint 0.
        /// </summary>
        protected override void InitGame()
        {
            CreateStartContent();
            DisableHints();
        }

        protected override void StartGame()
        {

        }

        /// <summary>
        /// Does nothing before the game starts, after it finishes, or while a lever result
        /// animation runs. Input is handled before the visual state, so a state change made by a
        /// touch gets its hint in the same frame.
        /// </summary>
        void Update()
        {
            if (!isComponentInteractable || !_isStarted || _isFinished)
            {
                return;
            }
            CheckUserActivity();
            UpdateCurrentVisualState();
        }

        /// <summary>
        /// Removes the clay and bucket armatures from the shared WorldClock so it no longer
        /// advances them once this view is destroyed.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            WorldClock.Clock.Remove(clay); 
            WorldClock.Clock.Remove(clayBucket);
        }

        /// <summary>
        /// Order matters here. The containers must exist before the stencil and factory parts are
        /// parented to their pivots, and the bucket must exist before the pointers, whose positions
        /// read the bucket's x.
        /// </summary>
        void CreateStartContent()
        {
            CreateBackground();
            CreateContainers();
            CreateClayBucket();
            CreateStencil();
            CreateFactory();
            CreateClay();
            CreatePointerGroups();
        }

        /// <summary>
        /// The background covers the view. The pencil decoration is placed at the left edge, x =
        /// -ViewWidth/2, at z 50.
        /// </summary>
        void CreateBackground()
        {
            GameObject background = ViewUtil.CreateFullScreenMesh("background", "Textures/MiniGames/Clay/background", transform);
            GameObject pencil = ViewUtil.CreateSimpleMesh("pencil", "Textures/MiniGames/Clay/background_element", transform);
            pencil.transform.localPosition = new Vector3(-Constants.ViewValues.ViewWidth/2, -3.88f, 50);
        }

        /// <summary>
        /// Creates the nested container and pivot pairs described at pivotCorrection. They are not
        /// attached to this view until CreateFactory parents factoryContainer.
        /// </summary>
        void CreateContainers()
        {
            factoryContainer = new GameObject("factoryContainer");
            #region FirstElementsContainer
            firstElementsContainer = new GameObject("firstElementsContainer");
            firstElementsContainer.transform.SetParent(factoryContainer.transform);
            firstElementsContainer.transform.localPosition = new Vector3(0,-pivotCorrection,0);
            firstElementsPivot = new GameObject("firstElementsPivot");
            firstElementsPivot.transform.SetParent(firstElementsContainer.transform);
            firstElementsPivot.transform.localPosition = new Vector3(0,pivotCorrection,0);
            #endregion
            #region SecondElementsContainer
            secondElementsContainer = new GameObject ("secondElementsContainer");
            secondElementsContainer.transform.SetParent(factoryContainer.transform);
            secondElementsContainer.transform.localPosition = new Vector3(0,-pivotCorrection,0);
            secondElementsPivot = new GameObject("secondElementsPivot");
            secondElementsPivot.transform.SetParent(secondElementsContainer.transform);
            secondElementsPivot.transform.localPosition = new Vector3(0,pivotCorrection,0);
            #endregion
        }
        void CreateFactory()
        {
            #region FirstElements
            // Each part is created under factoryContainer, placed at its housePositionsData entry,
            // then moved under the pivot. SetParent keeps the world position, and the pivot sits
            // unscaled on the factory origin, so the local coordinates come out unchanged.
            for (int i = 0; i < houseElementsForFirstContainerTextureNames.Length; i++)
            {
                GameObject element = ViewUtil.CreateSimpleMesh(
                    houseElementsForFirstContainerGameObjectNames[i],
                    houseElementsPath + houseElementsForFirstContainerTextureNames[i],
                    factoryContainer.transform
                );
                factoryElements[houseElementsForFirstContainerGameObjectNames[i]] = element.GetComponent<Transform>();
                element.transform.localPosition = housePositionsData[houseElementsForFirstContainerGameObjectNames[i]];
                element.transform.SetParent(firstElementsPivot.transform);
            }
            #endregion
            #region SecondElements
            // Same steps for the back container's single part.
            for (int i = 0; i < houseElementsForSecondContainerTextureNames.Length; i++)
            {
                GameObject element = ViewUtil.CreateSimpleMesh(
                    houseElementsForSecondContainerGameObjectNames[i],
                    houseElementsPath + houseElementsForSecondContainerTextureNames[i],
                    factoryContainer.transform
                );
                factoryElements[houseElementsForSecondContainerGameObjectNames[i]] = element.GetComponent<Transform>();
                element.transform.localPosition = housePositionsData[houseElementsForSecondContainerGameObjectNames[i]];
                element.transform.SetParent(secondElementsPivot.transform);
            }
            #endregion
            #region Smoke
            // The smoke starts hidden. Its position and scale are saved so that each failure
            // animation can restart from them.
            GameObject smoke = ViewUtil.CreateSimpleMesh(
                "smoke",
                houseElementsPath + "smoke",
                factoryContainer.transform
            );
            factoryElements["smoke"] = smoke.GetComponent<Transform>();
            smoke.transform.localPosition = startSmokePosition = housePositionsData["smoke"];
            startSmokeScale = smoke.transform.localScale;
            factoryElements["smoke"].gameObject.SetActive(false);
            #endregion
            // Scale and parenting are applied only after all parts are placed, so the stored local
            // positions were laid out at scale 1.
            factoryContainer.transform.localScale = new Vector3(factoryStartScaleValue,factoryStartScaleValue,1);
            factoryContainer.transform.SetParent(this.transform);
            factoryContainer.transform.localPosition = new Vector3(0,0,85);
            // This collider is the one CheckUserActivity compares hits against in state 2.
            leverCollider = factoryElements[leverName].gameObject.AddComponent<BoxCollider>();
        }

        /// <summary>
        /// The stencil receives the difficulty and letter values and sits at the front pivot's
        /// origin at z 0.4.
        /// </summary>
        void CreateStencil()
        {
            stencil = new GameObject("stencil").AddComponent<Stencil>() as Stencil;
            stencil.Init(_localizedDifficulty, _letter);
            stencil.transform.SetParent(firstElementsPivot.transform);
            stencil.transform.localPosition = new Vector3(0,0,0.4f);
        }
        /// <summary>
        /// Pointer and arrow positions are placed by hand in view space. pointer0 and pointer1 sit
        /// 3.5 units right of the bucket, so they follow its aspect-dependent x. pointer2 is
        /// mirrored by negating its x scale.
        /// </summary>
        void CreatePointerGroups()
        {
            GameObject pointersContainer = new GameObject("pointersContainer");
            pointersContainer.transform.SetParent(this.transform);

            pointer0 = ViewUtil.CreateSimpleMesh("pointer_00",Constants.TexturePathes.Common.Hand, pointersContainer.transform);
            pointer1 = ViewUtil.CreateSimpleMesh("pointer_01",Constants.TexturePathes.Common.Hand, pointersContainer.transform);
            pointer2 = ViewUtil.CreateSimpleMesh("pointer_02",Constants.TexturePathes.Common.Hand, pointersContainer.transform);
            pointer3 = ViewUtil.CreateSimpleMesh("pointer_03",Constants.TexturePathes.Common.Hand, pointersContainer.transform);

            arrow1 = ViewUtil.CreateSimpleMesh("arrow_1", houseElementsPath + "arrow_2", pointersContainer.transform);
            arrow2 = ViewUtil.CreateSimpleMesh("arrow_2", houseElementsPath + "arrow_1", pointersContainer.transform);
            arrow3 = ViewUtil.CreateSimpleMesh("arrow_3", houseElementsPath + "arrow_3", pointersContainer.transform);

            pointer0.transform.localPosition = new Vector3(clayBucket.Display.UnityTransform.localPosition.x + 3.5f, -3.3f, 0);
            pointer1.transform.localPosition = new Vector3(clayBucket.Display.UnityTransform.localPosition.x + 3.5f, 0.36f, 0);
            pointer2.transform.localScale = new Vector3(-pointer2.transform.localScale.x,pointer2.transform.localScale.y,pointer2.transform.localScale.z);
            pointer2.transform.localPosition = new Vector3(-4.25f, 2.21f, 0);
            pointer3.transform.localPosition = new Vector3(1.55f, -2.56f, 0);

            arrow1.transform.localPosition = new Vector3(4.51f, 3.78f, 0);
            arrow2.transform.localPosition = new Vector3(-1.1f, -1.05f, 0);
            arrow3.transform.localPosition = new Vector3(-5.82f, 0.77f, 0);
        }

        /// <summary>
        /// Shows the bucket on the first frame of its opening animation until it is tapped. Its x
        /// scales with aspect ratio: at 1920×1080, -4.51 × 1920 / 1080 ≈ -8.02. The multiply runs
        /// before the divide, so the int screen sizes are combined in float math. State 0 taps must
        /// hit the collider added here.
        /// </summary>
        void CreateClayBucket()
        {
            clayBucket = ViewUtil.CreateMeshedBoneAnimation("BoneAnimations/MiniGames/Clay/ClayBucket/", "ClayBucket");

            clayBucket.GoFirstFrame(MetaData.GetFor(Names.ClayMiniGame_ClayBucket).BaseAnimationName);
            clayBucket.Display.UnityTransform.SetParent(this.gameObject.transform);
            clayBucket.Display.UnityTransform.localPosition = new Vector3(-4.51f * Screen.width/Screen.height, -1.2f, 75);
            clayBucketCollider = clayBucket.Display.UnityTransform.gameObject.AddComponent<BoxCollider>();
            clayBucketCollider.center = new Vector3(1.4f, -1.55f, 0);
            clayBucketCollider.size = new Vector3(2.87f, 3.0f, 1f);
        }

        /// <summary>
        /// Places the clay near the bucket with the same aspect scaling and collider shape, then
        /// hides it. UpdateCurrentVisualState reveals it when the bucket animation is nearly over.
        /// </summary>
        void CreateClay()
        {
            clay = ViewUtil.CreateMeshedBoneAnimation("BoneAnimations/MiniGames/Clay/Clay/", "Clay");
            clay.Display.UnityTransform.SetParent(transform,true);
            clay.Display.UnityTransform.localPosition = new Vector3(-4.59f * Screen.width/Screen.height, 2.85f, 0);
            clayCollider = clay.Display.UnityTransform.gameObject.AddComponent<BoxCollider>();
            clayCollider.center = new Vector3(1.4f, -1.55f, 0);
            clayCollider.size = new Vector3(2.87f, 3.0f, 1f);
            clay.Display.UnityTransform.gameObject.SetActive(false);
        }

        /// <summary>
        /// On touch begin, raycasts from the main camera through the mouse position and reacts to
        /// the nearest collider hit according to currentState. Move and end are only checked when
        /// no touch began this frame. In state 2 the stencil check and the lever check both run, so
        /// a hit on either one counts.
        /// </summary>
        void CheckUserActivity()
        {
            if(TouchUtil.IsTouchBegin)
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                if(Physics.Raycast(ray, out hit))
                {
                    switch (currentState)
                    {
                        case 0:
                            if(hit.collider == clayBucketCollider)
                            {
                                UpdateState();
                            }
                            break;
                        case 1:
                            if(hit.collider == clayCollider)
                            {
                                SetClayDragging(true);
                            }
                            break;
                        case 2:
                            if(hit.collider == stencil.stencilCollider)
                            {
                                SetStencilDragging(true);
                            }
                            if(hit.collider == leverCollider)
                            {
                                StartFactoryOperation();
                            }
                            break;
                        default:
                            
                            break;                    
                    }
                }
            }
            else if(TouchUtil.IsTouchMove)
            {
                // While a drag flag is set, each move passes the current touch position to the
                // matching drag method.
                if(isDraggingClay)
                {
                    DragClay(TouchUtil.GetTouchPosition());
                }

                if(isDraggingStencil)
                {
                    DragStencil(TouchUtil.GetTouchPosition());
                }
            }
            else if(TouchUtil.IsTouchEnd)
            {
                // Releasing ends either drag. Ending a stencil drag snaps the stencil to a slot,
                // and ending a clay drag may advance the state.
                if(isDraggingClay)
                {
                    SetClayDragging(false);
                }

                if(isDraggingStencil)
                {
                    SetStencilDragging(false);
                }
            }
        }

        /// <summary>
        /// Runs every frame. For states 0 and 1, and for state 2 once the clay's dive animation is
        /// complete, it starts that state's hint coroutine once, guarded by currentStateInProgress.
        /// State 2 shows hint 3 because hint 2 belongs to the clay drag.
        /// </summary>
        void UpdateCurrentVisualState()
        {
            switch (currentState)
            {
                case 0:
                    if(currentStateInProgress == currentState)
                    {
                        return;
                    }
                    if(hintsCoroutine != null)
                    {
                        StopCoroutine(hintsCoroutine);
                    }
                    hintsCoroutine = ShowHint(0);
                    StartCoroutine(hintsCoroutine);
                    currentStateInProgress = currentState;
                    break;
            
                case 1:
                    // Reveals the clay when less than 0.1 s of the bucket's last animation
                    // remains. The check runs on every frame of state 1, before the hint guard.
                    // The second operand is Unity's null check on the clay GameObject.
                    if((clayBucket.Animation.LastAnimationState.TotalTime - clayBucket.Animation.LastAnimationState.CurrentTime < 0.1f) && clay.Display.UnityTransform.gameObject )
                    {
                        clay.Display.UnityTransform.gameObject.SetActive(true);
                    }
                    if(currentStateInProgress == currentState)
                    {
                        return;
                    }
                    if(hintsCoroutine != null)
                    {
                        StopCoroutine(hintsCoroutine);
                    }
                    hintsCoroutine = ShowHint(1);
                    StartCoroutine(hintsCoroutine);
                    currentStateInProgress = currentState;
                    break;
                
                case 2:
                    // Waiting for IsComplete holds back the stencil hint until the dive animation
                    // started by UpdateState has finished.
                    if(clay.Animation.IsComplete)
                    {
                        if(currentStateInProgress == currentState)
                        {
                            return;
                        }
                        if(hintsCoroutine != null)
                        {
                            StopCoroutine(hintsCoroutine);
                        }
                        hintsCoroutine = ShowHint(3);
                        StartCoroutine(hintsCoroutine);
                        currentStateInProgress = currentState;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Advances the state by one and starts the transition into the new state. Moving to 1
        /// plays the bucket opening sound and animation. Moving to 2 slides the clay to
        /// clayDragTargetPosition over 0.3 s, then pushes it to z 90, beyond the factory's z of 85,
        /// and plays its dive animation.
        /// </summary>
        void UpdateState()
        {
            currentState++;
            switch (currentState)
            {
                case 1:
                Velterel.Service.SoundService.PlaySound("sfx_clay_game_clay_container_open", SoundService.SoundType.SFX);
                    clayBucket.Animation.GotoAndPlay(MetaData.GetFor(Names.ClayMiniGame_ClayBucket).BaseAnimationName, -1, -1);
                    break;
                case 2:
                    Sequence moveSequence = DOTween.Sequence();
                    moveSequence.Insert(0, clay.Display.UnityTransform.DOLocalMoveX(clayDragTargetPosition.x, 0.3f));
                    moveSequence.Insert(0, clay.Display.UnityTransform.DOLocalMoveY(clayDragTargetPosition.y, 0.3f));
                    moveSequence.SetEase(Ease.Linear);
                    moveSequence.OnComplete(()=>
                    {
                        Vector3 clayLocalPostition = clay.Display.UnityTransform.localPosition;
                        clay.Display.UnityTransform.localPosition = new Vector3(clayLocalPostition.x, clayLocalPostition.y,90);
                        Velterel.Service.SoundService.PlaySound("sfx_clay_game_clay_insert_clay", SoundService.SoundType.SFX);
                        clay.Animation.GotoAndPlay("clay_dive", -1, -1);
                    });
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Hides all hints, then shows one hint. Hint 0 is the bucket hand, 1 the clay hand plus an
        /// arrow after 1 s, 2 the arrow only, 3 the stencil hand and arrow, and 4 the lever hand
        /// once the stencil is in place. Requests not above currentHint end at once, so DragClay's
        /// repeated calls return immediately after the first. Looping sequences are built in the
        /// callback passed to TweensUtil.DoBump and stored in hintSequence for DisableHints.
        /// </summary>
        IEnumerator ShowHint(int hintNumber)
        {
            if(currentHint >= hintNumber)
            {
                yield break;
            }
            currentHint = hintNumber;
            DisableHints();

            // Reused by the lambdas below; each one reads the position it needs right before
            // building its tweens.
            Vector3 currentPosition;
            switch (hintNumber)
            {
                case 0:
                    pointer0.SetActive(true);
                    TweensUtil.DoBump(pointer0.transform, ()=>
                    {
                        hintSequence = DOTween.Sequence();
                        currentPosition = pointer0.transform.localPosition;
                        // Each loop moves the hand 0.5 right and down over 0.3 s and back over the
                        // next 0.3 s. SetLoops(-1) repeats it until the sequence is killed.
                        hintSequence.Insert(0, pointer0.transform.DOLocalMoveX(currentPosition.x+0.5f, 0.3f).SetEase(Ease.Linear));
                        hintSequence.Insert(0, pointer0.transform.DOLocalMoveY(currentPosition.y-0.5f, 0.3f).SetEase(Ease.Linear));
                        hintSequence.Insert(0.3f, pointer0.transform.DOLocalMoveX(currentPosition.x, 0.3f).SetEase(Ease.Linear));
                        hintSequence.Insert(0.3f, pointer0.transform.DOLocalMoveY(currentPosition.y, 0.3f).SetEase(Ease.Linear));
                        hintSequence.SetLoops(-1);
                    });
                    break;
                case 1:
                    // The 1 s delay runs after DisableHints, so no hint shows while the bucket
                    // finishes opening.
                    yield return new WaitForSeconds(1);
                    pointer1.SetActive(true);
                    TweensUtil.DoBump(pointer1.transform, ()=>
                    {
                        hintSequence = DOTween.Sequence();
                        currentPosition = pointer1.transform.localPosition;
                        hintSequence.Insert(0, pointer1.transform.DOLocalMoveX(currentPosition.x+0.5f, 0.3f).SetEase(Ease.Linear));
                        hintSequence.Insert(0, pointer1.transform.DOLocalMoveY(currentPosition.y-0.5f, 0.3f).SetEase(Ease.Linear));
                        hintSequence.Insert(0.3f, pointer1.transform.DOLocalMoveX(currentPosition.x, 0.3f).SetEase(Ease.Linear));
                        hintSequence.Insert(0.3f, pointer1.transform.DOLocalMoveY(currentPosition.y, 0.3f).SetEase(Ease.Linear));
                        arrow1.SetActive(true);
                        currentPosition = arrow1.transform.localPosition;
                        hintSequence.Insert(0, arrow1.transform.DOLocalMoveY(currentPosition.y+1, 0.3f).SetEase(Ease.Linear));
                        hintSequence.Insert(0.3f, arrow1.transform.DOLocalMoveY(currentPosition.y, 0.3f).SetEase(Ease.Linear));
                        hintSequence.SetLoops(-1);
                    });
                    break;
                case 2:
                    // Append runs the two moves one after the other, up 1 unit and then back,
                    // giving 0.6 s per loop.
                    arrow1.SetActive(true);
                    currentPosition = arrow1.transform.localPosition;
                    hintSequence = DOTween.Sequence();
                    hintSequence.Append(arrow1.transform.DOLocalMoveY(currentPosition.y+1, 0.3f).SetEase(Ease.Linear));
                    hintSequence.Append(arrow1.transform.DOLocalMoveY(currentPosition.y, 0.3f).SetEase(Ease.Linear));
                    hintSequence.SetLoops(-1);
                    break;
                case 3:
                    pointer3.SetActive(true);
                    TweensUtil.DoBump(pointer3.transform, ()=>
                    {
                        arrow2.SetActive(true);
                        currentPosition = arrow2.transform.localPosition;
                        Vector3 pointer3Position = pointer3.transform.localPosition;
                        hintSequence = DOTween.Sequence();
                        hintSequence.Insert(0, arrow2.transform.DOLocalMoveX(currentPosition.x+1, 0.3f).SetEase(Ease.Linear));
                        hintSequence.Insert(0.3f, arrow2.transform.DOLocalMoveX(currentPosition.x, 0.3f).SetEase(Ease.Linear));

                        hintSequence.Insert(0, pointer3.transform.DOLocalMoveX(pointer3Position.x+1, 0.3f).SetEase(Ease.Linear));
                        hintSequence.Insert(0.3f, pointer3.transform.DOLocalMoveX(pointer3Position.x, 0.3f).SetEase(Ease.Linear));
                        hintSequence.SetLoops(-1);
                    });
                    break;
                case 4:
                    // Polls every 0.2 s until the stencil is within the same 1-unit tolerance that
                    // StartFactoryOperation uses. The lever hand therefore appears only when
                    // pulling the lever would succeed.
                    while(!stencil.IsInCorrectPosition(1f))
                    {
                        yield return new WaitForSeconds(0.2f);
                    }
                    
                    pointer2.SetActive(true);
                    TweensUtil.DoBump(pointer2.transform, ()=>
                    {
                        arrow3.SetActive(true);
                        // Resets arrow3 to its created position before reading it, so every loop
                        // starts from the same point.
                        arrow3.transform.localPosition = new Vector3(-5.82f, 0.77f, 0);
                        currentPosition = arrow3.transform.localPosition;
                        hintSequence = DOTween.Sequence();
                        Vector3 pointer2StartPosition = pointer2.transform.localPosition;
                        hintSequence.Insert(0, pointer2.transform.DOLocalMoveX(pointer2StartPosition.x-0.3f, 0.3f).SetEase(Ease.Linear));
                        hintSequence.Insert(0, pointer2.transform.DOLocalMoveY(pointer2StartPosition.y-0.3f, 0.3f).SetEase(Ease.Linear));
                        hintSequence.Insert(0.3f, pointer2.transform.DOLocalMoveX(pointer2StartPosition.x, 0.3f).SetEase(Ease.Linear));
                        hintSequence.Insert(0.3f, pointer2.transform.DOLocalMoveY(pointer2StartPosition.y, 0.3f).SetEase(Ease.Linear));

                        hintSequence.Insert(0, arrow3.transform.DOLocalMoveX(currentPosition.x-1, 0.3f).SetEase(Ease.Linear));
                        hintSequence.Insert(0, arrow3.transform.DOLocalMoveY(currentPosition.y-1, 0.3f).SetEase(Ease.Linear));
                        hintSequence.Insert(0.3f, arrow3.transform.DOLocalMoveX(currentPosition.x, 0.3f).SetEase(Ease.Linear));
                        hintSequence.Insert(0.3f, arrow3.transform.DOLocalMoveY(currentPosition.y, 0.3f).SetEase(Ease.Linear));
                        hintSequence.SetLoops(-1);
                    });
                    break;
                default:
                    break;
            }
            
        }

        /// <summary>
        /// Kills the current hint sequence, passing true to complete it first, then hides every
        /// hand and arrow. It also runs from InitGame, when hintSequence is still null.
        /// </summary>
        void DisableHints()
        {
            if(hintSequence != null)
            {
                hintSequence.Kill(true);
            }
            
            pointer0.SetActive(false);
            pointer1.SetActive(false);
            pointer2.SetActive(false);
            pointer3.SetActive(false);

            arrow1.SetActive(false);
            arrow2.SetActive(false);
            arrow3.SetActive(false);
        }

        /// <summary>
        /// Re-arms the stencil hint after a failed lever pull. arrow2 is placed along the stencil's
        /// moveDirection: for 1, x = -1.1 + stencil x; otherwise x = -1.1 + width + 1 + stencil x,
        /// so width 4 at x -2 gives 1.9. Its x scale takes the sign of moveDirection. Setting
        /// currentHint to 2 and clearing lastHintCoroutineStarted lets hint 3 play now and hint 4
        /// start again on the next stencil drag.
        /// </summary>
        void ModifyLastHint()
        {
            int moveDirection = stencil.moveDirection;
            Vector3 arrow2StartPosition = new Vector3(-1.1f, -1.05f, 0);
            Vector3 localArrowScale = arrow2.transform.localScale;
            float arrow2XPosition;
            if (moveDirection == 1)
            {
                arrow2XPosition = arrow2StartPosition.x + stencil.transform.localPosition.x;
            } else
            {
                arrow2XPosition = arrow2StartPosition.x + stencil.width + 1f + stencil.transform.localPosition.x;
            }
            arrow2.transform.localPosition = new Vector3(arrow2XPosition, arrow2StartPosition.y, arrow2StartPosition.z);
            arrow2.transform.localScale = new Vector3(Mathf.Abs(localArrowScale.x) * moveDirection, localArrowScale.y, localArrowScale.z);
            currentHint = 2;
            lastHintCoroutineStarted = false;
            if(hintsCoroutine != null)
            {
                StopCoroutine(hintsCoroutine);
            }
            hintsCoroutine = ShowHint(3);
            StartCoroutine(hintsCoroutine);
        }

        /// <summary>
        /// Called on each move while the clay is dragged. It requests hint 2, which is ignored
        /// after the first time. It then places the clay at the touch's world point offset by -1.51
        /// in x and +1.5 in y, keeping its z.
        /// </summary>
        void DragClay(Vector2 touchPosition)
        {
            if(hintsCoroutine != null)
            {
                StopCoroutine(hintsCoroutine);
            }
            hintsCoroutine = ShowHint(2);
            StartCoroutine(hintsCoroutine);
            Vector3 clayTouchPosition = Camera.main.ScreenToWorldPoint(touchPosition);
            Vector3 localPosition = clay.Display.UnityTransform.localPosition;
            clay.Display.UnityTransform.localPosition = new Vector3(clayTouchPosition.x-1.51f, clayTouchPosition.y+1.5f, localPosition.z);
            // Rect.Contains reads only x and y. Once inside the rect, the drag ends and the state
            // advances to 2.
            if (clayDragTargetRect.Contains(clay.Display.UnityTransform.localPosition))
            {
                SetClayDragging(false);
                UpdateState();
            }
        }

        /// <summary>
        /// Starting a drag records the clay's position. Ending one advances the state only when the
        /// clay moved less than 0.2 units, so a plain tap on the clay has the same effect as
        /// dragging it into place.
        /// </summary>
        void SetClayDragging(bool isDragging)
        {
            isDraggingClay = isDragging;
            if(isDragging)
            {
                _clayStartPosition = clay.Display.UnityTransform.localPosition;
            } else
            {
                if((_clayStartPosition - clay.Display.UnityTransform.localPosition).magnitude < 0.2f)
                {
                    UpdateState();
                }
            }
        }

        /// <summary>
        /// Moves the stencil with the finger along x only. moveValue is the start x plus the
        /// finger's displacement: start x -1 with a 0.5 move to the right gives -0.5. It is applied
        /// only while it lies in [-width, 0); otherwise the stencil stays where it last was.
        /// </summary>
        void DragStencil(Vector2 touchPosition)
        {
            // Hint 4 is requested on the first drag move only, so later moves do not restart the
            // coroutine that polls the stencil position.
            if(!lastHintCoroutineStarted)
            {
                if(hintsCoroutine != null)
                {
                    StopCoroutine(hintsCoroutine);
                }
                hintsCoroutine = ShowHint(4);
                StartCoroutine(hintsCoroutine);
                lastHintCoroutineStarted = true;
            }
            
            Vector3 touchValue = startStencilDragValue - Camera.main.ScreenToWorldPoint(touchPosition);
            Vector3 startSencilPosition = startStencilPosition;
            float moveValue = startSencilPosition.x - touchValue.x;
            if (Mathf.Abs(moveValue) <= stencil.width && moveValue < 0)
            {
                stencil.transform.localPosition = new Vector3(moveValue, startSencilPosition.y, 0.4f);
                Vector3 currentCogwheelRotation = factoryElements[cogwheel1Name].transform.localRotation.eulerAngles;
                Quaternion localRotation = factoryElements[cogwheel1Name].transform.localRotation;
                // Only z is replaced: the base angle plus 40 degrees per unit of touchValue.x,
                // which is negative when the finger moves right. Both cogwheels get the same
                // rotation.
                localRotation.eulerAngles = new Vector3(currentCogwheelRotation.x,currentCogwheelRotation.y,startCogwheelRotation.z + touchValue.x * 40);
                factoryElements[cogwheel1Name].transform.localRotation = localRotation;
                factoryElements[cogwheel2Name].transform.localRotation = localRotation;
            }
            
        }

        /// <summary>
        /// Starting a drag plays one of two ruler sounds; Random.Range with ints excludes 3, giving
        /// 01 or 02. It also kills any running snap tween so it does not fight the finger, and
        /// records the start touch, position and rotation. The sound call passes 1, the same value
        /// TweenStencilToClosestPosition later gives StopSoundEffectByID. Ending a drag snaps the
        /// stencil.
        /// </summary>
        void SetStencilDragging(bool isDragging)
        {
            isDraggingStencil = isDragging;
            if(!isDragging)
            {
                TweenStencilToClosestPosition();
            }
            else 
            {
                SoundService.PlaySound("sfx_clay_game_move_ruler_0"+ UnityEngine.Random.Range(1, 3), Velterel.Service.SoundService.SoundType.SFX, 1, true);
                if(stencilSequence != null)
                {
                    stencilSequence.Kill();
                }
                startStencilDragValue = Camera.main.ScreenToWorldPoint(TouchUtil.GetTouchPosition());
                startStencilPosition = stencil.transform.localPosition;
                startCogwheelRotation = stencil.transform.localRotation.eulerAngles;
            }
        }

        /// <summary>
        /// Snaps the stencil to the nearest of stencil.targetXPositions over 0.3 s with a bounce.
        /// noStencilDrag ends up true when the stencil moved at least 0.1 units. On a tap it stays
        /// false, and the index steps by _noStencilDragExtraValue instead. With three slots, a tap
        /// at index 2 sets the step to -1 and moves to 1; the next tap moves to 0, where the step
        /// flips to 1.
        /// </summary>
        void TweenStencilToClosestPosition()
        {
            float minimumDistance = Mathf.Infinity;
            int targetIndex = 0;
            bool noStencilDrag = false;
            if(Mathf.Abs(startStencilPosition.x - stencil.transform.localPosition.x) < 0.1f)
            {
                noStencilDrag = false;
            } else
            {
                noStencilDrag = true;
            }
            // Linear scan for the closest slot. On a tie the lower index wins, because only a
            // strictly smaller distance replaces the current choice.
            for(int i=0 ; i < stencil.elementsCount ; i++)
            {
                if(Mathf.Abs(stencil.transform.localPosition.x-stencil.targetXPositions[i]) < minimumDistance)
                {
                    minimumDistance = Mathf.Abs(stencil.transform.localPosition.x-stencil.targetXPositions[i]);
                    targetIndex = i;
                }
            }
            if (!noStencilDrag)
            {
                // The step direction flips only at the ends; in between, the previous direction is
                // kept.
                if (targetIndex >= stencil.elementsCount - 1)
                {
                    _noStencilDragExtraValue = -1;
                } else if (targetIndex <= 0)
                {
                    _noStencilDragExtraValue = 1;
                }
                targetIndex += _noStencilDragExtraValue;
            }

            stencilSequence = DOTween.Sequence();
            Vector3 currentCogwheelRotation = factoryElements[cogwheel1Name].transform.localRotation.eulerAngles;
            // When the move completes it stops sound effect 1, the ruler sound started when the
            // drag began.
            stencilSequence.Insert(0, stencil.transform.DOLocalMoveX(stencil.targetXPositions[targetIndex], 0.3f).SetEase(Ease.OutBounce).OnComplete(
                ()=>
                {
                    SoundService.StopSoundEffectByID(1);
                }));
            // The cogwheels turn 40 degrees per unit between the current x and the target x, added
            // to the base angle, the same ratio DragStencil uses.
            stencilSequence.Insert(0, factoryElements[cogwheel1Name].transform.DORotate(new Vector3(currentCogwheelRotation.x,currentCogwheelRotation.y,startCogwheelRotation.z + (stencil.transform.localPosition.x - stencil.targetXPositions[targetIndex])*40), 0.3f).SetEase(Ease.OutBounce));
            stencilSequence.Insert(0, factoryElements[cogwheel2Name].transform.DORotate(new Vector3(currentCogwheelRotation.x,currentCogwheelRotation.y,startCogwheelRotation.z + (stencil.transform.localPosition.x - stencil.targetXPositions[targetIndex])*40), 0.3f).SetEase(Ease.OutBounce));
        }

        /// <summary>
        /// Pulling the lever animates it and hides the hints, then judges the stencil with a 1-unit
        /// tolerance. Success counts a success move and plays the ending animation; failure counts
        /// a fail move and plays the smoke animation.
        /// </summary>
        void StartFactoryOperation()
        {
            AnimateLever();
            DisableHints();
            if(stencil.IsInCorrectPosition(1f))
            {
                UsersModel.IncrementUserSuccessMoves();
                SoundService.PlaySound("sfx_clay_game_success", SoundService.SoundType.SFX);
                PlaySuccessAnimation();
            } else
            {
                UsersModel.IncrementUserFailMoves();
                SoundService.PlaySound("sfx_clay_game_mistake", SoundService.SoundType.SFX);
                PlayFailureAnimation();
            }

        }

        /// <summary>
        /// Tilts the lever to 33 degrees and moves it from its rest point (-3.25, 2.58) to (-3.85,
        /// 2.20) over 0.3 s. Any earlier lever tween is killed without being completed.
        /// </summary>
        void AnimateLever()
        {
            if(leverSequence != null)
            {
                leverSequence.Kill(false);
            }
            leverSequence = DOTween.Sequence();
            leverSequence.Insert(0, factoryElements[leverName].DOLocalRotate(new Vector3(0,0,33), 0.3f).SetEase(Ease.Linear));
            leverSequence.Insert(0, factoryElements[leverName].DOLocalMoveX(-3.85f, 0.3f).SetEase(Ease.Linear));
            leverSequence.Insert(0, factoryElements[leverName].DOLocalMoveY(2.20f, 0.3f).SetEase(Ease.Linear));
        }

        /// <summary>
        /// Reverses AnimateLever, tweening back to zero rotation and to the lever's
        /// housePositionsData position.
        /// </summary>
        void SetNormalLeverState()
        {
            if(leverSequence != null)
            {
                leverSequence.Kill(false);
            }
            leverSequence = DOTween.Sequence();
            leverSequence.Insert(0, factoryElements[leverName].DOLocalRotate(new Vector3(0,0,0), 0.3f).SetEase(Ease.Linear));
            leverSequence.Insert(0, factoryElements[leverName].DOLocalMoveX(housePositionsData[leverName].x, 0.3f).SetEase(Ease.Linear));
            leverSequence.Insert(0, factoryElements[leverName].DOLocalMoveY(housePositionsData[leverName].y, 0.3f).SetEase(Ease.Linear));
        }

        /// <summary>
        /// Blocks input, plays the clay's second dive animation and squashes the two containers in
        /// opposite directions. Over 0.98 s the front Y scale goes 0.95, 1.13, 0.92, 1 while the
        /// back does the reverse. Four letters spawn before the lever resets and Finish ends the
        /// game; isComponentInteractable stays false.
        /// </summary>
        void PlaySuccessAnimation()
        {
            if(successSequence != null)
            {
                successSequence.Kill(false);
            }
            successSequence = DOTween.Sequence();
            successSequence.SetEase(Ease.Linear);
            isComponentInteractable = false;
            clay.Animation.GotoAndPlay("clay_dive2", -1, -1);
            
            successSequence.Insert(0.00f, firstElementsContainer.transform.DOScaleY(0.95f, 0.18f));
            successSequence.Insert(0.00f, secondElementsContainer.transform.DOScaleY(1.11f, 0.18f));

            successSequence.Insert(0.18f, firstElementsContainer.transform.DOScaleY(1.13f, 0.6f));
            successSequence.Insert(0.18f, secondElementsContainer.transform.DOScaleY(0.89f, 0.6f));

            successSequence.Insert(0.78f, firstElementsContainer.transform.DOScaleY(0.92f, 0.1f));
            successSequence.Insert(0.78f, secondElementsContainer.transform.DOScaleY(1.06f, 0.1f));

            successSequence.Insert(0.88f, firstElementsContainer.transform.DOScaleY(1f, 0.1f));
            successSequence.Insert(0.88f, secondElementsContainer.transform.DOScaleY(1f, 0.1f));
            // SetLoops(4) gives four cycles, and OnStepComplete fires at the end of each one.
            successSequence.SetLoops(4);
            successSequence.OnStepComplete(()=>
            {
                SpawnLetter();
            });
            successSequence.OnComplete(()=>
            {
                SetNormalLeverState();
                Finish();
            });
        }

        void SpawnLetter()
        {
            stencil.SpawnLetter();
        }

        /// <summary>
        /// Blocks input and plays a 2-second sequence. The clay hops to y 2.5 and drops back at 1.1
        /// s. The containers wobble in opposite Y scales and settle at 1 by 1.4 s. The smoke grows
        /// from zero, rises, then shrinks to 70% while drifting to x 7.44 and finally moves to (17,
        /// 7.5).
        /// </summary>
        void PlayFailureAnimation()
        {
            if(failureSequence != null)
            {
                failureSequence.Kill(false);
            }
            
            isComponentInteractable = false;
            factoryElements["smoke"].gameObject.SetActive(true);
            // Reset on every failure, so a repeated failure starts the smoke from the same place
            // at zero size.
            factoryElements["smoke"].localPosition = startSmokePosition;
            factoryElements["smoke"].localScale = Vector3.zero;
            Vector3 startClayPosition = clay.Display.UnityTransform.localPosition;
            failureSequence = DOTween.Sequence();
            failureSequence.SetEase(Ease.Linear);
            
            failureSequence.Insert(0.00f, firstElementsContainer.transform.DOScaleY(1.13f, 0.3f).SetEase(Ease.Linear));
            failureSequence.Insert(0.00f, secondElementsContainer.transform.DOScaleY(0.9f, 0.3f).SetEase(Ease.Linear));

            failureSequence.Insert(0.00f, clay.Display.UnityTransform.DOLocalMoveY(2.5f, 0.1f).SetEase(Ease.Linear));

            failureSequence.Insert(0.30f, firstElementsContainer.transform.DOScaleY(1.09f, 0.1f).SetEase(Ease.Linear));
            failureSequence.Insert(0.30f, secondElementsContainer.transform.DOScaleY(0.95f, 0.1f).SetEase(Ease.Linear));

            failureSequence.Insert(0.40f, firstElementsContainer.transform.DOScaleY(1.13f, 0.1f).SetEase(Ease.Linear));
            failureSequence.Insert(0.40f, secondElementsContainer.transform.DOScaleY(0.9f, 0.1f).SetEase(Ease.Linear));

            failureSequence.Insert(0.50f, firstElementsContainer.transform.DOScaleY(1.09f, 0.2f).SetEase(Ease.Linear));
            failureSequence.Insert(0.50f, secondElementsContainer.transform.DOScaleY(0.95f, 0.2f).SetEase(Ease.Linear));

            failureSequence.Insert(0.70f, firstElementsContainer.transform.DOScaleY(1.13f, 0.2f).SetEase(Ease.Linear));
            failureSequence.Insert(0.70f, secondElementsContainer.transform.DOScaleY(0.81f, 0.2f).SetEase(Ease.Linear));

            // The front container's Y briefly targets factoryStartScaleValue, 0.85, before both
            // containers return to 1 from 1.2 s.
            failureSequence.Insert(0.80f, firstElementsContainer.transform.DOScaleY(factoryStartScaleValue, 0.2f).SetEase(Ease.Linear));
            failureSequence.Insert(0.80f, secondElementsContainer.transform.DOScaleY(1.07f, 0.2f).SetEase(Ease.Linear));
            
            failureSequence.Insert(1.00f, firstElementsContainer.transform.DOScaleY(factoryStartScaleValue, 0.2f).SetEase(Ease.Linear));
            failureSequence.Insert(1.00f, secondElementsContainer.transform.DOScaleY(1.07f, 0.2f).SetEase(Ease.Linear));

            failureSequence.Insert(1.10f, factoryElements["smoke"].DOLocalMoveY(4.14f, 0.2f).SetEase(Ease.Linear));
            failureSequence.Insert(1.10f, factoryElements["smoke"].DOScale(startSmokeScale, 0.05f).SetEase(Ease.Linear));
            // A 0.001 s tween switches the smoke's z from 0.6 to 0.3 almost instantly, changing
            // its depth among the house parts, whose z values run from 0.3 to 0.7.
            failureSequence.Insert(1.30f, factoryElements["smoke"].DOLocalMoveZ(0.3f, 0.001f).SetEase(Ease.Linear));
            failureSequence.Insert(1.31f, factoryElements["smoke"].DOLocalMoveX(7.44f, 0.3f).SetEase(Ease.Linear));
            failureSequence.Insert(1.31f, factoryElements["smoke"].DOScale(new Vector3(startSmokeScale.x*0.7f,startSmokeScale.y*0.7f,startSmokeScale.z), 0.3f).SetEase(Ease.Linear));
            failureSequence.Insert(1.60f, factoryElements["smoke"].DOLocalMoveY(7.5f, 0.4f).SetEase(Ease.Linear));
            failureSequence.Insert(1.60f, factoryElements["smoke"].DOLocalMoveX(17f, 0.4f).SetEase(Ease.Linear));
            failureSequence.Insert(1.20f, firstElementsContainer.transform.DOScaleY(1f, 0.2f).SetEase(Ease.Linear));
            failureSequence.Insert(1.20f, secondElementsContainer.transform.DOScaleY(1.00f, 0.2f).SetEase(Ease.Linear));
            failureSequence.Insert(1.10f, clay.Display.UnityTransform.DOLocalMoveY(startClayPosition.y, 0.1f).SetEase(Ease.Linear));
            // On completion the lever resets, ModifyLastHint moves arrow2 and restarts hint 3, and
            // input is restored, so the player can move the stencil and pull the lever again.
            failureSequence.OnComplete(()=>
            {
                SetNormalLeverState();
                ModifyLastHint();
                isComponentInteractable = true;
            });
            
        }
    }
}
