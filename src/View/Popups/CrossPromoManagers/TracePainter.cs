/*
 * Builds the mesh of a decorated stroke that follows the spline held by a SplineCalculator. The
 * constructor sizes a grid of sample rows by six offset columns and scatters random sprinkles
 * once. Each UpdateView resamples the spline into that grid and recomputes the shine segments. It
 * then hands the grid and five band colours to PainterUtil, which emits the triangles and calls
 * back per row to add shines. Finally each sprinkle is added as a short line. Every call rereads
 * the spline's length and points, so the curve may change between calls.
 */
using System.Collections.Generic;
using Velterel.View.TracingManagers;
using Velterel.View.TracingUtils;
using Velterel.View.Utils;
using UnityEngine;

namespace Velterel.View.Popups.CrossPromoManagers
{
    public class TracePainter
    {
        #region Params

        /// <summary>
        /// Step in spline time over 0..1. A value of 0.005 gives 200 steps, so the grid below gets
        /// 201 rows.
        /// </summary>
        public static float TimeStep = 0.005f;

        public static Color ColorBase = ColorUtil.FromHex("e89858", 255);
        public static Color ColorSecond = ColorUtil.FromHex("d68240", 255);
        public static Color ColorMiddleBase = ColorUtil.FromHex("fabccc", 255);
        public static Color ColorMiddleSecond = ColorUtil.FromHex("eeaabc", 255);
        public static Color ColorShine = ColorUtil.FromHex("fcd6e0", 255);

        /// <summary>
        /// These offsets are in the spline's length units, measured along the normal. The outer
        /// edge sits at ±36 and the middle band at ±25 plus a sine ripple. Shines sit 16 units out
        /// plus the same ripple.
        /// </summary>
        public static float HalfThick = 36f;
        public static float SecondThick = 5f;
        public static float MiddleHalfThick = 25f;
        public static float MiddleBorderHeight = 3;
        public static float MiddleBorderPeriod = 85f;
        public static float EndsLength = 36f;
        public static float EndsSecondStart = 15f;
        public static float EndsSecondLength = 25f;
        public static float ShineHalfThick = 2f;
        public static float ShineInNormal = 16f;

        #endregion

        #region Fields

        private SplineCalculator _splineCalculator;

        /// <summary>
        /// One row per time sample and six columns of signed normal offsets, ordered from
        /// +HalfThick down to -HalfThick.
        /// </summary>
        private Vector2[,] _basePoints;

        /// <summary>
        /// Five colours, one fewer than the six point columns, passed together with the grid to
        /// PainterUtil.UpdateBaseView.
        /// </summary>
        private Color[] _baseColors = new[]{ ColorBase, ColorMiddleBase, ColorMiddleSecond, ColorBase, ColorSecond };

        /// <summary>
        /// Spline times bounding the tapered ends. _endsTime0 is for the outer band; _endsTime1 and
        /// _endsTime2 are for the middle band and are also passed on for the shines.
        /// </summary>
        private float _endsTime0;

        private float _endsTime1;

        private float _endsTime2;

        private List<float> _shinesStartsTimes = new List<float>();

        private List<float> _shinesEndsTimes = new List<float>();

        private MeshUtil.MetaMesh _metaMesh;

        #endregion

        #region ctor

        public TracePainter(SplineCalculator splineCalculator)
        {
            _splineCalculator = splineCalculator;

            // Row count is 1 + 1/TimeStep: with 0.005 that is 201, one row per sample from t = 0
            // to t = 1.
            _basePoints = new Vector2[1 + (int)((1f / TimeStep)), 6];
            // Sprinkles are generated once, here, so their random layout stays the same across
            // every UpdateView.
            GeneratePowders();
        }

        #endregion

        #region API

        public void UpdateView(MeshUtil.MetaMesh metaMesh)
        {
            _metaMesh = metaMesh;

            var totalLength = _splineCalculator.GetTotalLength();
            var endsTime = EndsLength / (totalLength + TimeStep);
            UpdateBasePoints(endsTime);
            // Must run before UpdateBaseView, because the per-row callback OnBaseViewUpdatedAt
            // reads these two lists.
            PainterUtil.RecalculateShinesTimes(_splineCalculator, TimeStep, 75, _shinesStartsTimes, _shinesEndsTimes);
            UpdateBaseView();
        }


        #endregion

        #region Points

        private void UpdateBasePoints(float endsTime)
        {
            // Lengths along the curve are converted to spline time: 36 for the outer band's end
            // zone, and 15 and 15 + 25 = 40 bounding the middle band's zone. CalculateEndsFactor
            // turns t and these times into width factors.
            _endsTime0 = _splineCalculator.GetTimeFor(EndsLength);
            _endsTime1 = _splineCalculator.GetTimeFor(EndsSecondStart);
            _endsTime2 = _splineCalculator.GetTimeFor(EndsSecondStart + EndsSecondLength);

            var i = 0;
            for (float t = 0; t <= 1; t += TimeStep)
            {
                var endsFactor0 = PainterUtil.CalculateEndsFactor(t, _endsTime0, 0);
                var endsFactor1 = PainterUtil.CalculateEndsFactor(t, _endsTime2, _endsTime1);

                // The ripple is a function of arc length rather than t, so its wavelength along
                // the curve does not depend on how t maps to length.
                var middleInNormal = GetMiddleInNormal(_splineCalculator.GetLengthFor(t));

                // Columns from top to bottom are: outer top, middle top, middle bottom raised by
                // SecondThick, middle bottom, outer bottom raised by SecondThick, outer bottom. At
                // full width with zero ripple their offsets are 36, 25, -20, -25, -31, -36.
                _basePoints[i, 0] = _splineCalculator.GetSplinePoint(t, HalfThick * endsFactor0);
                _basePoints[i, 1] = _splineCalculator.GetSplinePoint(t, (MiddleHalfThick + middleInNormal) * endsFactor1);
                _basePoints[i, 2] = _splineCalculator.GetSplinePoint(t, (-MiddleHalfThick - middleInNormal + SecondThick) * endsFactor1);
                _basePoints[i, 3] = _splineCalculator.GetSplinePoint(t, (-MiddleHalfThick - middleInNormal) * endsFactor1);
                _basePoints[i, 4] = _splineCalculator.GetSplinePoint(t, (-HalfThick + SecondThick) * endsFactor0);
                _basePoints[i, 5] = _splineCalculator.GetSplinePoint(t, -HalfThick * endsFactor0);

                i++;
            }
        }

