/*
 * Draws a scarf along a spline as a band with decorated stripes and swaying tails at both ends.
 * UpdateView samples the two edges of the band, computes the stripe intervals from the spline
 * length, builds the band with PainterUtil.UpdateBaseView and, through a per-row callback, adds
 * the wavy stripe pieces, then adds six tails at each end. UpdateAnimation starts a clock and
 * plays a sound on its first call. It then rebuilds the same static mesh every frame from the
 * cached edge points and stripe times, so only the tails move. UpdateView must therefore have run
 * before any animation frame.
 */
using Velterel.View.TracingConstants;
using Velterel.View.TracingManagers;
using Velterel.View.TracingUtils;
using Velterel.View.Utils;
using System.Collections.Generic;
using UnityEngine;
using Velterel.Service;

namespace Velterel.View.TracingPainters
{
    public class ScarfPainter : ISplinePainter
    {
        private SplineCalculator _splineCalculator;
        private Mesh _mesh;
        private Mesh _meshAnimated;

        /// <summary>
        /// Two columns per sample row: edge points at +BaseThickHalf and −BaseThickHalf from the
        /// spline.
        /// </summary>
        private Vector2[,] _basePoints;

        private Color[] _baseColors = new Color[]
        {
            TracingValues.Painters.ScarfPainter.ColorBase
        };

        /// <summary>
        /// These are intervals of the inner stripe colour. The two border lists below receive two
        /// entries per stripe, one for the leading border and one for the trailing border.
        /// </summary>
        private List<float> _stripesStartTimes = new List<float>();
        private List<float> _stripesEndTimes = new List<float>();

        private List<float> _stripesBordersStartTimes = new List<float>();
        private List<float> _stripesBordersEndTimes = new List<float>();

        private MeshUtil.MetaMesh _metaMesh;

        private bool _animationStarted;
        private float _animationStartTime;
        /// <summary>
        /// Seconds since the first animation frame. It drives the tail swing and stays 0 until
        /// UpdateAnimation has run.
        /// </summary>
        private float _animationTime;

        public ScarfPainter(SplineCalculator splineCalculator, Mesh mesh, Mesh meshAnimated)
        {
            _splineCalculator = splineCalculator;
            _mesh = mesh;
            _meshAnimated = meshAnimated;

            // The row count assumes t runs from 0 to 1 in TimeStep increments, so a TimeStep of
            // 0.05 gives 21 rows.
            _basePoints = new Vector2[1 + (int)(1.0f / TracingValues.Painters.ScarfPainter.TimeStep), 2];
        }

        #region ISplinePainter

        void ISplinePainter.UpdateView()
        {
            _mesh.Clear();
            // The animated mesh is only cleared here; the scarf and its tails are both written to
            // _mesh.
            _meshAnimated.Clear();
            _metaMesh = new MeshUtil.MetaMesh();

            UpdateBasePoints();
            UpdateBaseView();

            // Tails
            if (_splineCalculator.NumPoints > 1)
            {
                // Tails need a direction from a spline end into the band, so they are skipped when
                // the spline has only one point.
                AddTails();
            }

            MeshUtil.ApplyFor(_mesh, _metaMesh);
        }

        void ISplinePainter.UpdateAnimation()
        {
            ProcessAnimation();
        }

        #endregion // ISplinePainter

        #region Logic

        private void UpdateBasePoints()
        {
            int index = 0;
            float t = 0.0f;
            while (t <= 1.0f)
            {
                _basePoints[index, 0] = _splineCalculator.GetSplinePoint((float)t, TracingValues.Painters.ScarfPainter.BaseThickHalf);
                _basePoints[index, 1] = _splineCalculator.GetSplinePoint((float)t, -TracingValues.Painters.ScarfPainter.BaseThickHalf);

                index++;
                t += TracingValues.Painters.ScarfPainter.TimeStep;
            }
        }

        #region Base

        private void UpdateBaseView()
        {
            RecalculateStripesTimes();

            PainterUtil.UpdateBaseView(_metaMesh, _basePoints, _baseColors, OnBaseViewUpdatedAt);
        }

        private void OnBaseViewUpdatedAt(int index)
        {
            UpdateStripes(index);
        }

        #endregion // Base

        #region Tails

        private void AddTails()
        {
            // Each end's direction is taken from the end toward a point 0.01 inside, so the
            // tangent points into the scarf at both ends.
            AddTailsFor(0.0f, 0.01f);
            AddTailsFor(1.0f, 0.99f);
        }

