/*
 * Builds the mesh for a zebra-styled tracing stroke along a spline. The stroke is a three-band
 * ribbon (border, base, border) whose width tapers to zero at both ends, with slanted stripes
 * alternating on its two edges and curled tail strokes at each end. UpdateView samples the spline
 * into a grid of edge points and computes stripe parameter ranges. It then lets
 * PainterUtil.UpdateBaseView emit the bands while calling back per segment to add stripe pieces,
 * all collected in one MetaMesh that is applied to the main mesh. UpdateAnimation reuses the
 * points and stripe ranges from the last UpdateView, so UpdateView must run first; it rebuilds the
 * mesh each frame with pulsing tails and plays a finish sound once.
 */
using System.Collections.Generic;
using Velterel.Service;
using Velterel.View.TracingConstants;
using Velterel.View.TracingManagers;
using Velterel.View.TracingUtils;
using Velterel.View.Utils;
using UnityEngine;
using static Velterel.Service.SoundService;

namespace Velterel.View.TracingPainters
{
    public class ZebraPainter : ISplinePainter
    {
        /// <summary>
        /// Three colors for the three bands between the four offset lines in each _basePoints row;
        /// PainterUtil.UpdateBaseView pairs color c with columns c and c+1, so columns must equal
        /// colors plus one.
        /// </summary>
        private readonly Color[] _baseColors =
        {
            TracingValues.Painters.ZebraPainter.ColorBorders, TracingValues.Painters.ZebraPainter.ColorBase,
            TracingValues.Painters.ZebraPainter.ColorBorders
        };
        /// <summary>
        /// Spline parameters for stripe set 1, drawn on the bottom edge; index i in the three set-1
        /// lists describes the same stripe.
        /// </summary>
        private List<float> _stripesStartTimes1 = new List<float>();
        private List<float> _stripesZeroStartTimes1 = new List<float>();
        private List<float> _stripesEndTimes1 = new List<float>();
        private SplineCalculator _splineCalculator;
        private Mesh _mesh;
        private Mesh _meshAnimated;
        /// <summary>
        /// Rows are samples along the spline at TimeStep intervals; columns are the outer and inner
        /// offsets of one edge, then the inner and outer offsets of the other edge.
        /// </summary>
        private Vector2[,] _basePoints;
        private MeshUtil.MetaMesh _metaMesh;
        /// <summary>
        /// Spline parameter at which the end taper reaches full width; it is passed to
        /// PainterUtil.CalculateEndsFactor everywhere in this painter.
        /// </summary>
        private float _endsTime;
        private bool _animationStarted;
        public float _animationStartTime;
        /// <summary>
        /// Second stripe set, shifted by half a gap and drawn mirrored on the opposite edge.
        /// </summary>
        private List<float> _stripesStartTimes2 = new List<float>();
        private List<float> _stripesZeroStartTimes2 = new List<float>();
        private List<float> _stripesEndTimes2 = new List<float>();
        /// <summary>
        /// Narrows the stripes when above zero, because their depth across the ribbon is scaled by
        /// 1 - 0.6 * factor.
        /// </summary>
        private float _stripesFactor;
        private Color _colorStripe = TracingValues.Painters.ZebraPainter.ColorSecond;

        public ZebraPainter(SplineCalculator splineCalculator, Mesh mesh, Mesh meshAnimated)
        {
            _splineCalculator = splineCalculator;
            _mesh = mesh;
            _meshAnimated = meshAnimated;
            // One row per step from 0 to 1 inclusive; for example, a TimeStep of 0.01 gives 101
            // rows of four points.
            _basePoints =
                new Vector2[1 + (int) (1f / TracingValues.Painters.ZebraPainter.TimeStep), 4];
        }

        void ISplinePainter.UpdateView()
        {
            _endsTime = _splineCalculator.GetTimeFor(TracingValues.Painters.ZebraPainter.EndsLength);
            _mesh.Clear();
            _meshAnimated.Clear();
            // A fresh MetaMesh per rebuild keeps the previous geometry from being carried into the
            // new mesh.
            _metaMesh = new MeshUtil.MetaMesh();

            UpdateBasePoints();
            UpdateBaseView();

            // Tails need a direction taken from two spline samples, so they are skipped for a
            // single-point spline.
            if (_splineCalculator.NumPoints > 1)
            {
                AddTails();
            }

            MeshUtil.ApplyFor(_mesh, _metaMesh);
        }

        void ISplinePainter.UpdateAnimation() => ProcessAnimation();

