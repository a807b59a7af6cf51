/*
 * Twinkles a set of star images. ActivateParticles starts one looping coroutine per star,
 * staggered by 0.1 seconds. Every 0.5 seconds each loop either hides its star or shows it, scaling
 * it from half size to full over 0.2 seconds and then fading it out. StopParticles clears the
 * flag, stops every coroutine including fades, and hides all stars. IsActive lets callers avoid
 * starting the loops twice.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

namespace Velterel.View.Components
{
    public class UIParticle : MonoBehaviour
    {
        [SerializeField]
        private Image[] _starImages;

        public bool IsActive
        {
            get
            {
                return _isActive;
            }
        }

        private bool _isActive;

        public void ActivateParticles()
        {
            _isActive = true;
            StartCoroutine(ProcessAnimations());
        }

        public void StopParticles()
        {
            _isActive = false;
            StopAllCoroutines();
            for (int i = 0; i < _starImages.Length; i++)
            {
                _starImages[i].gameObject.SetActive(false);
            }
        }

        private IEnumerator ProcessAnimations()
        {
            for (var i = 0 ; i < _starImages.Length; i++)
            {
                StartCoroutine(AnimateStar(i));
                yield return new WaitForSeconds(0.1f);
            }
        }

        private IEnumerator AnimateStar(int index)
        {
            while (_isActive)
            {
                var r = Random.value;
                // Random.value above 0.3 hides the star, so on each tick it is shown with about a
                // 30 percent chance.
                if (r > 0.3f)
                {
                    _starImages[index].gameObject.SetActive(false);
                }
                else
                {
                    _starImages[index].gameObject.SetActive(true);
                    _starImages[index].color = new Color(1f, 1f, 1f, 1f);
                    _starImages[index].transform.localScale = new Vector3(0.5f, 0.5f, 1);
                    _starImages[index].transform.DOScale(1, 0.2f).SetEase(Ease.Linear);
                    StartCoroutine(FadeColor(_starImages[index], 0.2f, 0.2f));
                }
                yield return new WaitForSeconds(0.5f);
            }           
        }

        private IEnumerator FadeColor(Image image, float delay, float time)
        {
            yield return new WaitForSeconds(delay);
            float alphaValue = 1f;
            image.color = new Color(1f, 1f, 1f, 1f);
            // Alpha falls by 0.1 per step, with time / 9 seconds between steps, until it is zero
            // or below. With time 0.2, each wait is about 0.022 seconds.
            while (image.color.a > 0)
            {
                alphaValue -= 0.1f;
                image.color = new Color(1f, 1f, 1f, alphaValue);
                yield return new WaitForSeconds(time / 9);
            }
        }
    }
}
