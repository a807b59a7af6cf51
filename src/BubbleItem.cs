/*
 * Shows one letter bubble that may carry a wrong letter, detects taps on itself by raycast, and
 * reports the result once through OnTouched. Init must run first; the spawner then moves the
 * bubble up, calls InitFloating when it arrives, and later either FlyAway removes it or a tap pops
 * it into a splash animation and destroys it.
 */
using UnityEngine;
using DG.Tweening;
using Biz.cylaVik.DragonBones_v_ColoredMeshes;
using Velterel.View.Utils;
using Velterel.Constants;

public class BubbleItem : MonoBehaviour
{
    [SerializeField]
    private TextMesh _textMesh;

    /// <summary>
    /// Starts as an empty handler, so invoking it never needs a null check; the spawner replaces it
    /// after Init.
    /// </summary>
    public System.Action<bool, int> OnTouched = (isWrong, _position) => { };

    /// <summary>
    /// Set on the first tap so later taps on the same bubble are ignored.
    /// </summary>
    private bool touched = false;
    private bool _isWrong;
    private int _position;

    public bool isCorrect { get { return !_isWrong; } }

    public void Init(string letter, float wrongChance, bool canBeLow, int position)
    {
        // Random.value lies in [0,1], so a wrongChance of 0.25 makes about one bubble in four
        // wrong, and 0 makes none wrong.
        _isWrong = Random.value < wrongChance;
        string _letter = letter;
        _position = position;
        if (_isWrong)
        {
            _textMesh.color = Color.red;
            // Redraws until the pick differs from the target letter, so Config.Alphabet must hold
            // another entry or this never ends; the check runs before any lowercasing.
            do
            {
                _letter = Config.Alphabet[Random.Range(0, Config.Alphabet.Length)];
            } while (_letter.Equals(letter));
        }
        if (canBeLow && Random.value < 0.5f)
        {
            _letter = _letter.ToLower();
        }
        _textMesh.text = _letter;
    }

    public void InitFloating()
    {
        // A loop count of -1 repeats the shake until DOKill stops it.
        transform.DOShakePosition(0.5f, 0.2f, 10, 90, false).SetLoops(-1);
    }

    public void FlyAway()
    {
        transform.DOKill();
        transform.DOLocalMoveY(ViewValues.ViewHeight * 1.4f, 1f).OnComplete(() =>
        {
            if (gameObject != null)
            {
                Destroy(gameObject);
            }
        });
    }

    private void Update()
    {
        if (Input.touchCount > 0)
        {
            // Every bubble runs this for every new touch; only the bubble whose own MeshCollider
            // is the first thing hit reacts.
            for (int i = 0; i < Input.touchCount; ++i)
            {
                var touch = Input.GetTouch(i);
                if (touch.phase == TouchPhase.Began)
                {
                    var ray = Camera.main.ScreenPointToRay((Vector3)touch.position);
                    RaycastHit hit;
                    if (Physics.Raycast(ray, out hit))
                    {
                        if (hit.collider == gameObject.GetComponent<MeshCollider>())
                        {
                            OnBubbleTouched();
                        }
                    }
                }
            }
        }
    }

    private void OnBubbleTouched()
    {
        if (!touched)
        {
            touched = true;
            // Stops the rise or float tween so the bubble holds still while the scale shake plays.
            transform.DOKill();
            transform.DOShakeScale(0.5f, 1f, 10, 90).OnComplete(() =>
            {
                var _armature = ViewUtil.CreateMeshedBoneAnimation(BoneAnimations.OutroDirectory + "Splash/", BoneAnimations.Names.OutroSplash, false, false);
                _armature.Display.UnityTransform.SetParent(transform.parent, worldPositionStays: false);
                _armature.Display.UnityTransform.localPosition = new Vector3(transform.localPosition.x + 0.5f, transform.localPosition.y, transform.localPosition.z);
                _armature.Display.UnityTransform.localScale = new Vector3(0.5f, 0.5f, 1f);
                _armature.ChangeBaseColor(Color.white);
                var _animationName = BoneAnimations.MetaData.GetFor(BoneAnimations.Names.OutroSplash).BaseAnimationName;
                _armature.GoFirstFrame(_animationName);
                _armature.Animation.GotoAndPlay(_animationName, -1f, -1f, 1f);
                _armature.Animation.OnComplete = () =>
                {
                    if (_armature.Display.UnityTransform.gameObject != null)
                    {
                        Destroy(_armature.Display.UnityTransform.gameObject);
                    }
                };
                if (gameObject != null)
                {
                    Destroy(gameObject);
                }
            });
            // Reported at once, before the shake ends and the bubble is destroyed.
            OnTouched(_isWrong, _position);
        }
    }

}