        /// <summary>
        /// Fills each row with four points offset along the spline normal, at ±BaseThickHalf and
        /// ±(BaseThickHalf - BordersThick). Every offset is multiplied by the ends factor, so the
        /// ribbon narrows to a point at both ends.
        /// </summary>
        private void UpdateBasePoints()
        {
            var index = 0;
            var time = 0f;
            while (time <= 1f)
            {
                var endsFactor = PainterUtil.CalculateEndsFactor(time, _endsTime);
                _basePoints[index, 0] = _splineCalculator.GetSplinePoint(
                    time, TracingValues.Painters.ZebraPainter.BaseThickHalf * endsFactor);
                _basePoints[index, 1] = _splineCalculator.GetSplinePoint(
                    time, (TracingValues.Painters.ZebraPainter.BaseThickHalf -
                           TracingValues.Painters.ZebraPainter.BordersThick) * endsFactor);
                _basePoints[index, 2] = _splineCalculator.GetSplinePoint(
                    time, (-TracingValues.Painters.ZebraPainter.BaseThickHalf +
                           TracingValues.Painters.ZebraPainter.BordersThick) * endsFactor);
                _basePoints[index, 3] = _splineCalculator.GetSplinePoint(
                    time, -TracingValues.Painters.ZebraPainter.BaseThickHalf * endsFactor);
                index++;
                time += TracingValues.Painters.ZebraPainter.TimeStep;
            }
        }

        private void UpdateBaseView()
        {
            // Stripe ranges must be ready before UpdateBaseView runs, because its per-segment
            // callback reads them.
            RecalculateStripesTimes();
            PainterUtil.UpdateBaseView(_metaMesh, _basePoints, _baseColors,  OnBaseViewUpdatedAt);
        }

        /// <summary>
        /// Called by PainterUtil.UpdateBaseView after each segment's bands are added, so the stripe
        /// quads are layered after the base.
        /// </summary>
        private void OnBaseViewUpdatedAt(int index) => UpdateStripes(index);

        /// <summary>
        /// scale enlarges the tail strokes; ProcessAnimation passes values between 1 and 1.5.
        /// </summary>
        private void AddTails(float scale = 1f)
        {
            AddTailsFor(0f, 0.01f, scale);
            AddTailsFor(1f, 0.99f, scale);
        }

        /// <summary>
        /// Draws three curled strokes at spline end t0. The unit vector end points from that tip
        /// toward t1 just inside the spline, so subtracting it reaches beyond the tip. The normal
        /// spreads the strokes sideways, with one stroke on one side and two on the other.
        /// </summary>
        private void AddTailsFor(float t0, float t1, float scale = 1f)
        {
            var start = _splineCalculator.GetSplinePoint(t0, 0f);
            var end = (_splineCalculator.GetSplinePoint(t1, 0f) - start).normalized;
            var normal = new Vector2(-end.y, end.x);

            AddTail(start, start + (normal * 0.3f - end * 0.3f) * scale, start + normal * 0.3f * scale);
            AddTail(start, start + (-normal * 0.2f - end * 0.6f) * scale, start + -normal * 0.2f * scale);
            AddTail(start, start + (-normal * 0.4f - end * 0.3f) * scale, start + -normal * 0.4f * scale);
        }

        /// <summary>
        /// Traces a quarter ellipse around zero from start to end in line pieces, using point =
        /// zero + v0·cos(a) + v1·sin(a) with a stepping by π/8 up to π/2. Thus i = 0 lands on start
        /// and i = 4 lands on end.
        /// </summary>
        private void AddTail(Vector2 start, Vector2 end, Vector2 zero)
        {
            var v0 = start - zero;
            var v1 = end - zero;

            var prev = start;
            for (var i = 0; i < 5; i++)
            {
                var t = Mathf.Sin(Mathf.PI / 8 * i);
                var tr = Mathf.Cos(Mathf.PI / 8 * i);
                var cur = zero + v0 * tr + v1 * t;
                MeshUtil.AddLine(_metaMesh, prev, cur, TracingValues.Painters.ZebraPainter.BordersThick,
                    TracingValues.Painters.ZebraPainter.ColorBase, true, 6);
                prev = cur;
            }
        }

