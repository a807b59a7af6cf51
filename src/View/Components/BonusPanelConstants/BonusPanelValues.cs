using UnityEngine;
using Velterel.View.Utils;

namespace Velterel.View.Components.BonusPanelConstants
{
    /// <summary>
    /// Layout of the outro progress meter: five round slots in a column at the right edge, the
    /// top one for progress 5. Offset is measured from the top-right corner of the view.
    /// </summary>
    public static class BonusPanelValues
    {
        public static Vector2 Offset = new Vector2(0.9f, 1.0f);
        public static float RadiusExternal = 0.45f;
        public static float RadiusInternal = 0.33f;
        public static float GapY = 0.15f;
        public static int SlotsCount = 5;

        public static Color ColorRing = ColorUtil.FromHex("334e65");
        public static Color ColorEmpty = ColorUtil.FromHex("f0fafb");
        public static Color ColorFilled = ColorUtil.FromHex("feb940");
    }
}
