/*
 * Shows one animated pike armature on a first-letter transform and a mirrored one on a last-letter
 * transform, and cycles both through a list of nine assets as the user overscrolls. StartPikes
 * fills the position table and creates the first pair. ReactOnScroll then watches the scroll
 * fraction: going past either end plays that side's animation and sound once, and coming back into
 * range stops both sounds and replaces both armatures with the next assets. Each change destroys
 * the previous armature before creating its replacement, and Dispose destroys the current pair.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Velterel.Constants;
using Velterel.View.Utils;
using Biz.cylaVik.DragonBones_v_ColoredMeshes;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Animation;
using Velterel.Service;

namespace Velterel.View.MainMenuManagers
{
    public class PikesManager
    {

        private Dictionary<string, UnityEngine.Vector3> _pikesPositionsData;
        private Transform _transformFirstLetter;
        private Transform _transformLastLetter;
        /// <summary>
        /// Both sides step through this same list, wrapping after the ninth entry; the first side
        /// starts at index 0 and the last side at index 1, and since both advance together they
        /// stay one asset apart.
        /// </summary>
        readonly string[] _pikesAssetNames = { BoneAnimations.Names.Tap,
                                                    BoneAnimations.Names.Hand,
                                                    BoneAnimations.Names.Accordion,
                                                    BoneAnimations.Names.Bird,
                                                    BoneAnimations.Names.Crocodile,
                                                    BoneAnimations.Names.Pencil,
                                                    BoneAnimations.Names.Pinwheel,
                                                    BoneAnimations.Names.Rabbit,
                                                    BoneAnimations.Names.Rocket};
        private Armature _pikeArmatureFirst;
        private Armature _pikeArmatureLast;
        private int _firstPikeIndex = 0;
        private int _lastPikeIndex = 1;
        /// <summary>
        /// False while the user is overscrolled and set back to true once the pikes are swapped, so
        /// the swap happens only once per return into range.
        /// </summary>
        bool _pikesWasChanged = true;
        /// <summary>
        /// Guards the play branch so animation and sound start only once per overscroll, however
        /// many scroll events arrive outside the range.
        /// </summary>
        private bool _playingSound = false;
        /// <summary>
        /// Index of the asset currently shown, needed because the pike indexes move to the next
        /// asset right after each armature is created.
        /// </summary>
        private int _firstPikeSoundIndex = 0;
        private int _lastPikeSoundIndex = 1;

        public PikesManager(Transform transformFirstLetter, Transform transformLastLetter)
        {
            _transformFirstLetter = transformFirstLetter;
            _transformLastLetter = transformLastLetter;
        }

        public void StartPikes()
        {
            // Must run before the change calls, which look up each asset's position in this table.
            InitPikesPositionsData();
            ChangeFirstPikeArmature();
            // Only this initial last-side pike is left animating; first-side pikes are always
            // stopped, and later last-side pikes stay stopped until an overscroll plays them.
            ChangeLastPikeArmature(true);
        }

        public void ReactOnScroll(float scrollX)
        {
            ChangePikesIfMust(scrollX);
        }

        public void Dispose()
        {
            ClearPikeArmatureIfExist(_pikeArmatureFirst);
            ClearPikeArmatureIfExist(_pikeArmatureLast);
        }

        private void InitPikesPositionsData()
        {
            _pikesPositionsData = new Dictionary<string, Vector3>();
            _pikesPositionsData[BoneAnimations.Names.Accordion] = new Vector3(8.25f, 1.43f, 0);
            _pikesPositionsData[BoneAnimations.Names.Bird] = new Vector3(1.33f, 0.0f, 0);
            _pikesPositionsData[BoneAnimations.Names.Crocodile] = new Vector3(1.33f, 0, 0);
            _pikesPositionsData[BoneAnimations.Names.Hand] = new Vector3(1.33f, 0, 0);
            _pikesPositionsData[BoneAnimations.Names.Pencil] = new Vector3(1.33f, 0.0f, 0);
            _pikesPositionsData[BoneAnimations.Names.Pinwheel] = new Vector3(1.33f, 0.0f, 0);
            _pikesPositionsData[BoneAnimations.Names.Rabbit] = new Vector3(1.33f, 0.0f, 0);
            _pikesPositionsData[BoneAnimations.Names.Rocket] = new Vector3(1.93f, 0, 0);
            _pikesPositionsData[BoneAnimations.Names.Tap] = new Vector3(1.33f, 0.0f, 0);
        }

        private void ChangeFirstPikeArmature()
        {
            ClearPikeArmatureIfExist(_pikeArmatureFirst);
            _firstPikeSoundIndex = _firstPikeIndex;
            _pikeArmatureFirst = ViewUtil.CreateMeshedBoneAnimation(BoneAnimations.PikesDirectory + _pikesAssetNames[_firstPikeIndex] + "/", _pikesAssetNames[_firstPikeIndex], true);
            _pikeArmatureFirst.Display.UnityTransform.localScale = new Vector3(1, 1, 1);
            _pikeArmatureFirst.Display.UnityTransform.localPosition = _pikesPositionsData[_pikesAssetNames[_firstPikeIndex]];
            // Every first-side pike is moved a further 2.75 left, and two assets get extra shifts:
            // Tap ends at x -1.42, Accordion at 8.25 - 2.75 - 13.75 = -8.25, and Rocket at 1.93 -
            // 2.75 - 1.2 = -2.02.
            _pikeArmatureFirst.Display.UnityTransform.localPosition -= new Vector3(2.75f, 0);
            _pikeArmatureFirst.Animation.Stop();
            if (_pikesAssetNames[_firstPikeIndex].Equals(BoneAnimations.Names.Accordion))
            {
                _pikeArmatureFirst.Display.UnityTransform.localPosition -= new Vector3(13.75f, 0);
            }
            else if (_pikesAssetNames[_firstPikeIndex].Equals(BoneAnimations.Names.Rocket))
            {
                _pikeArmatureFirst.Display.UnityTransform.localPosition -= new Vector3(1.2f, 0);
            }
            // SetParent with false keeps these values as local coordinates under the letter
            // transform.
            _pikeArmatureFirst.Display.UnityTransform.SetParent(_transformFirstLetter, false);
            _firstPikeIndex = _firstPikeIndex < _pikesAssetNames.Length - 1 ? _firstPikeIndex + 1 : 0;
        }

        private void ChangeLastPikeArmature(bool playAnimation = false)
        {
            ClearPikeArmatureIfExist(_pikeArmatureLast);
            _lastPikeSoundIndex = _lastPikeIndex;
            _pikeArmatureLast = ViewUtil.CreateMeshedBoneAnimation(BoneAnimations.PikesDirectory + _pikesAssetNames[_lastPikeIndex] + "/", _pikesAssetNames[_lastPikeIndex], true);
            // The negative x scale mirrors the last-side pike, and its position is taken from the
            // table unchanged.
            _pikeArmatureLast.Display.UnityTransform.localScale = new Vector3(-1, 1, 1);
            _pikeArmatureLast.Display.UnityTransform.localPosition = _pikesPositionsData[_pikesAssetNames[_lastPikeIndex]];
            _pikeArmatureLast.Display.UnityTransform.SetParent(_transformLastLetter, false);
            if (!playAnimation)
            {
                _pikeArmatureLast.Animation.Stop();
            }
            _lastPikeIndex = _lastPikeIndex < _pikesAssetNames.Length - 1 ? _lastPikeIndex + 1 : 0;
        }

        //check if should change and then rotate
        private void ChangePikesIfMust(float scrollX)
        {
            // The thresholds leave a 0.03 margin beyond each end of the 0..1 scroll range: above
            // 1.03 triggers the last-side pike, and below -0.03 triggers the first-side pike.
            if (scrollX < -0.03 || scrollX > 1.03)
            {
                if (!_playingSound)
                {
                    if (scrollX > 1.03f)
                    {
                        _pikeArmatureLast.Animation.Play();
                        // The number passed after the sound type (2 here, 1 for the first side) is
                        // the same one later given to StopSoundEffectByID when the scroll returns
                        // into range.
                        SoundService.PlaySound("sfx_mainmenu_pike_" + _pikesAssetNames[_lastPikeSoundIndex], SoundService.SoundType.SFX, 2, true);
                    }
                    if (scrollX < -0.03f)
                    {
                        _pikeArmatureFirst.Animation.Play();
                        SoundService.PlaySound("sfx_mainmenu_pike_" + _pikesAssetNames[_firstPikeSoundIndex], SoundService.SoundType.SFX, 1, true);
                    }
                    _playingSound = true;
                }
                _pikesWasChanged = false;

            }
            else if (!_pikesWasChanged)
            {
                SoundService.StopSoundEffectByID(1, true);
                SoundService.StopSoundEffectByID(2, true);
                _playingSound = false;
                _pikesWasChanged = true;
                ChangeFirstPikeArmature();
                ChangeLastPikeArmature();
            }
        }

        //remove armature from WorldClock and destroy it if exist
        private void ClearPikeArmatureIfExist(Armature pikeArmature)
        {
            // Null on the first StartPikes call before any armature exists; otherwise the armature
            // is taken off WorldClock.Clock before its GameObject is destroyed.
            if (pikeArmature != null)
            {
                WorldClock.Clock.Remove(pikeArmature);
                GameObject.Destroy(pikeArmature.Display.UnityTransform.gameObject);
            }
        }
    }
}
