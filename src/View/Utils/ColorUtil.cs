/*
 * Turns the first six hex digits of a string, read as red, green and blue, into a color with the
 * given alpha; e.g. "FF8000" gives 255, 128, 0.
 */
using UnityEngine;

namespace Velterel.View.Utils
{
    public static class ColorUtil
    {
        public static Color WhiteAlpha0 = new Color(1f, 1f, 1f, 0f);
        
        /// <summary>
        /// A leading '#' makes parsing fail, fewer than six characters throws, and characters past
        /// the sixth are ignored.
        /// </summary>
        public static Color FromHex(string hex, byte alpha = 255){
            var startIndex = 0;
            var r = byte.Parse(hex.Substring(startIndex, 2), System.Globalization.NumberStyles.HexNumber);
            startIndex += 2;
            var g = byte.Parse(hex.Substring(startIndex, 2), System.Globalization.NumberStyles.HexNumber);
            startIndex += 2;
            var b = byte.Parse(hex.Substring(startIndex, 2), System.Globalization.NumberStyles.HexNumber);
            return new Color32(r, g, b, alpha);
        }
    }
}
