/*
 * Plays a short, randomly chosen wobble animation on a letter's piano transform each time the
 * letter is touched, using DOTween sequences. A touch first completes and kills any sequence still
 * stored for that letter, then resets the transform to a fixed position and scale. It then builds
 * one of four sequences whose targets come from that reset state. Each new sequence is stored
 * under the letter string and replaces the previous one, so a letter has at most one tracked
 * sequence.
 */
using System;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using Velterel.View.MainMenuItems;

namespace Velterel.View.MainMenuManagers
{
    public class PianoManager
    {
        private Dictionary<String, Sequence> _activeSequences = new Dictionary<string, Sequence>();

        public PianoManager()
        {

        }

        public void ReactOnTouched(LetterItem letterItem)
        {
            // The integer Range excludes its upper bound, so this yields 1..99: values 1-25, 26-50
            // and 51-75 each pick one of the first three animations, and 76-99 pick the fourth.
            int randomAnimType = UnityEngine.Random.Range(1, 100);

            // Kill(true) completes the old sequence before killing it, which can leave the
            // transform at its end values; the reset must come after it so every new animation
            // starts from the same position and scale.
            KillSequenceByKey(letterItem.Letter);
            ResetLetterTransform(letterItem.PianoTranform);

            if(randomAnimType <= 25)
            {
                FirstTypeAnimation(letterItem.PianoTranform, letterItem.Letter);
            }
            else if(randomAnimType <= 50)
            {
                SecondTypeAnimation(letterItem.PianoTranform, letterItem.Letter);
            }
            else if(randomAnimType <= 75)
            {
                ThirdTypeAnimation(letterItem.PianoTranform, letterItem.Letter);
            }
            else
            {
                ForthTypeAnimation(letterItem.PianoTranform, letterItem.Letter);
            }
        }

        private void FirstTypeAnimation(Transform transform, string name)
        {
            float time = 0.2f;
            Sequence sq = DOTween.Sequence();
            Vector3 startPosition = transform.localPosition;
            float startScaleY = transform.localScale.y;

            // With time = 0.2 the key squashes down 0.62 to scaleY 0.6, stretches up 0.3 to 1.75,
            // settles 0.2 below at 1.2, then returns over 0.1 and holds the start scale for 0.2
            // more. That is 0.9 s per pass and 1.8 s for two loops; after the reset,
            // startPosition.y is 0 and startScaleY is 1.5.
            sq.Insert(0, transform.DOLocalMoveY(startPosition.y - 0.62f, time, false).SetEase(Ease.Linear));
            sq.Insert(0, transform.DOScaleY(0.6f, time).SetEase(Ease.Linear));
            sq.Insert(time, transform.DOLocalMoveY(startPosition.y + 0.3f, time, false).SetEase(Ease.Linear));
            sq.Insert(time, transform.DOScaleY(1.75f, time).SetEase(Ease.Linear));
            sq.Insert(2* time, transform.DOLocalMoveY(startPosition.y - 0.2f, time, false).SetEase(Ease.Linear));
            sq.Insert(2*time, transform.DOScaleY(1.2f, time).SetEase(Ease.Linear));
            sq.Insert(3*time, transform.DOLocalMoveY(startPosition.y, 0.1f, false).SetEase(Ease.Linear));
            sq.Insert(3*time, transform.DOScaleY(startScaleY, 0.1f).SetEase(Ease.Linear));
            sq.Insert(3 * time+0.1f, transform.DOScaleY(startScaleY, time).SetEase(Ease.Linear));
            sq.SetLoops(2);

            AddSequenceToDictionary(name, sq);
        }

        private void SecondTypeAnimation(Transform transform, string name)
        {
            float offset = 20f;
            float time = 0.2f;
            Sequence sq = DOTween.Sequence();
            Vector3 startPosition = transform.localPosition;

            // Swings left 0.35 while tilting -20 degrees, back to centre, right 0.35 at +20
            // degrees, then back again; 0.8 s per pass, played twice.
            sq.Insert(0, transform.DOLocalMoveX(startPosition.x - 0.35f, time, false).SetEase(Ease.Linear));
            sq.Insert(0, transform.DOLocalRotate(new Vector3(0, 0, -offset), time).SetEase(Ease.Linear));
            sq.Insert(time, transform.DOLocalMoveX(startPosition.x, time, false).SetEase(Ease.Linear));
            sq.Insert(time, transform.DOLocalRotate(new Vector3(0, 0, 0), time).SetEase(Ease.Linear));
            sq.Insert(2 * time, transform.DOLocalMoveX(startPosition.x + 0.35f, time, false).SetEase(Ease.Linear));
            sq.Insert(2 * time, transform.DOLocalRotate(new Vector3(0, 0, offset), time).SetEase(Ease.Linear));
            sq.Insert(3 * time, transform.DOLocalMoveX(startPosition.x, time, false).SetEase(Ease.Linear));
            sq.Insert(3 * time, transform.DOLocalRotate(new Vector3(0, 0, 0), time).SetEase(Ease.Linear));
            sq.SetLoops(2);

            AddSequenceToDictionary(name, sq);
        }

        private void ThirdTypeAnimation(Transform transform, string name)
        {
            float time = 0.03f;
            Sequence sq = DOTween.Sequence();
            Vector3 startPosition = transform.localPosition;

            // A fast side-to-side shake of 0.1 taking 0.12 s per pass, looped 15 times for about
            // 1.8 s.
            sq.Insert(0, transform.DOLocalMoveX(startPosition.x - 0.1f, time, false).SetEase(Ease.Linear));
            sq.Insert(1 * time, transform.DOLocalMoveX(startPosition.x, time, false).SetEase(Ease.Linear));
            sq.Insert(2 * time, transform.DOLocalMoveX(startPosition.x + 0.1f, time, false).SetEase(Ease.Linear));
            sq.Insert(3 * time, transform.DOLocalMoveX(startPosition.x, time, false).SetEase(Ease.Linear));
            sq.SetLoops(15);

            AddSequenceToDictionary(name, sq);
        }

        private void ForthTypeAnimation(Transform transform, string name)
        {
            float time = 0.3f;
            Sequence sq = DOTween.Sequence();
            float startScale = transform.localScale.y;

            // After the reset, startScale is 1.5, so x and y grow to 1.8 and return to 1.5 while z
            // is set to 1; each pulse takes 0.6 s and there are five.
            sq.Insert(0, transform.DOScale(new Vector3(startScale*1.2f, startScale * 1.2f, 1), time).SetEase(Ease.Linear));
            sq.Insert(time, transform.DOScale(new Vector3(startScale, startScale, 1), time).SetEase(Ease.Linear));
            sq.SetLoops(5);

            AddSequenceToDictionary(name, sq);
        }

        private void AddSequenceToDictionary(string key, Sequence sequence)
        {
            _activeSequences[key] = sequence;
        }

        private void ResetLetterTransform(Transform transform)
        {
            transform.localPosition = new Vector3(0, 0, -3);
            transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        }

        private void KillSequenceByKey(String key)
        {
            // No sequence is stored before a letter's first touch, so this check avoids a
            // missing-key lookup.
            if (_activeSequences.ContainsKey(key))
            {
                _activeSequences[key].Kill(true);
            }
        }
    }
}
