/*
 * Lets a touch drag its GameObject around the screen. Each Update, while the item is interactable,
 * CheckDragging polls TouchUtil. A touch that begins over this object's Collider2D, as tested by
 * ColliderUtil.OverlapPointWithBlocking, starts a drag. Later moves translate the object in world
 * space by the pixel delta times ViewValues.CameraPixelsToUnits, and the end of the touch finishes
 * the drag. OnDragBegin, OnDrag and OnDragEnd are raised at each of these steps.
 */
using System;
using Velterel.Constants;
using Velterel.Utils;
using UnityEngine;

namespace Velterel.View
{
    public class DragItem : MonoBehaviour
    {
        /// <summary>
        /// Each callback starts as an empty delegate, so it can be invoked without a null check.
        /// </summary>
        public Action OnDragBegin = delegate {};
        public Action OnDrag = delegate {};
        public Action OnDragEnd = delegate {};

        private bool _isDragging;
        private Vector2 _lastPosition;
        private float _cameraPixelsToUnits;
        private Collider2D _collider2D;
        
        private bool _isInteractable = true;

        public void Activate()
        {
            _isInteractable = true;
        }
        
        /// <summary>
        /// Cancels any drag in progress without raising OnDragEnd.
        /// </summary>
        public void Deactivate()
        {
            _isInteractable = false;
            _isDragging = false;
        }
        
        public bool IsDragging
        {
            get { return _isDragging; }
        }
        
        public bool IsInteractable
        {
            get { return _isInteractable; }
        }
        
        private void Awake()
        {
            _cameraPixelsToUnits = ViewValues.CameraPixelsToUnits;
            _collider2D = GetComponent<Collider2D>();
        }

        private void Update()
        {
            if (_isInteractable)
            {
                CheckDragging();                
            }
        }

        private void CheckDragging()
        {
            // The branches are exclusive, so at most one drag phase is handled per frame.
            if (TouchUtil.IsTouchBegin && !_isDragging)
            {
                _lastPosition = TouchUtil.GetTouchPosition();
                if (ColliderUtil.OverlapPointWithBlocking(_collider2D,
                    Camera.main.ScreenToWorldPoint(_lastPosition)))
                {
                    _isDragging = true;
                    OnDragBegin();
                }
            }
            else if (TouchUtil.IsTouchMove && _isDragging)
            {
                Vector2 newPosition = TouchUtil.GetTouchPosition();
                Vector2 delta = newPosition - _lastPosition;
                _lastPosition = newPosition;
                // Converts the screen-pixel delta to world units: a 20-pixel move with a factor of
                // 0.02 shifts the object 0.4 units.
                transform.Translate(new Vector3(delta.x * _cameraPixelsToUnits, delta.y * _cameraPixelsToUnits), Space.World);
                OnDrag();
            }
            else if (TouchUtil.IsTouchEnd && _isDragging)
            {
                OnDragEnd();
                _isDragging = false;
            }
        }
    }
}
