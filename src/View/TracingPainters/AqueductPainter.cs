/*
 * Draws the trace as a striped band along the spline with bridge shapes across it, and animates it
 * by swelling the band in a bump that travels from the start to the end. UpdateView rebuilds
 * everything: it clears both meshes, samples three edge rows into _basePoints, recomputes the
 * shine and bridge times, builds the geometry into a fresh MetaMesh and writes it into _mesh.
 * UpdateAnimation moves the bump, then resamples and redraws the band and bridges into _mesh. It
 * reuses the shine and bridge times from the last UpdateView, so UpdateView has to run first.
 * _meshAnimated is emptied and left empty.
 */
using System.Collections.Generic;
using Velterel.Service;
using Velterel.View.TracingConstants;
using Velterel.View.TracingManagers;
using Velterel.View.TracingUtils;
using Velterel.View.Utils;
using UnityEngine;
using TracingValues = Velterel.View.TracingConstants.TracingValues.Painters.AqueductPainter;


namespace Velterel.View.TracingPainters
{
    public class AqueductPainter : ISplinePainter
    {

        #region Private fields

        // ==========================================================

        private readonly Color[] _baseColors = {TracingValues.ColorBase, TracingValues.ColorSecond};
        private SplineCalculator _splineCalculator;
        private readonly List<float> _shinesStartsTimes = new List<float>();
        private readonly List<float> _shinesEndsTimes = new List<float>();
        /// <summary>
        /// Spline time one half-width past each bridge centre. Together with _bridgesCentralTimes
        /// it gives each bridge's half-width in time for BridgeFactorFor.
        /// </summary>
        private readonly List<float> _bridgesEndsTimes = new List<float>();
        private readonly List<float> _bridgesCentralTimes = new List<float>();
        private Mesh _mesh;
        private Mesh _meshAnimated;
        private Vector2[,] _basePoints;
        private MeshUtil.MetaMesh _metaMesh;
        /// <summary>
        /// Spline time of the bump centre. The start value of -0.5 with a 0.15 bump length keeps
        /// every sample in [0, 1] at least 0.5 away, so ScaleFor returns 1 until the animation
        /// runs.
        /// </summary>
        private float _timeBubble = 0f - 0.5f;
        /// <summary>
        /// Half-width of the bump in spline time. It is reset on every animation frame to match 1.5
        /// length units.
        /// </summary>
        private float _bubbleTimeLength = 0.15f;
        private bool _animationStarted = false;
        public float _animationStartTime;

        #endregion

        // ==========================================================

        #region Constructor

        public AqueductPainter(SplineCalculator splineCalculator, Mesh mesh, Mesh meshAnimated)
        {
            _splineCalculator = splineCalculator;
            _mesh = mesh;
            _meshAnimated = meshAnimated;
            // One row per sample time from 0 to 1 in steps of TimeStep, with three points per row.
            // For example, a TimeStep of 0.05 gives 21 rows.
            _basePoints = new Vector2[1 + (int) (1f / TracingValues.TimeStep), 3];
        }

        #endregion

        // ==========================================================

        #region in / out

        void ISplinePainter.UpdateView()
        {
            _mesh.Clear();
            _meshAnimated.Clear();
            // A fresh MetaMesh for each build, so geometry from the previous build is not appended
            // a second time.
            _metaMesh = new MeshUtil.MetaMesh();

            UpdateBasePoints();
            PainterUtil.RecalculateShinesTimes(_splineCalculator, TracingValues.TimeStep, 0.3f, _shinesStartsTimes,
                _shinesEndsTimes);
            // Must run before UpdateBaseView, which places the bridges at these times.
            RecalculateBridgesTimes();
            UpdateBaseView();

            MeshUtil.ApplyFor(_mesh, _metaMesh);
        }

        void ISplinePainter.UpdateAnimation()
        {
            ProcessAnimation();
        }

        #endregion

        // ==========================================================

        #region Inner methods

        // Base
        // ==============================

        private void UpdateBasePoints()
        {
            var i = 0;
            // Samples at 0, TimeStep, 2·TimeStep and so on up to 1. Each row holds the
            // +BaseThickHalf edge, a stripe line SecondThick in from the far edge, and the
            // -BaseThickHalf edge, all widened by ScaleFor.
            for (var time = 0f; time <= 1f; time += TracingValues.TimeStep)
            {
                var scale = ScaleFor(time);

                _basePoints[i, 0] = _splineCalculator.GetSplinePoint(time, scale * TracingValues.BaseThickHalf);
                _basePoints[i, 1] = _splineCalculator.GetSplinePoint(time,
                    scale * (-TracingValues.BaseThickHalf + TracingValues.SecondThick));
                _basePoints[i, 2] = _splineCalculator.GetSplinePoint(time, scale * -TracingValues.BaseThickHalf);
                i++;
            }
        }

        private void UpdateBaseView()
        {
            // With fewer than two spline points nothing is drawn, bridges included.
            if (_splineCalculator.NumPoints > 1)
            {
                PainterUtil.UpdateBaseView(_metaMesh, _basePoints, _baseColors, OnBaseViewUpdatedAt);
                AddBridges();
            }
        }

