/*
 * Startup scene behaviour: it plays the splash movie full screen, then fades in the canvas group
 * and fades the camera background from black to white over Config.FadingDuration. After the fade
 * it loads the scene at build index 1.
 */
using System.Collections;
using Velterel.Constants;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Velterel 
{
    public class SplashVideo : MonoBehaviour 
    {
        [SerializeField] private Camera _camera;
        [SerializeField] private CanvasGroup _canvasGroup;
        
        private void Awake()
        {
            PlayVideo();
            LoadNextSceneAfter();
        }

        private void PlayVideo()
        {
            Handheld.PlayFullScreenMovie(CommonPathes.SplashVideo, Color.white, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFill);
        }

        private void LoadNextSceneAfter()
        {
            StartCoroutine(LoadNextSceneAfterTimeoutCoroutine());
        }

        private IEnumerator LoadNextSceneAfterTimeoutCoroutine()
        {
            // Waits for the end of the first frame before recording the start time of the fade.
            yield return new WaitForEndOfFrame();

            var startTime = Time.time;
            
            while (Time.time < startTime + Config.FadingDuration)
            {
                // t runs from 0 toward 1. With a duration of 2 s, at 0.5 s t is 0.25, so alpha is
                // 0.25 and the background is a quarter of the way from black to white.
                var t = (Time.time - startTime) / Config.FadingDuration;
                _canvasGroup.alpha = t;
                _camera.backgroundColor = Color.Lerp(Color.black, Color.white, t);
                yield return null;
            }

            // The loop exits before t reaches 1, so the final values are set explicitly.
            _camera.backgroundColor = Color.white;
            _canvasGroup.alpha = 1;
            
            // Loads by build-settings index, so the scene order in the build decides which scene
            // comes next.
            SceneManager.LoadScene(1);
        }
    }
}
