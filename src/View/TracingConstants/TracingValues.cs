/*
 * Holds the tuning values for the tracing view: colors, scales, depths and stroke sizes. They are
 * grouped into nested static classes for the guides, the paper and fifteen painter styles, with
 * the letter values at the top level. Every field is public, static and writable, so a value
 * assigned at runtime is seen by every later reader. Colors are built by ColorUtil.FromHex from
 * six-digit hex strings without a leading '#', some with a second integer argument. Each nested
 * class is a separate type with its own static initialization, independent of TracingValues' own.
 */
using Velterel.View.Utils;
using UnityEngine;

namespace Velterel.View.TracingConstants
{
    public static class TracingValues
    {
        /// <summary>
        /// The depth values here and in Paper are plain floats with no link between them. Moving
        /// LetterZ (60) does not shift GuidesStartZ (54), PaintersStartZ (50) or Paper.Z (80), and
        /// changing one gap value does not change the other; both gaps are currently -5.
        /// </summary>
        public static Color ColorContour = ColorUtil.FromHex("2e3192");
        public static float ExtraScale = 1.15f;
        public static float LetterZ = 60f;
        public static float LetterScale = 6f;
        public static float LetterThick = 0.18f;
        public static float GuidesStartZ = 54f;
        public static float GuidesGapZ = -5f;
        public static float PaintersStartZ = 50f;
        public static float PaintersGapZ = -5f;

        /// <summary>
        /// Guide values are reached through TracingValues.Guide. ColorViolet here is a separate
        /// field from RainbowPainter.ColorViolet and uses a different hex string, and HintRadius0
        /// (0.23) is the smaller of the two radii.
        /// </summary>
        public static class Guide
        {
            public static Color ColorViolet = ColorUtil.FromHex("7471a4");
            public static Color ColorYellow = ColorUtil.FromHex("f5de45");
            public static Color ColorPaper = ColorUtil.FromHex("dcf2fd");
            public static float HintRadius0 = 0.23f;
            public static float HintRadius1 = 0.4f; 
        }

        /// <summary>
        /// Paper.Z, at 80, is the largest of the depth values in this file.
        /// </summary>
        public static class Paper
        {
            public static float Z = 80f;
            public static float RotationZ = 4f;
        }

        /// <summary>
        /// Fifteen painter styles, each a nested static class with its own TimeStep. Every one uses
        /// 0.005 except RainbowPainter and RoadPainter, which use 0.01. Names such as ColorBase,
        /// ShineHalfThick, EndsLength and ShadowOffset recur across classes, but each is a separate
        /// field, so tuning one painter never changes another.
        /// </summary>
        public static class Painters
        {
            public static class ToothpastePainter
            {
                public static float TimeStep = 0.005f;
                public static Color ColorWhite = ColorUtil.FromHex("f8faf5");
                public static Color ColorRed = ColorUtil.FromHex("f95e26");
                public static Color ColorBlue = ColorUtil.FromHex("2ac8ed");
                public static Color ColorDarkBlue = ColorUtil.FromHex("36acd4");
                /// <summary>
                /// Every ColorShadow field in this file uses this same hex string with 75 as the
                /// second FromHex argument. Toothpaste, Hotdog, Road and Garden also share an
                /// identical ShadowOffset of (0, -0.2), and Toothpaste and Hotdog share ColorShine;
                /// these are copies, not links.
                /// </summary>
                public static Color ColorShadow = ColorUtil.FromHex("334E65", 75);
                public static Color ColorShine = ColorUtil.FromHex("f88d63");
                public static float WhiteThickHalf = 0.25f;
                public static float RedThick = 0.35f;
                public static float BlueThick = 0.35f;
                public static float DarkBlueThick = 0.17f;
                public static float ShineHalfThick = 0.04f;
                public static float ShineInNormal = 0.4f;
                public static Vector2 ShadowOffset = new Vector2(0f, -0.2f);
                /// <summary>
                /// This EndsLength of 2.5 matches LianaPainter's. Every other EndsLength in the
                /// painters is 0.75 or less.
                /// </summary>
                public static float EndsLength = 2.5f;
            }

