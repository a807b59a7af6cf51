using UnityEngine;

namespace Velterel.View
{
    /// <summary>
    /// Hit tests for colliders. The "WithBlocking" forms miss while a popup or the full-screen raycast
    /// blocker covers the screen, as the blocker would stop the touch in the engine.
    /// </summary>
    public static class ColliderUtil
    {
        public static bool RaycastScreenPointWithBlocking(this Collider collider, float x, float y)
        {
            return !IsBlocked() && RaycastScreenPoint(collider, x, y);
        }

        public static bool OverlapPointWithBlocking(this Collider2D collider, Vector3 worldPoint)
        {
            return !IsBlocked() && collider.OverlapPoint(worldPoint);
        }

        /// <summary>
        /// Casts the main camera's ray through the screen point (pixels) at the collider.
        /// </summary>
        public static bool RaycastScreenPoint(Collider collider, float x, float y)
        {
            return Raycast(collider, Camera.main.ScreenPointToRay(new Vector3(x, y, 0f)));
        }

        public static bool Raycast(Collider collider, Ray ray)
        {
            RaycastHit hit;
            return collider.Raycast(ray, out hit, float.MaxValue);
        }

        private static bool IsBlocked()
        {
            return PopupSystem.Instance.IsRaycastBlocked();
        }
    }
}