        private void AddTailsFor(float t0, float t1)
        {
            Vector2 zero = _splineCalculator.GetSplinePoint(t0, 0.0f);
            Vector2 tangent = (_splineCalculator.GetSplinePoint(t1, 0.0f) - zero).normalized;
            Vector2 normal = new Vector2(-tangent.y, tangent.x);

            // Six tails span the width with their outer edges flush to the band. With
            // BaseThickHalf 0.5 and TailThick 0.1, the offsets are −0.45, −0.27, −0.09, 0.09, 0.27
            // and 0.45.
            for (int i = 0; i < 6; i++)
            {
                Vector2 pos = zero + normal * (-TracingValues.Painters.ScarfPainter.BaseThickHalf + TracingValues.Painters.ScarfPainter.TailThick * 0.5f + i * (TracingValues.Painters.ScarfPainter.BaseThickHalf * 2.0f - TracingValues.Painters.ScarfPainter.TailThick) / 5.0f);

                AddTail(pos, tangent, normal, i);
            }
        }

        private void AddTail(Vector2 zero, Vector2 tangent, Vector2 normal, int index)
        {
            // Outer tails by index are longer, growing from 0.7 to 0.95.
            float value1 = 0.7f + index * 0.05f;

            // The angle ping-pongs between −0.25 and 0.25 radians. Because index / 2 is integer
            // division, the speeds are 5, 5, 6, 6, 7 and 7, and index * 0.3 offsets each tail's
            // phase.
            float t = -0.25f + 0.5f * Mathf.PingPong(_animationTime * (5.0f + index / 2.0f) + index * 0.3f, 1.0f);

            float angle = t;
            // Subtracting the tangent points the tail outward from the band; at angle 0 it sticks
            // straight out, and the sine term swings it sideways.
            Vector2 pos = zero - tangent * value1 * Mathf.Cos(angle) + normal * value1 * Mathf.Sin(angle);

            MeshUtil.AddLine(_metaMesh, zero, pos, TracingValues.Painters.ScarfPainter.TailThick, TracingValues.Painters.ScarfPainter.ColorBase, true, 6);
        }

        #endregion // Tails

        #region Stripes

        private void RecalculateStripesTimes()
        {
            _stripesStartTimes.Clear();
            _stripesEndTimes.Clear();

            _stripesBordersStartTimes.Clear();
            _stripesBordersEndTimes.Clear();

            float length = _splineCalculator.GetTotalLength();
            // Stripes start at half a gap and repeat every StripesGap while the start stays half a
            // gap before the end. With gap 2 and length 7, they start at 1, 3 and 5.
            if (length > TracingValues.Painters.ScarfPainter.StripesGap)
            {
                for (float currentLength = TracingValues.Painters.ScarfPainter.StripesGap / 2.0f; currentLength <= length - TracingValues.Painters.ScarfPainter.StripesGap / 2.0f; currentLength += TracingValues.Painters.ScarfPainter.StripesGap)
                {
                    float startTime = _splineCalculator.GetTimeFor(currentLength);
                    float borderInTime = _splineCalculator.GetTimeFor(currentLength + TracingValues.Painters.ScarfPainter.StripesBorders);
                    float borderOutTime = _splineCalculator.GetTimeFor(currentLength + TracingValues.Painters.ScarfPainter.StripesWidth - TracingValues.Painters.ScarfPainter.StripesBorders);
                    float endTime = _splineCalculator.GetTimeFor(currentLength + TracingValues.Painters.ScarfPainter.StripesWidth);

                    // A stripe from s to s + StripesWidth is split into a border of StripesBorders
                    // at each end and an inner part between them.
                    _stripesStartTimes.Add(borderInTime);
                    _stripesEndTimes.Add(borderOutTime);

                    _stripesBordersStartTimes.Add(startTime);
                    _stripesBordersEndTimes.Add(borderInTime);

                    _stripesBordersStartTimes.Add(borderOutTime);
                    _stripesBordersEndTimes.Add(endTime);
                }
            }
        }