            /// <summary>
            /// Seven colors share a single StripesThick. ColorRed and ColorGreen use the same hex
            /// strings as ToothpastePainter.ColorRed and GardenPainter.ColorMiddle.
            /// </summary>
            public static class RainbowPainter
            {
                public static float TimeStep = 0.01f;
                public static float StripesThick = 0.29f;
                public static Color ColorRed = ColorUtil.FromHex("f95e26");
                public static Color ColorOrange = ColorUtil.FromHex("f4cc14");
                public static Color ColorGreen = ColorUtil.FromHex("00a05a");
                public static Color ColorBlue = ColorUtil.FromHex("40bbdd");
                public static Color ColorViolet = ColorUtil.FromHex("ad78a2");
                public static Color ColorWhite = ColorUtil.FromHex("fbfbf9");
                public static Color ColorCyan = ColorUtil.FromHex("f0fafb");
            }            

            /// <summary>
            /// Its thickness, shine and end values (0.6, 0.17, 0.04, 0.35, 0.75) are the same
            /// numbers that BalloonPainter and CandyPainter hold as BaseThickHalf, SecondThick,
            /// ShineHalfThick, ShineInNormal and EndsLength. Editing one set leaves the others
            /// unchanged.
            /// </summary>
            public static class HotdogPainter
            {
                public static float TimeStep = 0.005f;
                public static Color ColorOrange = ColorUtil.FromHex("f95e26");
                public static Color ColorDarkOrange = ColorUtil.FromHex("e24c19");
                public static Color ColorLightOrange = ColorUtil.FromHex("feb940");
                public static Color ColorShadow = ColorUtil.FromHex("334E65", 75);
                public static Color ColorShine = ColorUtil.FromHex("f88d63");
                public static float OrangeThickHalf = 0.6f;
                public static float DarkOrangeThick = 0.17f;
                public static float ShineHalfThick = 0.04f;
                public static float ShineInNormal = 0.35f;
                public static Vector2 ShadowOffset = new Vector2(0f, -0.2f);
                public static float EndsLength = 0.75f;
                public static float CrossPosition = 0.3f;
                /// <summary>
                /// CrossHalf holds separate x and y halves as a Vector2, unlike the scalar half
                /// sizes used elsewhere in this class.
                /// </summary>
                public static Vector2 CrossHalf = new Vector2(0.12f, 0.08f);
                public static float CrossThick = 0.12f;
                public static float MustardPosition = 0.8f;
                public static float MustardHalfThick = 0.2f;
                public static float MustardPeriod = 1.2f;
                public static float MustardHeight = 0.09f;
                public static float MustardAnimationSpeed = 1.5f;
            }

            /// <summary>
            /// Holds three numbered car color pairs plus one wheel color and one smoke color.
            /// ColorCarLines2 and ColorCarLines3 use the same hex string, ColorCarBase3 repeats
            /// ColorCarLines1, and ColorMiddle repeats RainbowPainter.ColorViolet.
            /// </summary>
            public static class RoadPainter
            {
                public static float TimeStep = 0.01f;
                public static float MiddleHalfThick = 0.4f;
                public static float BorderThick = 0.18f;
                public static float SubBorderThick = 0.05f;
                public static float LinesThick = 0.12f;
                public static float LinesLength = 0.4f;
                public static Vector2 ShadowOffset = new Vector2(0f, -0.2f);
                public static Color ColorMiddle = ColorUtil.FromHex("ad78a2");
                public static Color ColorBorder = ColorUtil.FromHex("e892af");
                public static Color ColorLines = ColorUtil.FromHex("dcac6c");
                public static Color ColorSubBorder1 = ColorUtil.FromHex("8b6284");
                public static Color ColorSubBorder2 = ColorUtil.FromHex("8e6285");
                public static Color ColorShadow = ColorUtil.FromHex("334E65", 75);
                public static Color ColorCarBase1 = ColorUtil.FromHex("f8eebc");
                public static Color ColorCarLines1 = ColorUtil.FromHex("75c8f1");
                public static Color ColorCarBase2 = ColorUtil.FromHex("7bd067");
                public static Color ColorCarLines2 = ColorUtil.FromHex("b1eef0");
                public static Color ColorCarBase3 = ColorUtil.FromHex("75c8f1");
                public static Color ColorCarLines3 = ColorUtil.FromHex("b1eef0");
                public static Color ColorCarWheels = ColorUtil.FromHex("5f4060");
                public static Color ColorCarSmoke = ColorUtil.FromHex("8DE9EB");
                /// <summary>
                /// Here EndsSecondStart 0.1 plus EndsSecondLength 0.1 equals EndsLength 0.2.
                /// DoughnutPainter and RiverPainter hold the same three names with different
                /// values.
                /// </summary>
                public static float EndsLength = 0.2f;
                public static float EndsSecondStart = 0.1f;
                public static float EndsSecondLength = 0.1f;
            }

