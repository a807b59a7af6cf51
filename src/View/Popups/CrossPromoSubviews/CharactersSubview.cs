/*
 * Creates one bone-animated ship under a serialized anchor on Awake, resting on the first frame of
 * its "win" animation. A click replays that animation once with a sound unless it is already
 * playing. The click also sets the animation's completion callback to OnWantDownload, so the
 * download flow starts when the animation ends.
 */
using Velterel.Constants;
using System;
using Velterel.Service;
using Velterel.View.Components;
using Velterel.View.Utils;
using UnityEngine;

namespace Velterel.View.Popups.CrossPromoSubviews
{
    public class CharactersSubview : MonoBehaviour
    {
        [SerializeField]
        private Transform _anchorShip;
        private Biz.cylaVik.DragonBones_v_ColoredMeshes.Armature _ship;

        /// <summary>
        /// No-op until a parent assigns it. Its current value is copied into the animation's
        /// OnComplete at each play, so a later reassignment affects only the next play.
        /// </summary>
        public Action OnWantDownload = () => { };

        #region UI

        public void OnShipClick()
        {
            PlayAnimationIfNeed(_ship, "win", "CrossPromo/Ship");
        }

        #endregion

        #region Unity lifecycle

        private void Awake()
        {
            CreateCharacters();
        }

        #endregion

        #region Private methods

        private void CreateCharacters()
        {
            _ship = AddCharacter(BoneAnimations.Names.Ship, _anchorShip, "win");
        }

        private Biz.cylaVik.DragonBones_v_ColoredMeshes.Armature AddCharacter(string armatureName, Transform anchor, string animationName)
        {
            var armature = ViewUtil.CreateMeshedBoneAnimation(BoneAnimations.CrossPromoDirectory + armatureName + "/", armatureName);
            armature.Display.UnityTransform.SetParent(anchor, false);
            armature.Display.UnityTransform.gameObject.AddComponent<ArmatureDisposer>().Init(armature);
            // Shows the first frame of the animation without playing it.
            armature.GoFirstFrame(animationName);
            
            return armature;
        }

        private void PlayAnimationIfNeed(Biz.cylaVik.DragonBones_v_ColoredMeshes.Armature armature, string animationName,
            string soundName, int loops = 1)
        {
            // Clicks during playback are ignored, giving one animation, one sound and one
            // completion callback per play.
            if (!armature.Animation.IsPlaying)
            {
                // loops defaults to 1, so each accepted click plays the animation once.
                armature.Animation.GotoAndPlay(animationName, -1, -1, loops);
                armature.Animation.OnComplete = OnWantDownload;
                SoundService.PlaySound(soundName, SoundService.SoundType.SFX);
            }
        }

        #endregion
    }
}
