/*
 * Runs a mini-game in which a letter lies buried under a field of balls that the player flings
 * away by touch. Setup builds the background, the plain and special balls, the letter and a dig
 * armature whose ball and letter slots are replaced with real objects. It then disables every ball
 * collider while a coroutine plays the dig intro. After 4.3 seconds the coroutine re-enables the
 * colliders, moves the letter to its final spot and sets letterIsDigged. From then on Update
 * checks each frame whether any active ball still overlaps the letter, and once none does it
 * disables the colliders and calls Finish.
 */
using System.Collections;
using System.Collections.Generic;
using Biz.cylaVik.DragonBones_v_ColoredMeshes;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Animation;
using Velterel.Constants;
using Velterel.Model;
using Velterel.Service;
using Velterel.View.Utils;
using UnityEngine;

namespace Velterel.View
{
    public class BonusBallsView : BaseMiniGameView
    {
        /// <summary>
        /// Candidates for the big ball_2_* slots of the intro armature; smallBalls below fills the
        /// ball_1_* slots.
        /// </summary>
        private readonly string[] bigBalls = {
            "special_ball_12", "special_ball_9", "special_ball_8", "special_ball_7", "special_ball_6",
            "special_ball_2", "special_ball_1", "special_ball_0"
        };

        private readonly string[] smallBalls = {
            "special_ball_3", "special_ball_4", "special_ball_5", "special_ball_10", "special_ball_11",
            "ball_0", "ball_1", "ball_2"
        };

        private Rect targetLetterRect;

        private Armature                 introLetterAnimation;
        private List<Transform>          ballsTransforms;
        private List<Ball>               balls;
        private SearchedLetter           letter;
        private bool                     letterIsDigged;
        
        protected override MiniGame GetMiniGameValue() => MiniGame.BonusBalls;
        protected override void     InitGame()         => CreateStartContent();
        protected override void     StartGame()        { }