        /// <summary>
        /// Sine ripple of height MiddleBorderHeight repeating every MiddleBorderPeriod units. At x
        /// = 85/4 = 21.25 it peaks at 3, and at x = 85 it is back to 0.
        /// </summary>
        private float GetMiddleInNormal(float x)
        {
            var t = 2 * Mathf.PI * x / MiddleBorderPeriod;
            return MiddleBorderHeight * Mathf.Sin(t);
        }

        #endregion

        #region View

        private void UpdateBaseView()
        {
            PainterUtil.UpdateBaseView(_metaMesh, _basePoints, _baseColors, OnBaseViewUpdatedAt);
            // Sprinkles go into the same MetaMesh after the bands and their shines.
            _powders.ForEach(p => AddPowder(_metaMesh, p));
        }

        private void OnBaseViewUpdatedAt(int index)
        {
            // Maps the row index back to spline time: with 201 rows, index 100 gives t = 100/200 =
            // 0.5.
            var t = index * 1f / (_basePoints.GetLength(0) - 1);
            var middleInNormal = GetMiddleInNormal(_splineCalculator.GetLengthFor(t));

            // The shine offset carries the same ripple as the middle band. The middle band's end
            // times are passed in the same order used for its width factor.
            PainterUtil.AddShinesAt(
                _basePoints,
                index,
                _shinesStartsTimes,
                _shinesEndsTimes,
                _splineCalculator,
                _metaMesh,
                _endsTime2,
                _endsTime1,
                TimeStep,
                ShineInNormal + middleInNormal,
                ColorShine,
                ShineHalfThick);
        }

        #endregion

        #region Powders

        public static Color ColorBorder = ColorUtil.FromHex("008f51", 255);
        public static Color ColorMiddle = ColorUtil.FromHex("00a05a", 255);


        public static Color[] ColorsPowders = new[]
        {
            ColorUtil.FromHex("23d264", 255),
            ColorUtil.FromHex("e4592a", 255),
            ColorUtil.FromHex("46b1d4", 255),
            ColorUtil.FromHex("946d8d", 255),
            ColorUtil.FromHex("feee6e", 255)
        };

        public static float PowderThick = 4f;
        public static float PowderLength = 4f;

        private List<Powder> _powders = new List<Powder>();

        /// <summary>
        /// Creates fifty sprinkles spaced 12 length units apart, from 20 to 608. Each gets an
        /// integer normal offset in -12..11 (the int overload of Range excludes the maximum), an
        /// angle in 0..π and a random colour.
        /// </summary>
        private void GeneratePowders()
        {
            for (int i = 0; i < 50; ++i)
            {
                var position = new Vector2(20 + i * 12, UnityEngine.Random.Range(-12, 12));
                var startAngle = UnityEngine.Random.Range(0, Mathf.PI);
                var color = ColorsPowders[UnityEngine.Random.Range(0, ColorsPowders.Length)];
                var powder = new Powder(position, startAngle, color);
                _powders.Add(powder);
            }
        }

        /// <summary>
        /// Position.x is a length along the spline and Position.y an offset along the normal.
        /// Sprinkles within 50 units of either end are skipped: on a 300-unit curve only x from 56
        /// to 248 are drawn.
        /// </summary>
        private void AddPowder(MeshUtil.MetaMesh metaMesh, Powder powder)
        {
            if (powder.Position.x > 50f &&
                powder.Position.x < _splineCalculator.GetTotalLength() - 50f)
            {
                var angle = powder.StartAngle;
                // The two endpoints lie opposite each other at PowderLength from the centre, so
                // each sprinkle is an 8-unit line at its fixed angle.
                var dx0 = Mathf.Cos(angle) * PowderLength;
                var dy0 = Mathf.Sin(angle) * PowderLength;
                var dx1 = Mathf.Cos(angle + Mathf.PI) * PowderLength;
                var dy1 = Mathf.Sin(angle + Mathf.PI) * PowderLength;

                var splinePoint = _splineCalculator.GetSplinePoint(_splineCalculator.GetTimeFor(powder.Position.x), powder.Position.y);
                MeshUtil.AddLine(metaMesh, splinePoint + new Vector2(dx0, dy0), splinePoint + new Vector2(dx1, dy1), PowderThick, powder.Color);
            }
        }


        private class Powder
        {
            public Powder(Vector2 position, float startAngle, Color color)
            {
                Position = position;
                StartAngle = startAngle;
                Color = color;
            }

            public Vector2 Position { get; private set; }

            public float StartAngle { get; private set; }

            public Color Color { get; private set; }
        }

        #endregion
    }
}