        /// <summary>
        /// Places stripe centers by arc length and converts them to spline parameters. Set 1 sits
        /// at every multiple of StripesGap and set 2 is shifted by half a gap; both stop half a gap
        /// before the end. For example, a gap of 1 and a length of 3 give set 1 centers at 1 and 2,
        /// and set 2 centers at 0.5, 1.5 and 2.5. Each stripe spans ±StripesHalfLength·scale around
        /// its center, plus a lead-in point 1.5 half-lengths before the center that shapes the
        /// slant. No stripes are produced when the spline is no longer than one gap.
        /// </summary>
        private void RecalculateStripesTimes(float scale = 1f)
        {
            _stripesEndTimes1.Clear();
            _stripesStartTimes1.Clear();
            _stripesZeroStartTimes1.Clear();

            _stripesEndTimes2.Clear();
            _stripesStartTimes2.Clear();
            _stripesZeroStartTimes2.Clear();

            var totalLength = _splineCalculator.GetTotalLength();
            if (totalLength > TracingValues.Painters.ZebraPainter.StripesGap)
            {
                for (var stripe = TracingValues.Painters.ZebraPainter.StripesGap;
                    stripe <= totalLength - TracingValues.Painters.ZebraPainter.StripesGap * 0.5f;
                    stripe += TracingValues.Painters.ZebraPainter.StripesGap)
                {
                    _stripesEndTimes1.Add(
                        _splineCalculator.GetTimeFor(stripe + TracingValues.Painters.ZebraPainter.StripesHalfLength * scale));
                    _stripesStartTimes1.Add(
                        _splineCalculator.GetTimeFor(stripe - TracingValues.Painters.ZebraPainter.StripesHalfLength * scale));
                    _stripesZeroStartTimes1.Add(_splineCalculator.GetTimeFor(stripe - 1.5f *
                        TracingValues.Painters.ZebraPainter.StripesHalfLength * scale));
                }

                for (var stripe = TracingValues.Painters.ZebraPainter.StripesGap / 2;
                    stripe <= totalLength - TracingValues.Painters.ZebraPainter.StripesGap * 0.5f;
                    stripe += TracingValues.Painters.ZebraPainter.StripesGap)
                {
                    _stripesEndTimes2.Add(
                        _splineCalculator.GetTimeFor(stripe + TracingValues.Painters.ZebraPainter.StripesHalfLength * scale));
                    _stripesStartTimes2.Add(
                        _splineCalculator.GetTimeFor(stripe - TracingValues.Painters.ZebraPainter.StripesHalfLength * scale));
                    _stripesZeroStartTimes2.Add(_splineCalculator.GetTimeFor(stripe - 1.5f *
                        TracingValues.Painters.ZebraPainter.StripesHalfLength * scale));
                }
            }
        }

        private void UpdateStripes(int index)
        {
            // Treats index as the current sample and index - 1 as the previous one. A stripe piece
            // is added only when that whole step lies inside a stripe's start-to-end range.
            var time = index * 1f / (_basePoints.GetLength(0) - 1);
            var timePrev = (index - 1) * 1f / (_basePoints.GetLength(0) - 1);

            for (var i = 0; i < _stripesEndTimes1.Count; i++)
            {
                if (timePrev >= _stripesStartTimes1[i]
                    && time <= _stripesEndTimes1[i])
                {
                    AddStripePart(time, timePrev, _stripesStartTimes1[i], _stripesEndTimes1[i],
                        _stripesZeroStartTimes1[i]);
                }
            }
            for (var i = 0; i < _stripesEndTimes2.Count; i++)
            {
                if (timePrev >= _stripesStartTimes2[i]
                    && time <= _stripesEndTimes2[i])
                {
                    AddStripePart(time, timePrev, _stripesStartTimes2[i], _stripesEndTimes2[i],
                        _stripesZeroStartTimes2[i], false);
                }
            }
        }