        private void UpdateStripes(int index)
        {
            // The wave depth is 0.1 divided by the spline's total length.
            float timeAmplitude = 0.1f / _splineCalculator.GetTotalLength();

            // This row and the previous one bound the slice [timePrev, time]; for row 0, timePrev
            // is negative.
            float time = (float)index / (_basePoints.GetLength(0) - 1);
            float timePrev = (float)(index - 1) / (_basePoints.GetLength(0) - 1);

            for (int i = 0; i < _stripesStartTimes.Count; i++)
            {
                // Every interval that overlaps the slice is clipped to it, so a stripe spanning
                // many rows is drawn piece by piece as the rows are visited.
                if (time >= _stripesStartTimes[i] && timePrev <= _stripesEndTimes[i])
                {
                    float currentPrevTime = timePrev < _stripesStartTimes[i] ? _stripesStartTimes[i] : timePrev;
                    float currentTime = time > _stripesEndTimes[i] ? _stripesEndTimes[i] : time;

                    AddStripePart(currentTime, currentPrevTime, timeAmplitude, TracingValues.Painters.ScarfPainter.ColorSecond);
                }
            }

            for (int i = 0; i < _stripesBordersStartTimes.Count; i++)
            {
                if (time >= _stripesBordersStartTimes[i] && timePrev <= _stripesBordersEndTimes[i])
                {
                    float currentPrevTime = timePrev < _stripesBordersStartTimes[i] ? _stripesBordersStartTimes[i] : timePrev;
                    float currentTime = time > _stripesBordersEndTimes[i] ? _stripesBordersEndTimes[i] : time;

                    AddStripePart(currentTime, currentPrevTime, timeAmplitude, TracingValues.Painters.ScarfPainter.ColorBorders);
                }
            }
        }

        private void AddStripePart(float time, float timePrev, float timeAmplitude, Color color)
        {
            // Despite its name, timeStep is the full band width; timeStep * 0.1 * i moves a tenth
            // of the width per step, from −BaseThickHalf to +BaseThickHalf at i = 10.
            float timeStep = TracingValues.Painters.ScarfPainter.BaseThickHalf * 2.0f;

            Vector2 zero0 = _splineCalculator.GetSplinePoint(timePrev, -TracingValues.Painters.ScarfPainter.BaseThickHalf);
            Vector2 zero = _splineCalculator.GetSplinePoint(time, -TracingValues.Painters.ScarfPainter.BaseThickHalf);

            int count = 10;
            for (int i = 1; i <= count; i++)
            {
                // Each strip across the width is shifted back in time by amp·(1 − cos 0.7i). This
                // is about 0.24 amp at i = 1, peaks near 1.94 amp around i = 4, and drops to about
                // 0 at i = 9, which bends the stripe into a wave.
                float additionalTime = timeAmplitude * (1 - Mathf.Cos(i * 0.7f));

                float timeCurrPrev = timePrev - additionalTime;
                float timeCurr = time - additionalTime;

                Vector2 pos0 = _splineCalculator.GetSplinePoint(timeCurrPrev, timeStep * 0.1f * i - TracingValues.Painters.ScarfPainter.BaseThickHalf);
                Vector2 pos = _splineCalculator.GetSplinePoint(timeCurr, timeStep * 0.1f * i - TracingValues.Painters.ScarfPainter.BaseThickHalf);

                // One quad joins the previous across-offset to the current one on both slice ends.
                MeshUtil.AddTetragon(_metaMesh, zero0, pos0, pos, zero, color);

                // The current edge becomes the inner edge of the next strip, so the ten quads tile
                // the width without gaps.
                zero0 = pos0;
                zero = pos;
            }
        }

        #endregion // Stripes

        #region Animation

        private void ProcessAnimation()
        {
            ProcessAnimationStartState();

            // The time is set before the tails are built, so they sway each frame.
            _animationTime = Time.time - _animationStartTime;

            _mesh.Clear();
            _metaMesh = new MeshUtil.MetaMesh();

            // The cached edge points and stripe times from the last UpdateView are reused here;
            // neither is recomputed per frame.
            PainterUtil.UpdateBaseView(_metaMesh, _basePoints, _baseColors, OnBaseViewUpdatedAt);

            // Tails
            AddTails();

            MeshUtil.ApplyFor(_mesh, _metaMesh);
        }

        private void ProcessAnimationStartState()
        {
            if (!_animationStarted)
            {
                SoundService.PlaySound(string.Format("sfx_sfx_tracing_{0}_finish", TracePainter.Type.Scarf.ToString().ToLower()), SoundService.SoundType.SFX, 2, false);

                _animationStartTime = Time.time;
                _animationStarted = true;
            }
        }

        #endregion // Animation

        #endregion // Logic
    }
}