            /// <summary>
            /// ColorBorder and ColorMiddle are repeated in DoughnutPainter, and the three orange
            /// colors repeat HotdogPainter's. ColorCircle uses the same hex string as ColorOrange.
            /// </summary>
            public static class GardenPainter
            {
                public static float TimeStep = 0.005f;
                public static Color ColorBorder = ColorUtil.FromHex("008f51");
                public static Color ColorMiddle = ColorUtil.FromHex("00a05a");
                public static Color ColorShadow = ColorUtil.FromHex("334E65", 75);
                public static float BorderWidth = 0.2f;
                public static float BorderPeriod = 0.6f;
                public static float BorderHeight = 0.1f;
                public static float MiddleHalfThick = 0.5f;
                public static Vector2 ShadowOffset = new Vector2(0f, -0.2f);
                public static Color ColorOrange = ColorUtil.FromHex("f95e26");
                public static Color ColorDarkOrange = ColorUtil.FromHex("e24c19");
                public static Color ColorLightOrange = ColorUtil.FromHex("feb940");
                public static Color ColorFlower = ColorUtil.FromHex("f9a1b9");
                public static Color ColorFlowerCenter = ColorUtil.FromHex("fff7be");
                public static Color ColorCircle = ColorUtil.FromHex("f95e26");
                public static Color ColorCircleLine = ColorUtil.FromHex("f9885e");
            }

            /// <summary>
            /// Has the same five size values as CandyPainter; only the colors differ, and
            /// CandyPainter adds its sweets values.
            /// </summary>
            public static class BalloonPainter
            {
                public static float TimeStep = 0.005f;
                public static Color ColorBase = ColorUtil.FromHex("68bdd9");
                public static Color ColorSecond = ColorUtil.FromHex("5694c3");
                public static Color ColorShine = ColorUtil.FromHex("cae9f3");
                public static float BaseThickHalf = 0.6f;
                public static float SecondThick = 0.17f;
                public static float ShineHalfThick = 0.04f;
                public static float ShineInNormal = 0.35f;
                public static float EndsLength = 0.75f;
            }

            public static class CandyPainter
            {
                public static float TimeStep = 0.005f;
                public static Color ColorBase = ColorUtil.FromHex("edaac1");
                public static Color ColorSecond = ColorUtil.FromHex("d9888d");
                public static Color ColorShine = ColorUtil.FromHex("f7d9e3");
                /// <summary>
                /// ColorSweet and ColorSweetAlpha share one hex string and differ only in FromHex's
                /// second argument, 220 against 0. ZebraPainter.ColorSecondAlpha and
                /// TrainPainter.ColorJointsAlpha0 follow the same pattern with 0.
                /// </summary>
                public static Color ColorSweet = ColorUtil.FromHex("e24d1a", 220);
                public static Color ColorSweetAlpha = ColorUtil.FromHex("e24d1a", 0);
                public static float BaseThickHalf = 0.6f;
                public static float SecondThick = 0.17f;
                public static float ShineHalfThick = 0.04f;
                public static float ShineInNormal = 0.35f;
                public static float EndsLength = 0.75f;
                public static float SweetsLength = 0.6f;
                public static float SweetsGap = 0.7f;
            }