        private void Update()
        {
            // Process finish game
            if (IsLetterFree() && !_isFinished)
            {
                // Turning the colliders off stops touches from flinging balls after the round
                // ends.
                SetBallsActive(false);
                Finish();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            
            // Detaches the intro armature from the shared clock so it is no longer advanced.
            WorldClock.Clock.Remove(introLetterAnimation);
        }

        private void CreateStartContent()
        {
            CreateBackground();
            // Order matters here. CreateBalls creates the lists that UpdateIntroAnimationElements
            // appends to, and the letter must exist before it is moved into its slot.
            // SetBallsActive runs last so the intro-slot balls are disabled too.
            CreateBalls();
            CreateLetter();
            CreateIntroAnimationArmature();
            UpdateIntroAnimationElements();
            SetBallsActive(false);
            StartCoroutine("PlayIntroAnimation");
        }

        private void CreateBackground()
        {
            ViewUtil.CreateFullScreenMesh("background", "Textures/MiniGames/Balls/background", transform);
        }

        private void CreateLetter()
        {
            letter = new GameObject("letter").AddComponent<SearchedLetter>();
            letter.transform.SetParent(transform);
            letter.Init(_letter);
        }

        private void SetLetterPosition()
        {
            // Difficulty 3 or lower centres the letter. Higher difficulty picks a random spot,
            // with the upper x bound and the lower y bound pulled in by 3 units.
            if (_localizedDifficulty <= 3)
            {
                letter.transform.localPosition = new Vector3(0, 0, 5);
            }
            else
            {
                const float offsetY = 1.5f;
                
                var x = Random.Range(-ViewValues.ViewWidthHalf, ViewValues.ViewWidthHalf - 2 * offsetY);
                var y = Random.Range(-ViewValues.ViewHeightHalf + 2 * offsetY, ViewValues.ViewHeightHalf);
                
                letter.transform.localPosition = new Vector3(x, y, 5);
            }

            // Higher difficulty shrinks the letter: difficulty 3 gives 1.1 - 0.3 = 0.8, and
            // difficulty 5 gives 0.6.
            var scale = 1.1f - 0.1f * _localizedDifficulty;

            letter.transform.localScale = new Vector3(scale, scale, 1);

            // For Ñ the bottom of the rect is raised by 0.7; otherwise the rect hangs down from
            // the letter position by its scaled height.
            if (_letter == "Ñ")
            {
                targetLetterRect = new Rect(
                    letter.transform.localPosition.x,
                    letter.transform.localPosition.y - letter.checkRadius.y * scale + .7f,
                    letter.checkRadius.x * scale,
                    letter.checkRadius.y * scale);
            }
            else
            {
                targetLetterRect = new Rect(
                    letter.transform.localPosition.x,
                    letter.transform.localPosition.y - letter.checkRadius.y * scale,
                    letter.checkRadius.x * scale,
                    letter.checkRadius.y * scale);
            }
        }

        private void CreateBalls()
        {
            // Example: difficulty 2 gives 80 plain balls, plus the 13 special balls below, for 93
            // in all.
            var ballsCount = 40 * _localizedDifficulty;

            // A negative padding widens the range, so balls may sit up to 2 units past each view
            // edge.
            var padding = -2f;
            
            ballsTransforms = new List<Transform>();
            balls = new List<Ball>();

            for (var i = 0; i < ballsCount; i++)
            {
                var name = "ball_" + Random.Range(0, 3);
                var ball = new GameObject(name).AddComponent<Ball>();
                ball.Init(name, 0);
                ball.transform.SetParent(transform);
                ball.transform.localPosition = new Vector3(Random.Range(-ViewValues.ViewWidth / 2f + padding, ViewValues.ViewWidth / 2f - padding),
                    Random.Range(-ViewValues.ViewHeight / 2f + padding, ViewValues.ViewHeight / 2f - padding), Random.Range(1f, 4f));
                ballsTransforms.Add(ball.transform);
                balls.Add(ball);
            }

            // Creates one of each special ball from 0 to 12 with type i + 1, so special_ball_10
            // gets type 11 and that type's fixed sound.
            for (var i = 0; i <= 12; i++)
            {
                var name = "special_ball_" + i;
                var ball = new GameObject(name).AddComponent<Ball>();
                ball.Init(name, i + 1);
                ball.transform.SetParent(transform);
                ball.transform.localPosition = new Vector3(Random.Range(-ViewValues.ViewWidth / 2f + padding, ViewValues.ViewWidth / 2f - padding),
                    Random.Range(-ViewValues.ViewHeight / 2f + padding, ViewValues.ViewHeight / 2f - padding), Random.Range(1f, 1.5f));
                ballsTransforms.Add(ball.transform);
                balls.Add(ball);
            }
        }

        private void CreateIntroAnimationArmature()
        {
            introLetterAnimation = ViewUtil.CreateMeshedBoneAnimation("BoneAnimations/MiniGames/Balls/Dig/", "Dig", false, false);
            introLetterAnimation.Display.UnityTransform.SetParent(transform);
        }

        private bool IsLetterFree()
        {
            // Before the intro ends, the letter counts as covered.
            if (!letterIsDigged) return false;
            
            for (var i = 0; i < balls.Count; i++)
            {
                if (balls[i].gameObject.activeInHierarchy)
                {
                    if (letter.letterCollider.bounds.Intersects(balls[i].ballCollider.bounds))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private void UpdateIntroAnimationElements()
        {
            // Includes the root and every descendant, gathered before any new balls are added, so
            // the added balls are not scanned.
            var transforms = introLetterAnimation.Display.UnityTransform.GetComponentsInChildren<Transform>();

            for (var j = 1; j <= 2; j++)
            {
                for (var i = 0; i <= 5; i++)
                {
                    var targetName = $"ball_{j}_{i}";

                    var ballName = j == 1 ? smallBalls[Random.Range(0, smallBalls.Length)] : bigBalls[Random.Range(0, bigBalls.Length)];
                    var splittedBallName = ballName.Split('_');
                    // Special balls take their trailing number as type, so special_ball_7 gets 7,
                    // and plain ones get 0; unlike CreateBalls, no +1 is added.
                    var ballType = ballName.Contains("special") ? System.Convert.ToInt32(splittedBallName[splittedBallName.Length - 1]) : 0;

                    foreach (var item in transforms)
                    {
                        // Every transform whose name matches the slot is replaced by a Ball at its
                        // local position and scale, and the placeholder is hidden. The ball joins
                        // the lists, so it counts for IsLetterFree and SetBallsActive.
                        if (item.name == targetName)
                        {
                            var ball = new GameObject(ballName).AddComponent<Ball>();
                            ball.Init(ballName, ballType);

                            ball.transform.SetParent(item.parent);
                            ball.transform.localPosition = item.localPosition;
                            ball.transform.localScale = item.localScale;

                            item.gameObject.SetActive(false);

                            this.ballsTransforms.Add(ball.transform);
                            this.balls.Add(ball);
                        }
                    }
                }
            }

            foreach (var item in transforms)
            {
                var targetName = "letter";

                if (item.name == targetName)
                {
                    // Puts the letter into the armature's letter slot so that it moves with the
                    // dig animation.
                    letter.transform.SetParent(item.parent);
                    letter.transform.localPosition = item.localPosition;
                    item.gameObject.SetActive(false);
                }
            }
        }

        private IEnumerator PlayIntroAnimation()
        {
            introLetterAnimation.Animation.GotoAndPlay("dig");

            // During this wait the colliders stay off and the finish check stays idle.
            yield return new WaitForSeconds(4.3f);

            SetBallsActive(true);

            letter.SetLetterForSearching();
            // Reparenting keeps the world position; the scale reset and SetLetterPosition then set
            // the final place and size.
            letter.transform.SetParent(transform);
            letter.transform.localScale = new Vector3(1, 1, 1);
            
            SetLetterPosition();

            // This is set last, so Update only starts checking once the letter has its final
            // position.
            letterIsDigged = true;
        }

        private void SetBallsActive(bool active)
        {
            foreach (var ballTransform in ballsTransforms)
            {
                // Only the colliders toggle, so balls stay visible and keep shaking but the touch
                // raycast cannot hit them.
                ballTransform.GetComponent<Ball>().ballCollider.enabled = active;
            }
        }
    }
}
