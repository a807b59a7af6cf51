using UnityEngine;

namespace Velterel.Utils
{
    /// <summary>
    /// Reads the first touch, or the left mouse button where there is no touch (the editor).
    /// </summary>
    public static class TouchUtil
    {
        public enum SwipeDirection
        {
            Up,
            Down,
            Left,
            Right
        }

        public static bool IsTouchBegin
        {
            get
            {
                if (Input.touchCount > 0)
                {
                    return Input.GetTouch(0).phase == TouchPhase.Began;
                }
                return Input.GetMouseButtonDown(0);
            }
        }

        /// <summary>
        /// True on every frame the touch (or the held mouse button) stays down after it began.
        /// </summary>
        public static bool IsTouchMove
        {
            get
            {
                if (Input.touchCount > 0)
                {
                    var phase = Input.GetTouch(0).phase;
                    return phase == TouchPhase.Moved || phase == TouchPhase.Stationary;
                }
                return Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0);
            }
        }

        public static bool IsTouchEnd
        {
            get
            {
                if (Input.touchCount > 0)
                {
                    var phase = Input.GetTouch(0).phase;
                    return phase == TouchPhase.Ended || phase == TouchPhase.Canceled;
                }
                return Input.GetMouseButtonUp(0);
            }
        }

        /// <summary>
        /// Screen position in pixels.
        /// </summary>
        public static Vector2 GetTouchPosition()
        {
            if (Input.touchCount > 0)
            {
                return Input.GetTouch(0).position;
            }
            return Input.mousePosition;
        }
    }
}
