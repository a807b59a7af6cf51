/*
 * Scrolls a content transform horizontally with a finger drag, then lets it glide and spring back
 * once the finger lifts. Update follows one finger that began on this object's collider, or
 * anywhere if the object has none, and moves the content by the drag delta. LateUpdate applies
 * inertia decay or an elastic pull back inside [_xMin, _xMax], measures velocity while dragging
 * and reports changes through OnValueChanged. Init or SetMinMax sets the bounds, which default to
 * zero.
 */
using System;
using Velterel.Constants;
using Velterel.Service;
using Velterel.Utils;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Velterel.View.Components
{
    public class Scroller : MonoBehaviour
    {
        [SerializeField] private Transform _transformContent;

        /// <summary>
        /// Smooth time that SmoothDamp uses to pull overshooting content back inside the bounds;
        /// smaller values snap back faster.
        /// </summary>
        [SerializeField] private float _elasticity = 0.1f;

        [SerializeField] private bool _inertia = true;

        /// <summary>
        /// Share of the velocity left after one second of gliding. Example: 0.135 turns 100 units/s
        /// into 13.5 after 1 s, and into about 36.7 after 0.5 s.
        /// </summary>
        [SerializeField] private float _decelerationRate = 0.135f;

        /// <summary>
        /// Called with NormalizedPosition whenever the content's x changes.
        /// </summary>
        public Action<Vector2> OnValueChanged = normalizedPosition => { };

        private Collider _collider;
        private Collider2D _collider2D;

        private float _xMin;
        private float _xMax;

        private Vector2 _lastTouchPosition = Vector2.zero;
        private Vector2 _prevPosition = Vector2.zero;
        private Vector2 _velocity;

        /// <summary>
        /// fingerId of the finger being followed; -1 until a touch is accepted.
        /// </summary>
        private int _touchIndex = -1;

        private bool _isDragging;

        public void Init(Transform content, float xMin, float xMax)
        {
            _transformContent = content;
            SetMinMax(xMin, xMax);
        }

        public void SetMinMax(float xMin, float xMax)
        {
            _xMin = xMin;
            _xMax = xMax;
        }

        /// <summary>
        /// Zeroing the velocity ends any glide; it is also called when a new touch lands on the
        /// scroller.
        /// </summary>
        public virtual void StopMovement()
        {
            _velocity = Vector2.zero;
        }

        private void Awake()
        {
            _collider = GetComponent<Collider>();
            _collider2D = GetComponent<Collider2D>();
        }

        private void Update()
        {
            if (Input.touchCount > 0)
            {
                for (int i = 0; i < Input.touchCount; i++)
                {
                    var touch = Input.GetTouch(i);
                    switch (touch.phase)
                    {
                        // Any touch that begins on the scroller takes over tracking, even if
                        // another finger was being followed, and halts a running glide.
                        case TouchPhase.Began:
                            if (IsAvailableFor(touch.position))
                            {
                                _touchIndex = touch.fingerId;
                                StopMovement();
                            }

                            break;
                        case TouchPhase.Moved:
                            if (touch.fingerId == _touchIndex && IsAvailableFor(touch.position))
                            {
                                // The first Moved event only records the start point and plays a
                                // sound; the content moves from the second one on.
                                if (!_isDragging)
                                {
                                    BeginDrag(touch.position);
                                }
                                else
                                {
                                    Drag(touch.position);
                                }
                            }

                            break;
                        case TouchPhase.Ended:
                            if (touch.fingerId == _touchIndex)
                            {
                                EndDrag();
                            }

                            break;
                    }
                }
            }
        }

        private void LateUpdate()
        {
            if (_transformContent == null) return;

            float deltaTime = Time.deltaTime;

            Vector2 offset = CalculateOffset();
            if (!_isDragging)
            {
                // Runs only while the content is outside the bounds or still has velocity.
                if (offset != Vector2.zero || _velocity != Vector2.zero)
                {
                    Vector2 position = _transformContent.localPosition;
                    // When out of bounds, SmoothDamp eases x toward the nearest bound (x + offset)
                    // and writes the damped speed back into _velocity.x.
                    if (offset.x != 0)
                    {
                        float velocity = _velocity.x;
                        position.x = Mathf.SmoothDamp(_transformContent.localPosition.x,
                            _transformContent.localPosition.x + offset.x,
                            ref velocity, _elasticity, Mathf.Infinity, deltaTime);
                        _velocity.x = velocity;
                    }
                    else if (_inertia)
                    {
                        // The decay is scaled by frame time; speeds under 1 unit/s are zeroed so
                        // that the glide ends.
                        _velocity.x *= Mathf.Pow(_decelerationRate, deltaTime);
                        if (Mathf.Abs(_velocity.x) < 1) _velocity.x = 0;
                        position.x += _velocity.x * deltaTime;
                    }
                    else
                    {
                        _velocity.x = 0;
                    }

                    // The new position is applied only while velocity remains.
                    if (_velocity != Vector2.zero)
                    {
                        SetContentPosition(position);
                    }
                }
            }

            if (_isDragging && _inertia)
            {
                // While dragging, velocity is measured from the move since _prevPosition and
                // blended in with a factor of deltaTime * 10, about 0.17 at 60 fps. This must run
                // before _prevPosition is updated below.
                Vector3 newVelocity =
                    (new Vector2(_transformContent.localPosition.x, _transformContent.localPosition.y) - _prevPosition) /
                    deltaTime;
                _velocity = Vector3.Lerp(_velocity, newVelocity, deltaTime * 10);
            }

            // Only x is compared, so the callback fires for horizontal moves only.
            if (_transformContent.localPosition.x != _prevPosition.x)
            {
                _prevPosition = _transformContent.localPosition;
                OnValueChanged(NormalizedPosition);
            }
        }

        /// <summary>
        /// Tests the 3D collider first, then the 2D collider through Camera.main; with neither,
        /// every touch counts.
        /// </summary>
        private bool IsAvailableFor(Vector2 touchPosition)
        {
            if (_collider != null)
            {
                return _collider.RaycastScreenPointWithBlocking(touchPosition.x, touchPosition.y);
            }

            if (_collider2D != null)
            {
                var touchWorldPosition = Camera.main.ScreenToWorldPoint(touchPosition);
                return _collider2D.OverlapPointWithBlocking(touchWorldPosition);
            }

            return true;
        }

        private void BeginDrag(Vector2 touchPosition)
        {
            SoundService.PlaySound("sfx_ui_select_0" + Random.Range(1, 4));
            _lastTouchPosition = touchPosition;
            _isDragging = true;
        }

        private void EndDrag()
        {
            _isDragging = false;
        }

        private void Drag(Vector2 touchPosition)
        {
            // Only the horizontal screen delta is used, and _lastTouchPosition advances even when
            // the move below is skipped.
            var offset = new Vector2(touchPosition.x - _lastTouchPosition.x, 0);
            _lastTouchPosition = touchPosition;

            float xOffset = Mathf.Abs(CalculateOffset().x);
            // Gives rubber-band resistance beyond a bound by scaling the delta by 1 minus the
            // overshoot divided by ViewValues.ViewWidth, clamped to 0..1. Example: an overshoot of
            // a quarter of ViewWidth keeps 75% of the delta.
            if (xOffset > 0)
            {
                offset *= Mathf.Clamp(1f - xOffset / ViewValues.ViewWidth, 0f, 1);
            }

            // Scaled deltas under 1 are dropped; larger ones are converted with PixelsToUnits
            // before being added.
            if (offset.magnitude >= 1f)
                SetContentPosition(_transformContent.localPosition + (Vector3) offset * ViewValues.PixelsToUnits);
        }

        /// <summary>
        /// Changes only x and keeps the content's y and z.
        /// </summary>
        private void SetContentPosition(Vector2 position)
        {
            if (position.x != _transformContent.localPosition.x)
            {
                _transformContent.localPosition += new Vector3(position.x - _transformContent.localPosition.x, 0);
            }
        }

        /// <summary>
        /// Signed distance that would bring x back into [_xMin, _xMax], or zero when x is inside.
        /// Example: with bounds -10..0, x = 3 gives -3 and x = -12 gives 2.
        /// </summary>
        private Vector2 CalculateOffset()
        {
            var offset = Vector2.zero;
            var x = _transformContent.localPosition.x;

            if (x < _xMin)
            {
                offset.x = _xMin - x;
            }
            else if (x > _xMax)
            {
                offset.x = _xMax - x;
            }

            return offset;
        }

        public float Elasticity
        {
            get { return _elasticity; }
            set { _elasticity = value; }
        }

        public bool Inertia
        {
            get { return _inertia; }
            set { _inertia = value; }
        }

        public float DecelerationRate
        {
            get { return _decelerationRate; }
            set { _decelerationRate = value; }
        }

        public Vector2 NormalizedPosition => new Vector2(HorizontalNormalizedPosition, 0);

        public Vector2 Position => new Vector2(HorizontalPosition, 0);

        public float HorizontalNormalizedPosition => Mathf.Clamp01(HorizontalPosition);
        /// <summary>
        /// Maps x = _xMax to 0 and x = _xMin to 1. Example: with bounds -10..0, x = -5 gives 0.5.
        /// Positions past a bound give values outside 0..1 until HorizontalNormalizedPosition
        /// clamps them.
        /// </summary>
        public float HorizontalPosition => 1f - (_transformContent.localPosition.x - _xMin) / (_xMax - _xMin);
    }
}
