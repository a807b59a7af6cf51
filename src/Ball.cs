/*
 * A touchable ball that idles with rare random shakes and, when a touch hits its collider, flies
 * away from the parent's origin while spinning and plays a dig sound. Init must run first, since
 * it builds the mesh and the collider that the touch raycast tests. Each frame Update polls
 * touches, then may start a shake. The isAnimating flag is set when a sequence starts and cleared
 * in its OnComplete, which stops a new shake from starting over a running animation.
 */
using DG.Tweening;
using Velterel.Service;
using Velterel.View.Utils;
using UnityEngine;

public class Ball : MonoBehaviour
{
    private string ballName;
    private int ballType;
    
    public BoxCollider ballCollider;

    private bool isAnimating;
    private bool displaceImagePivot;

    private Sequence moveAnimation;

    public void Init(string name, int type)
    {
        ballName = name;
        ballType = type;

        CreateMainImage();
    }

    private void CreateMainImage()
    {
        var ballImage = ViewUtil.CreateSimpleMesh(ballName, "Textures/MiniGames/Balls/" + ballName, transform);

        ballCollider = gameObject.AddComponent<BoxCollider>();
        var center = ballImage.GetComponent<MeshRenderer>().bounds.center;
        var size = ballImage.GetComponent<MeshRenderer>().bounds.size;
        // Moves the collider centre left by half the image width and up by half its height,
        // matching the offset given to the image just below.
        center = new Vector3(center.x - size.x / 2, center.y + size.y / 2, center.z);

        ballImage.transform.localPosition = new Vector3(-ballImage.GetComponent<MeshRenderer>().bounds.size.x / 2,
            ballImage.GetComponent<MeshRenderer>().bounds.size.y / 2);
        ballCollider.center = center;
        ballCollider.size = new Vector3(2, 2, 20);
    }

    private void Update()
    {
        CheckUserActivity();
        MakeRandomMove();
    }

    private void MakeRandomMove()
    {
        if (isAnimating)
        {
            return;
        }
        
        // The int overload excludes the upper bound and gives 1 to 999, so a shake starts on
        // average once per 999 idle frames.
        var value = Random.Range(1, 1000);

        if (value <= 1)
        {
            DoMoveAnimation();
        }
    }

    private void DoMoveAnimation()
    {
        moveAnimation = DOTween.Sequence();

        moveAnimation.Append(transform.DOShakePosition(2, new Vector3(0.1f, 0.1f, 0), 1, 90, false).SetEase(Ease.Linear));
        moveAnimation.OnComplete(() =>
        {
            isAnimating = false;
        });

        isAnimating = true;
    }

    private void CheckUserActivity()
    {
        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                var touch = Input.GetTouch(i);

                // Moved counts too, so dragging a finger across a ball keeps flinging it.
                if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved)
                {
                    RaycastHit hit;
                    var ray = Camera.main.ScreenPointToRay(touch.position);
                    
                    if (Physics.Raycast(ray, out hit) && hit.collider == ballCollider)
                    {
                        var pressureValue = 0f;

                        if (Input.touchPressureSupported)
                        {
                            // Scales pressure to 0..3; without pressure support the extra fling
                            // distance stays 0.
                            pressureValue = touch.pressure / touch.maximumPossiblePressure * 3;
                        }

                        RemoveBallFromScreen(pressureValue);
                        PlaySound();
                    }
                }
            }
        }
    }

    private void RemoveBallFromScreen(float speedIncrease)
    {
        if (moveAnimation != null)
        {
            // Kill(false) stops a running shake or fling without completing it, so its OnComplete
            // is skipped; the new sequence's OnComplete clears isAnimating instead.
            moveAnimation.Kill(false);
        }
        
        var duration = .4f;

        moveAnimation = DOTween.Sequence();

        var speedValueOne = 2 + speedIncrease;
        var speedValueTwo = 2 + speedIncrease;
        
        var currentRotationZ = transform.localRotation.eulerAngles.z;

        speedValueOne *= transform.localPosition.x > 0 ? 1 : -1;
        // Each axis moves away from the parent's origin by 2 plus the pressure bonus. With no
        // pressure, a ball at (-3, 1) goes to (-5, 3) and briefly overshoots because of OutBack.
        speedValueTwo *= transform.localPosition.y > 0 ? 1 : -1;
        
        moveAnimation.Insert(0, transform.DOLocalMove(new Vector3(transform.localPosition.x + speedValueOne, transform.localPosition.y + speedValueTwo, transform.localPosition.z), duration).SetEase(Ease.OutBack));
        moveAnimation.Insert(0, transform.DORotate(new Vector3(0, 0, currentRotationZ + 270), duration, RotateMode.FastBeyond360).SetEase(Ease.Linear));
        moveAnimation.OnComplete(() =>
        {
            isAnimating = false;
        });

        isAnimating = true;
    }

    private void PlaySound()
    {
        if (ballType == 11)
        {
            SoundService.PlaySound("sfx_ball_game_ball_dig_05");
        }
        else
        {
            // Random.Range(1, 5) yields 1 to 4; type 11 always uses clip 05.
            SoundService.PlaySound("sfx_ball_game_ball_dig_0" + Random.Range(1, 5));
        }
    }
}