            public static class DoughnutPainter
            {
                public static float TimeStep = 0.005f;
                public static Color ColorBase = ColorUtil.FromHex("e89858");
                public static Color ColorSecond = ColorUtil.FromHex("d68240");
                public static Color ColorMiddleBase = ColorUtil.FromHex("fabccc");
                public static Color ColorMiddleSecond = ColorUtil.FromHex("eeaabc");
                public static Color ColorShine = ColorUtil.FromHex("fcd6e0");
                public static float HalfThick = 0.75f;
                public static float SecondThick = 0.1f;
                public static float MiddleHalfThick = 0.5f;
                public static float MiddleBorderHeight = 0.07f;
                public static float MiddleBorderPeriod = 1.7f;
                public static float EndsLength = 0.75f;
                public static float EndsSecondStart = 0.3f;
                public static float EndsSecondLength = 0.5f;
                public static float ShineHalfThick = 0.04f;
                public static float ShineInNormal = 0.35f;
                public static Color ColorBorder = ColorUtil.FromHex("008f51");
                public static Color ColorMiddle = ColorUtil.FromHex("00a05a");
                /// <summary>
                /// An array field, so its elements can be replaced at runtime as well as the field
                /// itself. It holds five colors, and code indexing it must stay within that length.
                /// </summary>
                public static Color[] ColorsPowders = new[]
                {
                    ColorUtil.FromHex("23d264"),
                    ColorUtil.FromHex("e4592a"),
                    ColorUtil.FromHex("46b1d4"),
                    ColorUtil.FromHex("946d8d"),
                    ColorUtil.FromHex("feee6e")
                };
                public static float PowderThick = 0.12f;
                public static float PowderLength = 0.12f;
            }

            public static class ZebraPainter
            {
                public static float TimeStep = 0.005f;
                public static Color ColorBase = ColorUtil.FromHex("ffffff");
                public static Color ColorSecond = ColorUtil.FromHex("344f66");
                public static Color ColorSecondAlpha = ColorUtil.FromHex("344f66", 0);
                public static Color ColorBorders = ColorUtil.FromHex("b6c0c8");
                public static float BaseThickHalf = 0.75f;
                public static float BordersThick = 0.17f;
                public static float EndsLength = 0.75f;
                public static float StripesHalfLength = 0.2f;
                public static float StripesGap = 1f;
            }

            /// <summary>
            /// ColorBase reuses the hex string of GardenPainter.ColorMiddle.
            /// </summary>
            public static class ScarfPainter
            {
                public static float TimeStep = 0.005f;
                public static Color ColorBase = ColorUtil.FromHex("00a05a");
                public static Color ColorSecond = ColorUtil.FromHex("e98a30");
                public static Color ColorBorders = ColorUtil.FromHex("fdb940");
                public static float BaseThickHalf = 0.75f;
                public static float TailThick = 0.18f;
                public static float StripesWidth = 1.2f;
                public static float StripesBorders = 0.2f;
                public static float StripesGap = 2f;
            }

            /// <summary>
            /// ShineHalfThick 0.06 and ShineInNormal 0.55 are larger than the shine values of the
            /// other painters. Radius here (0.15) is unrelated to TrainPainter.Radius (0.1).
            /// </summary>
            public static class AqueductPainter
            {
                public static float TimeStep = 0.005f;
                public static Color ColorBase = ColorUtil.FromHex("27c9f3");
                public static Color ColorSecond = ColorUtil.FromHex("38abd1");
                public static Color ColorShine = ColorUtil.FromHex("72dcf7");
                public static Color ColorBridge = ColorUtil.FromHex("5bd6f6");
                public static Color ColorBridgeShine = ColorUtil.FromHex("93e4f9");
                public static float BaseThickHalf = 0.75f;
                public static float SecondThick = 0.17f;
                public static float ShineHalfThick = 0.06f;
                public static float ShineInNormal = 0.55f;
                public static float BridgeHalfHeight = 1.1f;
                public static float BridgeHalfWidth = 0.5f;
                public static float BridgeHalfCentral = 0.4f;
                public static float BridgesGap = 5f;
                public static float Radius = 0.15f;
            }

