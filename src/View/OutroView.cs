/*
 * Runs the end-of-game sequence. It hides the mini-game's letter and accept button, then fades in
 * a background and bonus panel and plays a specific outro. After that, a splash picked by the
 * current mini-game plays while the panel plays. Last comes either a bonus gift leading to a bonus
 * game, or the good-job screen. Each stage starts from the previous stage's completion callback.
 * Mini-game openings go out on the view dispatcher for the mediator to forward. Splashes and the
 * bonus subview share one armature list.
 */
using strange.extensions.mediation.impl;
using System.Collections.Generic;
using UnityEngine;
using Velterel.View.OutroManagers;
using Velterel.View.OutroSubviews;
using Velterel.View.Utils;
using Velterel.Service;
using Velterel.Model;
using static Velterel.Controller.ScreensEventPayloads;
using Velterel.Controller;

namespace Velterel.View
{
    public class OutroView : EventView
    {
        [SerializeField]
        BonusSubview _bonusSubview;

        [SerializeField]
        GoodJobSubview _goodJobSubview;

        /// <summary>
        /// Only StartForBonus sets this, so the default path always ends at the good-job screen.
        /// </summary>
        private bool _hasBonus;
        private List<Biz.cylaVik.DragonBones_v_ColoredMeshes.Armature> _armatures = new List<Biz.cylaVik.DragonBones_v_ColoredMeshes.Armature>();

        private IMiniGameUI _miniGameUI;
        private int _progress;
        private string _letter;
        private string _collectible;
        private MiniGame _bonusGame;

        private BonusPanelManager _bonusPanelManager;
        private SpecificOutroManager _specificOutroManager;
        private BackgroundManager _backgroundManager;

        public void StartForDefault(IMiniGameUI miniGameUI, int progress, string letter)
        {
            _miniGameUI = miniGameUI;
            _progress = progress;
            _letter = letter;
            StartOutro();
        }

        public void StartForBonus(IMiniGameUI miniGameUI, string letter, string collectible, MiniGame bonusGame)
        {
            _miniGameUI = miniGameUI;
            // The bonus path fixes progress at 5. The panel then fades in at 4, and the robots
            // lightning starts at the top slot.
            _progress = 5;
            _letter = letter;
            _hasBonus = true;
            _collectible = collectible;
            _bonusGame = bonusGame;
            StartOutro();
        }

        public void StartForRateUsGift(string collectible, System.Action onFinsihed)
        {
            // The rate-us path only adds the background. There is no panel, no specific outro and
            // no next-game handler, and the callback fires when the bonus subview finishes.
            CreateBackground();
            _bonusSubview.Play(_armatures, collectible, null, () => { onFinsihed(); });
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Every armature still in the shared list is removed from the global WorldClock, so
            // the clock holds none of them after this view is gone.
            _armatures.ForEach(a => { Biz.cylaVik.DragonBones_v_ColoredMeshes.Animation.WorldClock.Clock.Remove(a); });
        }

        private void StartOutro()
        {
            // These calls need the mini-game UI, so StartOutro must only run after one of the
            // start methods has set it.
            _miniGameUI.HideLetter();
            _miniGameUI.HideAcceptButton();
            CreateBackground();
            CreateBonusPanel();
            StartSpecificOutro();
        }

        private void CreateBackground()
        {
            _backgroundManager = new BackgroundManager(transform, this);
            _backgroundManager.FadeIn();
        }

        private void CreateBonusPanel()
        {
            // Robots is the one mini-game that passes false. It gets RobotsSplashManager's
            // lightning instead.
            _bonusPanelManager = new BonusPanelManager(transform, _progress, ActivitiesSet.CurrentMiniGame != MiniGame.Robots);
            _bonusPanelManager.CreateAndFadeIn();
        }

        private void StartSpecificOutro()
        {
            _specificOutroManager = new SpecificOutroManager(transform, this);
            // Random.Range with int bounds excludes the upper bound, so the suffix is 01 or 02.
            SoundService.PlaySound("sfx_game_meter_progress_bar_0" + Random.Range(1, 3), SoundService.SoundType.SFX, -1, false);
            _specificOutroManager.Play(_letter, SpecificOutroFinishedHandler);
        }

        private void SpecificOutroFinishedHandler()
        {
            // The splash and the panel's play start together, and only the panel's completion
            // moves the sequence on.
            ShowSplash();
            _bonusPanelManager.Play(BonusPanelFinishedHandler);
        }

        private void ShowSplash()
        {
            if (ActivitiesSet.CurrentMiniGame == MiniGame.Robots)
            {
                RobotsSplashManager robotsSplashManager = new RobotsSplashManager(transform, _armatures, this);
                robotsSplashManager.Play(_letter, _progress);
            }
            else if (
                ActivitiesSet.CurrentMiniGame != MiniGame.BonusBalls &&
                ActivitiesSet.CurrentMiniGame != MiniGame.BonusMemo &&
                ActivitiesSet.CurrentMiniGame != MiniGame.BonusName)
            {
                TypicalSplashManager typicalSplashManager = new TypicalSplashManager(transform, _armatures, this);
                typicalSplashManager.Play(_letter, null);
            }
        }

        private void BonusPanelFinishedHandler()
        {
            SoundService.PlaySound("sfx_game_meter_progress_bar_full", SoundService.SoundType.SFX, -1, false);
            if (_hasBonus)
            {
                StartBonus();
            }
            else
            {
                ShowGreatJob();
            }
        }

        private void StartBonus()
        {
            SoundService.PlaySound("sfx_mini_game_gift_explosion", SoundService.SoundType.SFX, -1, false);
            // In the bonus subview, "next" opens the bonus game and finishing leads to the
            // good-job screen. The panel fades out and is destroyed after a 1-second delay.
            _bonusSubview.Play(_armatures, _collectible, BonusGameNextHandler, () => { ShowGreatJob(); });
            _bonusPanelManager.HideAndDestroy(1f);
        }

        private void BonusGameNextHandler()
        {
            AnalyticsService.Log("BonusGameStarted", _letter, string.Empty);
            // The bonus game opens with the current letter unchanged.
            dispatcher.Dispatch(ScreensEvent.WantOpenMiniGame, new OpenMiniGame(_bonusGame, _letter, 0f));
        }

        private void ShowGreatJob()
        {
            _miniGameUI.ShowHomeButton();
            SoundService.PlayLocalizedSound("{0}_success_10");
            _goodJobSubview.Show(_letter, GreatJobNextHandler);
        }

        /// <summary>
        /// The good-job subview chooses the next game and letter. This view only dispatches them.
        /// </summary>
        private void GreatJobNextHandler(MiniGame miniGame, string nextLetter)
        {
            dispatcher.Dispatch(ScreensEvent.WantOpenMiniGame, new OpenMiniGame(miniGame, nextLetter, 0f));
        }
    }
}