        private void OnBaseViewUpdatedAt(int index)
        {
            // Shines are added row by row while the band is built, using an ends time of 0 and a
            // scale of 1.
            PainterUtil.AddShinesAt(_basePoints, index, _shinesStartsTimes, _shinesEndsTimes, _splineCalculator,
                _metaMesh, 0,
                0, TracingValues.TimeStep, TracingValues.ShineInNormal, TracingValues.ColorShine,
                TracingValues.ShineHalfThick, 1f);
        }

        // Bridges
        // ==============================

        private void RecalculateBridgesTimes()
        {
            // Clearing first stops repeated UpdateView calls from piling up duplicate bridges.
            _bridgesCentralTimes.Clear();
            _bridgesEndsTimes.Clear();

            var length = _splineCalculator.GetTotalLength();
            var gapFromBegin = TracingValues.BridgesGap;
            // Bridges are placed every BridgesGap along the length, stopping five half-widths
            // short of the end. For example, length 10, gap 2 and half-width 0.3 give a limit of
            // 8.5 and centres at 2, 4, 6 and 8.
            while (gapFromBegin <= length - TracingValues.BridgeHalfWidth * 5f)
            {
                _bridgesCentralTimes.Add(_splineCalculator.GetTimeFor(gapFromBegin));
                _bridgesEndsTimes.Add(_splineCalculator.GetTimeFor(gapFromBegin + TracingValues.BridgeHalfWidth));
                gapFromBegin += TracingValues.BridgesGap;
            }
        }

        private void AddBridges()
        {
            for (var i = 0; i < _bridgesEndsTimes.Count; i++)
            {
                AddBridge(_bridgesCentralTimes[i]);
            }

            // Besides the spaced bridges, one is always drawn at each end of the spline.
            AddBridge(0f);
            AddBridge(1f);
        }

        private void AddBridge(float time)
        {
            var scale = 1f;
            var R = TracingValues.Radius;
            var width = TracingValues.BridgeHalfWidth;
            var height = TracingValues.BridgeHalfCentral;
            var p0 = _splineCalculator.GetSplinePoint(time, 0f);
            var p1 = _splineCalculator.GetSplinePoint(time, TracingValues.BaseThickHalf * scale);
            var p2 = _splineCalculator.GetSplinePoint(time, -TracingValues.BaseThickHalf * scale);
            var p3 = _splineCalculator.GetSplinePoint(time, TracingValues.BridgeHalfHeight * scale);
            var p4 = _splineCalculator.GetSplinePoint(time, -TracingValues.BridgeHalfHeight * scale);
            var p5 = (p2 + p4) / 2f;
            // tangent points across the band from p2 to p1. normal is perpendicular to it and runs
            // along the spline, so the bridge widths below are measured along the path.
            var tangent = (p1 - p2).normalized * scale;
            var normal = new Vector2(tangent.y, -tangent.x);

            // Three bars across the band, at the centre line and at both edges. Each bar spans
            // 2·(width - R) along the path and has thickness 2R.
            MeshUtil.AddLine(_metaMesh, p0 - (width - R) * normal, p0 + (width - R) * normal, R * 2f * scale,
                TracingValues.ColorSecond, true,
                5);
            MeshUtil.AddLine(_metaMesh, p1 - (width - R) * normal, p1 + (width - R) * normal, R * 2f * scale,
                TracingValues.ColorSecond, true, 5);
            MeshUtil.AddLine(_metaMesh, p2 - (width - R) * normal, p2 + (width - R) * normal, R * 2f * scale,
                TracingValues.ColorSecond, true,
                5);
            // Draws a body from p3 to p4 in the base colour with rounded sides. The same shape is
            // repeated in the bridge colour from p3 to p5, the midpoint of p2 and p4. Then come a
            // thin centre line and two L-shaped shine strokes on either side near p3.
            MeshUtil.AddLine(_metaMesh, p3, p4, 2f * (height - R) * scale, TracingValues.ColorBase, false, 12);
            MeshUtil.AddLineHalfRounded(_metaMesh, p4 + normal * (-height + R * 0.5f) + tangent * R, p3 + normal *
                (-height + R * 0.5f) - tangent * R, R * scale, TracingValues.ColorBase, 5);
            MeshUtil.AddLineHalfRounded(_metaMesh, p3 - normal * (-height + R * 0.5f) - tangent * R, p4 - normal *
                (-height + R * 0.5f) + tangent * R, R * scale, TracingValues.ColorBase, 5);
            MeshUtil.AddLine(_metaMesh, p3, p5, 2f * (height - R) * scale, TracingValues.ColorBridge, false, 12);
            MeshUtil.AddLineHalfRounded(_metaMesh, p5 + normal * (-height + R * 0.5f) + tangent * R, p3 + normal *
                (-height + R * 0.5f) - tangent * R, R * scale, TracingValues.ColorBridge, 5);
            MeshUtil.AddLineHalfRounded(_metaMesh, p3 - normal * (-height + R * 0.5f) - tangent * R, p5 - normal *
                (-height + R * 0.5f) + tangent * R, R * scale, TracingValues.ColorBridge, 5);
            MeshUtil.AddLine(_metaMesh, p3, p4, R * 0.4f * scale, TracingValues.ColorSecond, false, 12);
            MeshUtil.AddLine(_metaMesh, p3 - tangent * 0.15f - normal * 0.25f, p3 - tangent * 0.15f - normal * 0.15f,
                TracingValues.ShineHalfThick * 2f * scale, TracingValues.ColorBridgeShine, true, 5);
            MeshUtil.AddLine(_metaMesh, p3 - tangent * 0.15f - normal * 0.25f, p3 - tangent * 0.25f - normal * 0.25f,
                TracingValues.ShineHalfThick * 2f * scale, TracingValues.ColorBridgeShine, true, 5);

            MeshUtil.AddLine(_metaMesh, p3 - tangent * 0.15f + normal * 0.25f, p3 - tangent * 0.15f + normal * 0.15f,
                TracingValues.ShineHalfThick * 2f * scale, TracingValues.ColorBridgeShine, true, 5);
            MeshUtil.AddLine(_metaMesh, p3 - tangent * 0.15f + normal * 0.25f, p3 - tangent * 0.25f + normal * 0.25f,
                TracingValues.ShineHalfThick * 2f * scale, TracingValues.ColorBridgeShine, true, 5);
        }

