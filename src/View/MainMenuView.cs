/*
 * Builds and runs the main menu screen. Start plays the menu music and logs the opening, then
 * creates the background, letters, pikes, cars, gift pointer and video button before starting the
 * intro animation. The robot hand manager must exist before the pikes and the gift pointer,
 * because both take its letter transforms. Scrolling begins only when the intro animation
 * completes; the gift pointer then stops updating itself, and each scroll change is passed to the
 * background, pikes, gift pointer and cars.
 */
using Velterel.Controller;
using Velterel.CrossPromo;
using Velterel.Model;
using Velterel.Service;
using Velterel.View.MainMenuItems;
using Velterel.View.MainMenuManagers;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Velterel.Constants;
using Velterel.View.Components;

namespace Velterel.View
{
    /// <summary>
    /// Вью главного меню.
    /// </summary>
    public class MainMenuView : BaseView
    {
        [SerializeField]
        private GiftPointer _giftPointer;
        [SerializeField]
        private VideoButton _videoButton;

        /// <summary>
        /// Managers are created in Start; _scrollerManager stays null until the robot hand
        /// animation completes.
        /// </summary>
        private BackgroundManager _backgroundManager;
        private PianoManager _pianoManager;
        private RobotHandManager _robotHandManager;
        private PikesManager _pikesManager;
        private CarsManager _carsManager;
        private ScrollerManager _scrollerManager;

        public void UpdatePurchaseState()
        {
            _robotHandManager.UpdatePurchaseState();
        }

        protected override void Start()
        {
            base.Start();

            SoundService.PlaySound("Music_MainMenu_Final", SoundService.SoundType.Music, -1);
            AnalyticsService.Log("MainMenuOpened", string.Empty, string.Empty);

            InitBackground();
            InitPiano();
            InitRobotHand();
            InitPikes();
            InitCars();
            InitGiftPointer();
            InitVideoButton();
            StartAnimation();

            // Subscribed here and removed in OnDestroy, so the cross-promo manager does not call
            // back into a destroyed view.
            CrossPromoManager.Instance.m_OnUserWantsToQuit += OnUserWantsToQuit;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _pikesManager.Dispose();
            _carsManager.Dispose();

            CrossPromoManager.Instance.m_OnUserWantsToQuit -= OnUserWantsToQuit;
        }

        void Update()
        {
            // On Android the system back button also arrives as KeyCode.Escape.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Debug.Log("WantCloseGame");
                // Пытаемся открыть попап перекладного промо, если открылся, то закрытие игры не вызываем
                if (!CrossPromoManager.Instance.CheckCloseCondition())
                {
                    OnUserWantsToQuit();
                }
            }
        }

        private void OnUserWantsToQuit()
        {
            dispatcher.Dispatch(ScreensEvent.WantCloseGame);
        }

        private void InitBackground()
        {
            _backgroundManager = new BackgroundManager(transform);
            _backgroundManager.CreateBackground();
        }

        private void InitPiano()
        {
            _pianoManager = new PianoManager();
        }

        private void InitRobotHand()
        {
            _robotHandManager = new RobotHandManager(transform);
            _robotHandManager.CreateLetters();
        }

        private void InitPikes()
        {
            _pikesManager = new PikesManager(
                _robotHandManager.TransformFirstLetter, 
                _robotHandManager.TransformLastLetter
                );
            _pikesManager.StartPikes();
        }

        private void InitCars()
        {
            _carsManager = new CarsManager(transform);
            _carsManager.SrartCars();
        }

        private void InitGiftPointer()
        {
            // Users who have already played the name game never see the pointer, so it is
            // destroyed instead of initialised.
            if (Model.UsersModel.HasUserPlayedNameGame())
            {
                Destroy(_giftPointer.gameObject);
            }
            else
            {
                _giftPointer.Init(_robotHandManager.TransformNameLetter);
                // A MeshCollider built from the gift mesh lets the TouchDispatcher detect touches
                // on the gift's own shape.
                _giftPointer.gameObject.AddComponent<MeshCollider>().sharedMesh = _giftPointer.GiftMeshFilter.mesh;
                TouchDispatcher touchDispatcher = _giftPointer.gameObject.AddComponent<TouchDispatcher>();
                touchDispatcher.OnTouched = GiftPointerTouchedHandler;
            }
        }

