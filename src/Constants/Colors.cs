/*
 * Color settings for the loading screens and for drawing letters. The first group uses byte-valued
 * Color32. The last four share one hex RGB and pass alpha 255, 75, 40 and 50, so they differ only
 * in opacity.
 */
using Velterel.View.Utils;
using UnityEngine;

namespace Velterel.Constants 
{
    public static class Colors 
    {
        /// <summary>
        /// Color.white converts implicitly to Color32 with every channel at 255.
        /// </summary>
        public static Color32 GameCoverBackgorundColor = Color.white;
        public static Color32 GameCoverLoaderColor = new Color32(254, 185, 64, 255);
        public static Color32 ConfirmLanguageBackgorundColor = new Color32(144, 239, 241, 255);
        public static Color32 ConfirmLanguageLoaderColor = new Color32(18, 207, 87, 255);
        public static Color32 ChooseUserBackgorundColor = new Color32(144, 239, 241, 255);
        public static Color32 ChooseUserLoaderColor = new Color32(254, 185, 64, 255);

        public static Color ColorBorder = ColorUtil.FromHex("354F66", alpha: 255);
        public static Color ColorShadow = ColorUtil.FromHex("354F66", alpha: 75);
        public static Color ColorLightShadow = ColorUtil.FromHex("354F66", alpha: 40);
        public static Color ColorTransparentLetter = ColorUtil.FromHex("354F66", alpha: 50);
    }
}