        // Animation
        // ==============================

        private float ScaleFor(float time)
        {
            // Samples farther than _bubbleTimeLength from the bump centre keep a scale of 1.
            var distanceFromExpansion = Mathf.Abs(time - _timeBubble);
            if (distanceFromExpansion >= _bubbleTimeLength)
            {
                return 1f;
            }

            var normalizedExpansion = distanceFromExpansion / _bubbleTimeLength;
            // The swelling falls off quadratically, from 1.8 at the centre to 1 at the bump's rim.
            // For example, halfway out it is 1.8 - 0.25·0.8 = 1.6.
            var sideFactor = 1.8f - normalizedExpansion * normalizedExpansion * 0.8f;
            var additiveFactor = sideFactor - 1f;
            // The extra width is damped near bridges and near the ends, so the scale ranges from 1
            // to 1.8.
            var mutliplierFactor = BridgeFactorFor(time);
            return 1f + additiveFactor * mutliplierFactor;
        }

        private float BridgeFactorFor(float time)
        {
            // A starting distance of 1 and a width of 0.05 are the values used when there are no
            // bridges.
            var distance = 1f;
            var width = 0.05f;
            for (var i = 0; i < _bridgesCentralTimes.Count; i++)
            {
                distance = Mathf.Min(Mathf.Abs(time - _bridgesCentralTimes[i]), distance);
                width = Mathf.Max(_bridgesEndsTimes[i] - _bridgesCentralTimes[i], width);
            }

            // The spline ends count like bridges, matching the end bridges that AddBridges draws.
            distance = Mathf.Min(time, distance);
            distance = Mathf.Min(1f - time, distance);
            // Returns 0 within half a bridge half-width of a bridge and 1 from three half-widths
            // on. For example, width 0.05 gives 0 up to 0.025, 0.5 at 0.0875 and 1 from 0.15.
            return Mathf.InverseLerp(width * 0.5f, width * 3f, distance);
        }

        private void ProcessAnimation()
        {
            ProcessAnimationStartState();
            
            var passedTime = Time.time - _animationStartTime;
            // One pass every two seconds, measured from the first animation frame.
            var timeNormalized = Mathf.Repeat(passedTime * 0.5f, 1f);
            // 1.5 length units expressed as spline time, for example 0.15 for a total length of
            // 10.
            _bubbleTimeLength = 1.5f / _splineCalculator.GetTotalLength();
            // Keeps the whole bump inside the spline: its centre runs from b/2 to 1 - b/2, for
            // example from 0.075 to 0.925 when b is 0.15.
            _timeBubble = _bubbleTimeLength / 2f + (1f - _bubbleTimeLength) * timeNormalized;

            // Only the static mesh is rebuilt, and the shine and bridge times are not recomputed
            // here.
            _mesh.Clear();
            _metaMesh = new MeshUtil.MetaMesh();

            UpdateBasePoints();
            UpdateBaseView();

            MeshUtil.ApplyFor(_mesh, _metaMesh);
        }
        
        private void ProcessAnimationStartState()
        {
            // Runs once. It plays the finish sound named from the enum value,
            // "sfx_sfx_tracing_aqueduct_finish", and stores the start time so the cycle begins at
            // 0.
            if (_animationStarted == false)
            {
                SoundService.PlaySound(
                    string.Format("sfx_sfx_tracing_{0}_finish", TracePainter.Type.Aqueduct.ToString().ToLower()),
                    SoundService.SoundType.SFX, 2, false);
                _animationStartTime = Time.time;
                
                _animationStarted = true;
            }
        }

        #endregion
    }
}
