/*
 * A single collectible letter. It builds its bone animation and a box collider, measures its width
 * for the layout, and shows a star on letters that are collected but not yet animated. Uncollected
 * letters show the disabled pose. Clicking a collected letter plays its animation, marks it as
 * animated so the star is hidden, and plays its voice-over and effect sounds.
 */
using Biz.cylaVik.DragonBones_v_ColoredMeshes;
using Velterel.Model;
using Velterel.Service;
using Velterel.View.Utils;
using UnityEngine;

namespace Velterel.View
{
    public class CollectionLetter : MonoBehaviour
    {
        public Armature letterArmature;
        public string mainLetter;
        /// <summary>
        /// Layout width that CollectiblesView reads to space the letters. UpdateSizeData sets it.
        /// </summary>
        public float letterWidth;
        public float letterHeight;
        public BoxCollider letterCollider;
        private GameObject starImage;

        public void Init(string letter)
        {
            this.mainLetter = letter;
            // Animation data is loaded from the collectibles directory plus a subfolder named
            // after the letter.
            letterArmature = ViewUtil.CreateMeshedBoneAnimation(Constants.BoneAnimations.CollectiblesDirectory + letter + "/", letter, false, false);
            letterArmature.Display.UnityTransform.SetParent(transform);
            letterCollider = gameObject.AddComponent<BoxCollider>();
            // The collider follows the full armature bounds, even when the layout width below
            // comes from the disabled mesh.
            letterCollider.center = letterArmature.GetLocalBounds().center;
            letterCollider.size = letterArmature.GetLocalBounds().size;
            UpdateSizeData();
            starImage = ViewUtil.CreateSimpleMesh("star", "Textures/Collectibles/star", transform);
            // The star sits at the letter's right edge, at x = letterWidth, so the sizes must be
            // known before this line.
            starImage.transform.localPosition = new Vector3(letterWidth, 0f, 0f);
            UpdateVisualLetterActivity();
        }

        private void UpdateVisualLetterActivity()
        {
            if (PurchasesModel.IsCollected(mainLetter))
            {
                // Collected letters rest on the first frame of "anim", and the star marks those
                // not yet animated.
                letterArmature.GoFirstFrame("anim");
                if (PurchasesModel.IsCollectedAnimated(mainLetter))
                {
                    starImage.SetActive(false);
                } else
                {
                    starImage.SetActive(true);
                }
            } else
            {
                starImage.SetActive(false);
                letterArmature.GoFirstFrame("disable");
            }
        }

        private void UpdateSizeData()
        {
            if (PurchasesModel.IsCollected(mainLetter) == false)
            {
                // For these letters, when uncollected, the width comes from the disabled mesh,
                // with 0.5 extra for L and 0.1 extra for F.
                if (mainLetter == "E" ||
                    mainLetter == "F" ||
                    mainLetter == "K" ||
                    mainLetter == "L" ||
                    mainLetter == "M" ||
                    mainLetter == "S" ||
                    mainLetter == "T" ||
                    mainLetter == "X" ||
                    mainLetter == "Y")
                {
                    Vector2 _size = GetDisabledSize();
                    letterWidth = _size.x;
                    letterHeight = _size.y;
                    if (mainLetter == "L")
                    {
                        letterWidth += 0.5f;
                    }
                    if (mainLetter == "F")
                    {
                        letterWidth += 0.1f;
                    }
                } else
                {
                    letterWidth = letterArmature.GetLocalBounds().size.x;
                    letterHeight = letterArmature.GetLocalBounds().size.y;
                }
            } else
            {
                letterWidth = letterArmature.GetLocalBounds().size.x;
                letterHeight = letterArmature.GetLocalBounds().size.y;
            }
        }

        private Vector2 GetDisabledSize()
        {
            Vector2 _result = Vector2.zero;
            // Searches all child meshes. The last one whose name contains "_disable" wins, and
            // zero is returned if none does.
            MeshFilter[] allFilters = gameObject.GetComponentsInChildren<MeshFilter>();

            foreach(MeshFilter filter in allFilters)
            {
                if (filter.gameObject.name.Contains("_disable"))
                {
                    _result = new Vector2(filter.mesh.bounds.size.x, filter.mesh.bounds.size.y);
                }
            }
            return _result;
        }

        private void PlayAnimation()
        {
            if (PurchasesModel.IsCollected(mainLetter))
            {
                starImage.SetActive(false);
                // Once a letter is marked, AutoScroll in CollectiblesView no longer targets it.
                PurchasesModel.MarkCollectedAsAnimated(mainLetter);
            }
            // "anim" plays even for an uncollected letter, but CollectiblesView calls this only
            // for collected ones.
            letterArmature.Animation.GotoAndPlay("anim");
        }

        private void PlaySound()
        {
            // The sound keys are built from strings. For example, language code en and letter A
            // give en_letter_A and sfx_collectable_A.
            SoundService.PlaySound(LocalizationModel.CurrentLanguageCode + "_letter_" + mainLetter, SoundService.SoundType.VoiceOver);
            SoundService.PlaySound("sfx_collectable_" + mainLetter, SoundService.SoundType.SFX);
        }

        public void OnActiveLetterClicked()
        {   
            PlayAnimation();
            PlaySound();
        }
    }
}
