/*
 * Runs the collectibles screen's overlay: the home, grid and back buttons, a purchase popup and
 * the Android back key. Button clicks call actions that the letters view assigns. The grid and
 * back clicks then toggle between default and grid mode and swap which buttons are visible. While
 * the popup is open, the grid and back buttons are not interactable. When it closes, the close
 * action lets the letters view resume. Play and purchase clicks dispatch mini-game and buy events
 * on this view's dispatcher.
 */
using System;
using UnityEngine;
using Velterel.Controller;
using Velterel.Model;
using Velterel.Constants;
using Velterel.View.Components;
using Velterel.View.Utils;

namespace Velterel.View
{
    public class CollectiblesUIView : FadingEventView
    {
        private const int DEFAULT_MODE = 0;
        private const int GRID_MODE = 1;
        
        public GameObject gridButton;
        public GameObject homeButton;
        public GameObject backButton;
        public GameObject purchasePopup;

        /// <summary>
        /// Starts at DEFAULT_MODE because an int field defaults to 0, which matches the letters
        /// view's starting state.
        /// </summary>
        private int currentUIMode;
        /// <summary>
        /// Becomes true only when the opening bump tween completes, so a close click during the
        /// opening animation is ignored.
        /// </summary>
        private bool isPopupFullOpen;

        // UI handlers
        private Action _onHomeClicked = () => { };
        /// <summary>
        /// These handlers start as no-ops, so a click before the letters view assigns them does
        /// nothing.
        /// </summary>
        private Action _onGridClicked = () => { };
        private Action _onBackClicked = () => { };
        private Action _onPopupClosed = () => { };

        internal Action OnHomeClicked { set { _onHomeClicked = value; } }
        internal Action OnGridClicked { set { _onGridClicked = value; } }
        internal Action OnBackClicked { set { _onBackClicked = value; } }
        internal Action OnPopupClosed { set { _onPopupClosed = value; } }

        public void OnHomeButtonClick()
        {
            _onHomeClicked();
        }

        public void OnGridButtonClicked()
        {
            _onGridClicked();
            // The handler runs first, so the letters view has already switched layout before the
            // buttons are swapped.
            SwitchUIMode();
        }

        public void OnBackButtonClick()
        {
            _onBackClicked();
            SwitchUIMode();
        }

        public void ShowPurchasePopup()
        {
            DisableButtonsInteractable();
            isPopupFullOpen = false;
            // When purchases are off, a warning popup appears instead. Its close callback notifies
            // the letters view and restores the buttons straight away.
            if (OptionsModel.PurchasesEnabled)
            {
                purchasePopup.SetActive(true);
                TweensUtil.DoBump(purchasePopup.transform, () => { isPopupFullOpen = true; });
            } else
            {
                PopupSystem.Instance.Show(PopupType.WarningPopup, null, (result) =>
                {
                    _onPopupClosed();
                    EnableButtonsInteractable();
                });
            }
        }

        public void OnPopupCloseClicked()
        {
            if (isPopupFullOpen)
            {
                isPopupFullOpen = false;
                TweensUtil.DoScaleDown(purchasePopup.transform, () =>
                {
                    purchasePopup.SetActive(false);
                    // Restores the scale that the scale-down tween changed, before the popup can
                    // be shown again.
                    purchasePopup.transform.localScale = Vector3.one;
                    _onPopupClosed();
                    EnableButtonsInteractable();
                });
            }
        }

        public void OnPlayClicked()
        {
            dispatcher.Dispatch(ScreensEvent.WantOpenMiniGame, new ScreensEventPayloads.OpenMiniGame(ActivitiesSet.GetGameFor(0), Config.Alphabet[0]));
        }

        public void OnPurchaseClicked()
        {
            dispatcher.Dispatch(PurchasesEvent.WantBuy, Purchase.Type.PremiumBundle);
        }

        private void SwitchUIMode()
        {
            if (currentUIMode == DEFAULT_MODE)
            { currentUIMode = GRID_MODE; }
            else
            { currentUIMode = DEFAULT_MODE; }
            UpdadeButtonsActivity();
        }

        private void UpdadeButtonsActivity()
        {
            // Default mode shows the grid and home buttons, and grid mode shows only back.
            bool isDefaultMode  = (currentUIMode == DEFAULT_MODE);
            gridButton.SetActive(isDefaultMode);
            homeButton.SetActive(isDefaultMode);
            backButton.SetActive(!isDefaultMode);
        }

        private void EnableButtonsInteractable()
        {
            // Only grid and back are toggled here, and home keeps its current state.
            gridButton.GetComponent<BumpButton>().interactable = true;
            backButton.GetComponent<BumpButton>().interactable = true;
        }

        private void DisableButtonsInteractable()
        {
            gridButton.GetComponent<BumpButton>().interactable = false;
            backButton.GetComponent<BumpButton>().interactable = false;
        }

        private void Update()
        {
            //handle Android back button
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Escape acts as home in default mode and as back in grid mode.
                if (currentUIMode == DEFAULT_MODE)
                {
                    OnHomeButtonClick();
                }
                else
                {
                    OnBackButtonClick();
                }
            }
        }
    }
}
