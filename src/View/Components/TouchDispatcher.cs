/*
 * Reports taps and swipes on this object to subscribers. On its own, OnMouseDown raises OnTouched
 * with the attached data. After ActivateAdditionalChecking, Update also follows a touch that began
 * on the object's 3D or 2D collider. When that touch ends, it raises OnTouchUp with the data if
 * the finger stayed near its start, or OnSwipe with a direction if it moved far enough.
 */
using System;
using Velterel.Constants;
using Velterel.Service;
using Velterel.Utils;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Velterel.View.Components
{
    public class TouchDispatcher : MonoBehaviour
    {
        /// <summary>
        /// The no-op defaults let these events be raised without null checks.
        /// </summary>
        public Action<object> OnTouched = data => { };
        public Action<object> OnTouchUp = data => { };
        public Action<TouchUtil.SwipeDirection> OnSwipe = data => { };

        /// <summary>
        /// Value handed back unchanged to OnTouched and OnTouchUp subscribers.
        /// </summary>
        private object _data;

        private bool _isAdditionalCheckingActived;
        private Collider _collider;
        private Collider2D _collider2D;
        private Vector2 _startTouchPosition = Vector2.zero;
        private int _touchIndex = -1;

        private bool _wasTouchBegin;
        private bool _wasDrag;
        private TouchUtil.SwipeDirection _swipeDirection;

        public void SetData(object data)
        {
            _data = data;
        }

        /// <summary>
        /// The colliders are looked up once, here, so they must already exist when this is called;
        /// without this call, Update does nothing.
        /// </summary>
        public void ActivateAdditionalChecking()
        {
            _isAdditionalCheckingActived = true;
            _collider = GetComponent<Collider>();
            _collider2D = GetComponent<Collider2D>();
        }
        
        private void OnMouseDown()
        {
            // Fires only while the component is enabled.
            if(enabled)
                OnTouched(_data);
        }

        public void Update()
        {
            if (_isAdditionalCheckingActived && Input.touchCount > 0)
            {
                for (int i = 0; i < Input.touchCount; i++)
                {
                    var touch = Input.GetTouch(i);
                    switch (touch.phase)
                    {
                        case TouchPhase.Began:
                            // Saved before the hit tests as the origin for the swipe distance.
                            _startTouchPosition = touch.position;
                            // Both collider checks run; a hit on either one starts tracking this
                            // finger and clears the drag state.
                            if (_collider != null &&
                                _collider.RaycastScreenPointWithBlocking(_startTouchPosition.x, _startTouchPosition.y))
                            {
                                _touchIndex = touch.fingerId;

                                _wasTouchBegin = true;
                                _wasDrag = false;
                            }

                            if (_collider2D != null)
                            {
                                var touchWorldPosition = Camera.main.ScreenToWorldPoint(_startTouchPosition);
                                if (_collider2D.OverlapPointWithBlocking(touchWorldPosition))
                                {
                                    _touchIndex = touch.fingerId;

                                    _wasTouchBegin = true;
                                    _wasDrag = false;
                                }
                            }

                            break;
                        case TouchPhase.Moved:
                            if (touch.fingerId == _touchIndex)
                            {
                                // The direction is decided only once, because after _wasDrag is
                                // set, later moves of the same touch are ignored.
                                if (_wasTouchBegin && _wasDrag == false)
                                {
                                    var newPosition = touch.position;
                                    var touchDelta = newPosition - _startTouchPosition;
                                    // The threshold is a fraction of the screen width. Example: a
                                    // factor of 0.05 on a screen 1080 px wide would need a move of
                                    // more than 54 px.
                                    if (touchDelta.magnitude > Screen.width * Config.InterpretedAsDragFactor)
                                    {
                                        // The larger axis wins and ties go horizontal. Example: a
                                        // delta of (30, -40) gives Down, and (40, 40) gives Right.
                                        if (Mathf.Abs(touchDelta.x) >= Mathf.Abs(touchDelta.y))
                                        {
                                            _swipeDirection = touchDelta.x > 0
                                                ? TouchUtil.SwipeDirection.Right
                                                : TouchUtil.SwipeDirection.Left;
                                        }
                                        else
                                        {
                                            _swipeDirection = touchDelta.y > 0
                                                ? TouchUtil.SwipeDirection.Up
                                                : TouchUtil.SwipeDirection.Down;
                                        }

                                        _wasDrag = true;
                                    }
                                }
                            }

                            break;
                        case TouchPhase.Ended:
                            if (touch.fingerId == _touchIndex)
                            {
                                // A touch that never hit a collider leaves _wasTouchBegin false
                                // and ends without raising an event.
                                if (_wasTouchBegin)
                                {
                                    if (!_wasDrag)
                                    {
                                        OnTouchUp(_data);
                                    }
                                    else
                                    {
                                        OnSwipe(_swipeDirection);
                                    }

                                    // Cleared so that the next touch starts fresh.
                                    _wasTouchBegin = false;
                                    _wasDrag = false;
                                }
                            }

                            break;
                    }
                }
            }
        }
    }
}
