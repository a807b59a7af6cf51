/*
 * Loads the bonus panel prefab from Resources, places it under the root and relays fade-in, play
 * and teardown to it. Calls must come in the order CreateAndFadeIn, Play, HideAndDestroy, since
 * the later two act on the panel the first one creates. The progress value and the particle choice
 * are fixed at construction.
 */
using UnityEngine;
using Velterel.View.Components;
using Velterel.View.Utils;
using Velterel.Constants;
using Velterel.View.Components.BonusPanelConstants;

namespace Velterel.View.OutroManagers
{
    public class BonusPanelManager
    {
        private Transform _rootTransform;
        private int _progress;
        private bool _useExternalParticles;
        private BonusPanel _bonusPanel;

        public BonusPanelManager(Transform rootTransform, int progress, bool useExternalParticles)
        {
            _rootTransform = rootTransform;
            _progress = progress;
            _useExternalParticles = useExternalParticles;
        }

        public void CreateAndFadeIn()
        {
            BonusPanel prefab = Resources.Load<BonusPanel>(GamePrefabPathes.Common.BonusPanel);
            _bonusPanel = ViewUtil.Instantinate(prefab, _rootTransform, false);
            _bonusPanel.transform.localPosition = new Vector3(0f, 0f, -3f);
            // The panel fades in at one step below the stored progress. For example, the bonus
            // path's progress of 5 fades it in at 4.
            _bonusPanel.FadeIn(_progress - 1);
        }

        public void Play(System.Action OnFinished)
        {
            // The callback is attached before Play starts, so it is already in place whenever the
            // panel finishes.
            _bonusPanel.OnFinished = OnFinished;
            _bonusPanel.Play(_useExternalParticles);
        }

        public void HideAndDestroy(float delay)
        {
            _bonusPanel.FadeOutAndDestory(delay);
        }
    }
}
