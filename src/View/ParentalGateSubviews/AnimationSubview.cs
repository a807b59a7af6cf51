/*
 * Places the ParentalScott bone animation under an anchor and holds it on its first frame for one
 * second. It then loops the "anim" clip and plays a sound effect a fixed time into each loop.
 * Destroying the view calls SoundService.ProcessScreenSwitching.
 */
using System.Collections;
using Biz.cylaVik.DragonBones_v_ColoredMeshes;
using Velterel.Constants;
using Velterel.Service;
using Velterel.View.Components;
using Velterel.View.Utils;
using UnityEngine;

namespace Velterel.View.ParentalGateSubviews
{
    public class AnimationSubview : MonoBehaviour
    {
        [SerializeField] private RectTransform _anchor;
        
        private Armature _parentalScott;

        private void Start()
        {
            AddParentalScott();
            StartCoroutine(StartAnimationCoroutine());
        }

        private void OnDestroy()
        {
            SoundService.ProcessScreenSwitching();
        }

        private void AddParentalScott()
        {
            _parentalScott =
                ViewUtil.CreateMeshedBoneAnimation(BoneAnimations.Directory + BoneAnimations.Names.ParentalScott + "/",
                    BoneAnimations.Names.ParentalScott, false, true);
            _parentalScott.Display.UnityTransform.SetParent(_anchor, false);
            _parentalScott.Display.UnityTransform.gameObject.AddComponent<ArmatureDisposer>().Init(_parentalScott);
            // Shows the first frame of "anim" until StartAnimationCoroutine starts playback.
            _parentalScott.GoFirstFrame("anim");
        }

        private void PlayAnimation()
        {
            _parentalScott.Animation.GotoAndPlay("anim");
            // Setting OnComplete to this method restarts the clip after each play, and each
            // restart starts another sound coroutine.
            _parentalScott.Animation.OnComplete = PlayAnimation;

            StartCoroutine(PlaySFXCoroutine());
        }

        private IEnumerator StartAnimationCoroutine()
        {
            yield return new WaitForSeconds(1f);
            PlayAnimation();
        }


        private IEnumerator PlaySFXCoroutine()
        {
            // The delay counts from the start of each loop.
            yield return new WaitForSeconds(1.5833333333333333333333333333333f);
            SoundService.PlaySound("Common/ParentalGateLio");
        }
    }
}
