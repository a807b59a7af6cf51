/*
 * Runs the main menu overlay. It keeps collection particles running while any alphabet letter is
 * collected but not yet shown as collected. It also puts a parental gate in front of the options
 * screen and of cross-promotion links. It subscribes to the cross-promotion manager's gate request
 * in Start and unsubscribes in OnDestroy, so the singleton keeps no handler for a destroyed view.
 */
using UnityEngine;
using Velterel.Constants;
using Velterel.Service;
using Velterel.View.Utils;
using Velterel.View.Components;
using Velterel.Controller;
using Velterel.Model;


namespace Velterel.View
{
    public class MainMenuUIView : BaseViewUI
    {
        [SerializeField]
        private UIParticle _collectionsParticles;

        protected override void Start()
        {
            base.Start();
            Velterel.CrossPromo.CrossPromoManager.Instance.m_OnParentalGateMustOpen += OnParentalGateMustOpenFromPromo;
        }


        protected override void OnDestroy()
        {
            base.OnDestroy();

            Velterel.CrossPromo.CrossPromoManager.Instance.m_OnParentalGateMustOpen -= OnParentalGateMustOpenFromPromo;
        }

        private void Update()
        {
            // Polled every frame. The first letter that is collected but not animated keeps the
            // particles running and ends the scan. If the scan reaches the last letter without
            // finding one, running particles are stopped. An empty alphabet leaves the particles
            // as they are.
            for (var i = 0; i < Config.UsualAlphabet.Length; i++)
            {
                if (PurchasesModel.IsCollected(Config.UsualAlphabet[i]) && !PurchasesModel.IsCollectedAnimated(Config.UsualAlphabet[i]))
                {
                    if (!_collectionsParticles.IsActive)
                    {
                        _collectionsParticles.ActivateParticles();
                    }
                    break;
                }
                else if (i == Config.UsualAlphabet.Length - 1 && _collectionsParticles.IsActive)
                {
                    _collectionsParticles.StopParticles();
                }
            }
        }

        public void OnCollectiblesClick()
        {
            dispatcher.Dispatch(ScreensEvent.WantOpenCollectibles);
        }

        public void OnOptionsClick()
        {
            // The gate is created under this view and destroyed as soon as it reports a result;
            // options open only on a pass.
            var parentalGate = ViewUtil.Instantinate<ParentalGate>(UIPrefabPathes.Common.ParentalGate, transform);
            parentalGate.OnFinished = (result) =>
            {
                Destroy(parentalGate.gameObject);
                if (result)
                {
                    AnalyticsService.Log("ParentalGatePassed", "OptionsTarget");
                    AnalyticsService.Log("OptionsMenuOpened");
                    dispatcher.Dispatch(ScreensEvent.WantOpenOptions);                    
                }
                else
                {
                    AnalyticsService.Log("ParentalGateFailed", "OptionsTarget");
                }
            };
        }

        public void OnParentalGateMustOpenFromPromo()
        {
            Debug.Log("OnParentalGateMustOpenFromPromo()");
            var parentalGate = ViewUtil.Instantinate<ParentalGate>(UIPrefabPathes.Common.ParentalGate, transform);
            // The promo URL opens only after the gate passes; the analytics labels are the same as
            // for options.
            parentalGate.isLaunchedFromMain = true;
            parentalGate.OnFinished = (result) =>
            {
                Destroy(parentalGate.gameObject);
                if (result)
                {
                    AnalyticsService.Log("ParentalGatePassed", "OptionsTarget");
                    AnalyticsService.Log("OptionsMenuOpened");
                    Velterel.CrossPromo.CrossPromoManager.Instance.OpenPromoURL();
                }
                else
                {
                    AnalyticsService.Log("ParentalGateFailed", "OptionsTarget");
                }
            };
        }
    }
}