        /// <summary>
        /// Builds one slanted stripe piece for the step from timePrev to time. It starts with a
        /// thin quad along the ribbon edge, then stacks eight more quads toward the other edge,
        /// each row pulled back along the spline. Because maxLength cancels, the pull for row i is
        /// (timePrev - prevProgressTime)·i²/100, so row 8 sits 64% of the way back and the slant
        /// curves. Setting isBottom to false mirrors the offsets to the other edge.
        /// </summary>
        private void AddStripePart(float time, float timePrev, float stripeStartTime, float stripeEndTime, 
            float stripeZeroStartTime, bool isBottom = true)
        {
            var diffZero = stripeStartTime - stripeZeroStartTime;
            var bottom = isBottom ? 1 : -1;
            var startTime = stripeStartTime - diffZero;
            var progressTime = stripeStartTime - diffZero * 0.8f;
            // The progress point moves linearly from the lead-in time toward a point 20% of the
            // way to the stripe start, as the step moves from stripe start to stripe end. For
            // example, with start 0.3, lead-in 0.28 and end 0.32, the progress point runs from
            // 0.28 to 0.284, and a step ending at 0.31 gives 0.282.
            var prevProgressTime = startTime + (progressTime - startTime) *
                                   (timePrev - stripeStartTime) / (stripeEndTime - stripeStartTime);
            var progressTimeCurrent = startTime + (progressTime - startTime) *
                                   (time - stripeStartTime) / (stripeEndTime - stripeStartTime);

            // With _stripesFactor at 0, the stripe rows reach across 0.8 of the full width, so
            // their offsets run from -BaseThickHalf to 0.6·BaseThickHalf.
            var thick = TracingValues.Painters.ZebraPainter.BaseThickHalf *2f * (1f - _stripesFactor * 0.6f);
            var maxLength = thick * thick;

            var speed = (timePrev - prevProgressTime) / maxLength;
            var speedCurrent = (time - progressTimeCurrent) / maxLength;

            var endsFactorPrev = PainterUtil.CalculateEndsFactor(timePrev, _endsTime);
            var endsFactorCurrent = PainterUtil.CalculateEndsFactor(time, _endsTime);
            var v0 = _splineCalculator.GetSplinePoint(timePrev, -TracingValues.Painters.ZebraPainter.BaseThickHalf * bottom * endsFactorPrev);
            var v1 = _splineCalculator.GetSplinePoint(timePrev, (-TracingValues.Painters.ZebraPainter.BaseThickHalf + thick * 0.1f) * bottom *
                                                                endsFactorPrev);
            var v2 = _splineCalculator.GetSplinePoint(time, (-TracingValues.Painters.ZebraPainter.BaseThickHalf + thick * 0.1f) * bottom *
                                                            endsFactorCurrent);
            var v3 = _splineCalculator.GetSplinePoint(time, -TracingValues.Painters.ZebraPainter.BaseThickHalf * bottom * endsFactorCurrent);
            // The vertex order swaps with the side, so the mirrored quads keep the same winding.
            MeshUtil.AddTetragon(_metaMesh, isBottom ? v0 : v1, isBottom ? v1 :v0, 
                isBottom ? v2 : v3, isBottom ? v3 : v2,
                _colorStripe);

            for (var i = 1; i <= 8; i++)
            {
                var newT1 = timePrev - speed * maxLength * i * i * 0.01f;
                var newT2 = time - speedCurrent * maxLength * i * i * 0.01f;
                var newEndsFactorPrev = PainterUtil.CalculateEndsFactor(newT1, _endsTime);
                var newEndsFactorCurrent = PainterUtil.CalculateEndsFactor(newT2, _endsTime);
                v1 = _splineCalculator.GetSplinePoint(newT1, newEndsFactorPrev *
                                                              ((thick * 0.1f * i - TracingValues.Painters.ZebraPainter.BaseThickHalf) *
                                                               bottom));
                v2 = _splineCalculator.GetSplinePoint(newT2,
                    newEndsFactorCurrent *
                    ((thick * 0.1f * i - TracingValues.Painters.ZebraPainter.BaseThickHalf) * bottom));
                MeshUtil.AddTetragon(_metaMesh, isBottom ? v0 : v1, isBottom ? v1 :v0, 
                    isBottom ? v2 : v3, isBottom ? v3 : v2,
                    _colorStripe);
                // Each row's far edge becomes the next row's near edge, so the rows join without
                // gaps.
                v0 = v1;
                v3 = v2;
            }
        }

        /// <summary>
        /// Rebuilds only the main mesh from the stored _basePoints and stripe ranges. PingPong
        /// makes value rise from 0 to 1 and fall back over each two seconds, so the tails grow and
        /// shrink between scale 1 and 1.5.
        /// </summary>
        private void ProcessAnimation()
        {
            ProcessAnimationStartState();

            var time = Time.time - _animationStartTime;
            var value = Mathf.PingPong(time * 1f, 1f);
            _stripesFactor = 0f;
            _mesh.Clear();
            _metaMesh = new MeshUtil.MetaMesh();

            PainterUtil.UpdateBaseView(_metaMesh, _basePoints, _baseColors, OnBaseViewUpdatedAt);

            AddTails(1f + value * 0.5f);

            MeshUtil.ApplyFor(_mesh, _metaMesh);
        }

        private void ProcessAnimationStartState()
        {
            // Runs once per painter instance. It plays the zebra finish sound, whose name is built
            // from the lowercased enum name "zebra", and records the time that the animation clock
            // measures from.
            if (!_animationStarted)
            {
                SoundService.PlaySound(
                    string.Format("sfx_sfx_tracing_{0}_finish", TracePainter.Type.Zebra.ToString().ToLower())
                    , SoundType.SFX);
                _animationStartTime = Time.time;
                _animationStarted = true;
            }
        }
    }
}