        private void InitVideoButton()
        {
            _videoButton.Init(VideoButtonClickedHandler);
        }

        private void VideoButtonClickedHandler(object data)
        {
            // The video file name is the current language code plus "_video.mp4".
            DownloadablesService.PlayVideoIfDownloaded(LocalizationModel.CurrentLanguageCode + "_video.mp4");
        }

        private void GiftPointerTouchedHandler(object data)
        {
            // A touch on the pointer scrolls only while the name letter is off screen.
            if (_giftPointer.ScrollState() != GiftPointer.State.Visible)
            {
                AutoScroll();
            }
        }

        private void AutoScroll()
        {
            // Target x for the letters container is its current local x minus the name letter's
            // world x, which moves the letter toward x = 0 when container and world units match.
            var belowScreenPositionX = _robotHandManager.TransformLettersContainer.localPosition.x;
            belowScreenPositionX -= _robotHandManager.TransformNameLetter.position.x;

            // Clamp range runs from the half-width minus the total letter width up to minus the
            // half-width. Example: a half-width of 5 and a total width of 40 give -35 to -5; a
            // container at -10 with the letter at 12 gives -22, which is kept, while a letter at
            // -8 gives -2, which is clamped to -5.
            var maxPosition = ViewValues.ViewWidthHalf - RobotHandManager.TotalWidth;
            var minPosition = -ViewValues.ViewWidthHalf;
            if (belowScreenPositionX < maxPosition) belowScreenPositionX = maxPosition;
            if (belowScreenPositionX > minPosition) belowScreenPositionX = minPosition;


            // Before the intro animation ends there is no scroller, so touches on the pointer do
            // nothing. Inertia is switched off for the 1.1 second tween and switched back on when
            // it completes.
            if (_scrollerManager != null)
            {
                _scrollerManager.SwitchInertiaActivity(false);
                _robotHandManager.TransformLettersContainer.DOLocalMoveX(belowScreenPositionX, 1.1f).SetEase(Ease.OutExpo).
                    OnComplete(() =>
                    {
                        _scrollerManager.SwitchInertiaActivity(true);
                    });
            }
        }

        private void StartAnimation()
        {
            _backgroundManager.StartAnimation();

            // Callbacks are assigned before StartAnimation, so none of its events are missed.
            _robotHandManager.OnAnimationCompleted = AnimationCompletedHandler;
            _robotHandManager.OnWantPlay = WantPlayHanlder;
            _robotHandManager.OnWantDraw = WantDrawHanlder;
            _robotHandManager.OnLetterTouched = LetterTouchedHanlder;

            _robotHandManager.StartAnimation();
        }

        private void InitScroller()
        {
            _scrollerManager = new ScrollerManager(_robotHandManager.TransformLettersContainer);
            _scrollerManager.StartScroll();
            _scrollerManager.OnScrollChanged = ScrollChangedHandler;
        }

        private void AnimationCompletedHandler()
        {
            // From here on the pointer follows scroll events instead of polling every frame.
            _giftPointer.OffAutoUpdateState();

            InitScroller();
        }

        private void ScrollChangedHandler(float scrollX)
        {
            _backgroundManager.ReactOnScroll(scrollX);
            _pikesManager.ReactOnScroll(scrollX);
            // The first check uses Unity's null comparison, which is true once the pointer has
            // been destroyed in InitGiftPointer.
            if (_giftPointer != null && _giftPointer.gameObject != null)
            {
                _giftPointer.ReactOnScroll();
            }
            _carsManager.ReactOnScroll(scrollX);
        }

        private void WantPlayHanlder(string letter)
        {
            // Play opens the mini-game that ActivitiesSet assigns to the letter, while draw always
            // opens Tracing for that letter.
            dispatcher.Dispatch(ScreensEvent.WantOpenMiniGame, new ScreensEventPayloads.OpenMiniGame(ActivitiesSet.GetGameFor(letter), letter));
        }

        private void WantDrawHanlder(string letter)
        {
            dispatcher.Dispatch(ScreensEvent.WantOpenMiniGame, new ScreensEventPayloads.OpenMiniGame(MiniGame.Tracing, letter));
        }

        private void LetterTouchedHanlder(LetterItem letterItem)
        {
            _pianoManager.ReactOnTouched(letterItem);
        }
    }
}