            /// <summary>
            /// ShineHalfThick 0.02 is the smallest shine value among the painters.
            /// </summary>
            public static class CheesePainter
            {
                public static float TimeStep = 0.005f;
                public static Color ColorBase = ColorUtil.FromHex("f4cc13");
                public static Color ColorSecond = ColorUtil.FromHex("e24d1a");
                public static Color ColorShine = ColorUtil.FromHex("ef9f83");
                public static Color ColorHoles = ColorUtil.FromHex("b07d25");
                public static Color ColorBorders = ColorUtil.FromHex("e8a531");
                public static float BaseThickHalf = 0.75f;
                public static float SecondThick = 0.50f;
                public static float ShineHalfThick = 0.02f;
                public static float ShineInNormal = 0.5f;
                public static float BorderThick = 0.05f;
                public static float BorderHalfHole = 0.2f;
            }

            /// <summary>
            /// ColorBase and ColorLeafSecond share one hex string, which is also used by
            /// GardenPainter.ColorMiddle and ScarfPainter.ColorBase.
            /// </summary>
            public static class LianaPainter
            {
                public static float TimeStep = 0.005f;
                public static Color ColorBase = ColorUtil.FromHex("00a05a");
                public static Color ColorSecond = ColorUtil.FromHex("009655");
                public static Color ColorLeafFirst = ColorUtil.FromHex("1aaa6b");
                public static Color ColorLeafSecond = ColorUtil.FromHex("00a05a");
                public static float BaseHalf = 0.25f;
                public static float SecondThick = 0.15f;
                public static float LeafHalfWidth = 0.45f;
                public static float LeafHalfHeight = 0.3f;
                public static float EndsLength = 2.5f;
            }

            public static class TrainPainter
            {
                public static float TimeStep = 0.005f;
                public static Color ColorBase = ColorUtil.FromHex("999999");
                public static Color ColorSecond = ColorUtil.FromHex("666666");
                public static Color ColorSleeper= ColorUtil.FromHex("8c6239");
                public static Color ColorSleeperSecond = ColorUtil.FromHex("754c24");
                public static Color ColorJoints = ColorUtil.FromHex("38abd1");
                public static Color ColorJointsAlpha0 = ColorUtil.FromHex("38abd1", 0);
                public static float HalfThick = 0.5f;
                public static float RailThick = 0.25f;
                public static float RailBorder = 0.07f;
                public static float SleeperHalfHeight = 0.75f;
                public static float SleeperHalfWidth = 0.25f;
                public static float SleepersGap = 0.8f;
                public static float Radius = 0.1f;
                /// <summary>
                /// Holds four entries in descending order, spaced 1.6, 1.2 and 1.2 apart. As an
                /// array, its elements are writable at runtime.
                /// </summary>
                public static float[] TrainPartsX = new[] { 4.5f, 2.9f, 1.7f, 0.5f };
                /// <summary>
                /// TrainOffset 7 and TrainAlphaOffset 2 have the same values as RiverPainter's
                /// BoatsOffset and AlphaOffset.
                /// </summary>
                public static float TrainOffset = 7f;
                public static float TrainAlphaOffset = 2f;
                public static float JointsThick = 0.3f;
            }            

            public static class RiverPainter
            {
                public static float TimeStep = 0.005f;
                public static Color ColorBase = ColorUtil.FromHex("36CDF4");
                public static Color ColorBorders = ColorUtil.FromHex("CC792A");
                public static Color ColorBubbles = ColorUtil.FromHex("7DDFF8");
                public static float HalfThick = 0.75f;
                public static float BorderThick = 0.2f;
                public static float BorderHeight = 0.07f;
                public static float BorderPeriod = 1.7f;
                public static float EndsLength = 0.75f;
                public static float EndsSecondStart = 0.1f;
                public static float EndsSecondLength = 0.5f;
                /// <summary>
                /// Holds two entries, 5 and 0, in the same descending layout as TrainPartsX.
                /// </summary>
                public static float[] BoatsX = new [] { 5f, 0f };
                public static float BoatsOffset = 7f;
                public static float AlphaOffset = 2f;
                public static float WavesGap = 2f;
                public static float WavesThick = 0.1f;
                public static float WavesHeight = 0.05f;
                public static float WavesSpeed = 2f;
                public static float WaveHalfLength = 0.35f;
            }
        }
    }
}
