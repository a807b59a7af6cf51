/*
 * Draws the trace as a tapered band with a stripe in the second colour along one side. It adds a
 * small circle at the spline's end and, at its start, a circle with a four-sided flare. UpdateView
 * builds the band, its shines and these end shapes into _mesh at normal size. UpdateAnimation
 * draws only the band, scaled by a pulsing factor, into _meshAnimated and leaves _mesh alone. Both
 * paths sample three edge rows into _basePoints and pass them to PainterUtil.UpdateBaseView, and
 * the shine times always come from the last UpdateView.
 */
using System.Collections.Generic;
using Velterel.Service;
using Velterel.View.TracingConstants;
using Velterel.View.TracingManagers;
using Velterel.View.TracingUtils;
using Velterel.View.Utils;
using UnityEngine;
using TracingValues = Velterel.View.TracingConstants.TracingValues.Painters.BalloonPainter;


namespace Velterel.View.TracingPainters
{
    public class BalloonPainter : ISplinePainter
    {

        #region Private fields

        // ==========================================================

        private readonly Color[] _baseColors = {TracingValues.ColorBase, TracingValues.ColorSecond};
        private SplineCalculator _splineCalculator;
        private readonly List<float> _shinesStartsTimes = new List<float>();
        private readonly List<float> _shinesEndsTimes = new List<float>();
        private Mesh _mesh;
        private Mesh _meshAnimated;
        private Vector2[,] _basePoints;
        private MeshUtil.MetaMesh _metaMesh;
        private bool _animationStarted = false;
        private float _scale = 1f;

        #endregion

        // ==========================================================

        #region Constructor

        public BalloonPainter(SplineCalculator splineCalculator, Mesh mesh, Mesh meshAnimated)
        {
            _splineCalculator = splineCalculator;
            _mesh = mesh;
            _meshAnimated = meshAnimated;
            // One row per sample time from 0 to 1 in steps of TimeStep, with three points per row.
            _basePoints = new Vector2[1 + (int) (1f / TracingValues.TimeStep), 3];
        }

        #endregion

        // ==========================================================

        #region in / out

        void ISplinePainter.UpdateView()
        {
            // Spline time reached after EndsLength along the path. It sets where
            // PainterUtil.CalculateEndsFactor narrows the band.
            var endsTime = _splineCalculator.GetTimeFor(TracingValues.EndsLength);

            _mesh.Clear();
            _meshAnimated.Clear();
            _metaMesh = new MeshUtil.MetaMesh();

            UpdateBasePoints(endsTime);
            PainterUtil.RecalculateShinesTimes(_splineCalculator, TracingValues.TimeStep, 0.3f, _shinesStartsTimes,
                _shinesEndsTimes);
            UpdateBaseView();

            // The end shapes need at least two spline points, while the band is built regardless.
            if (_splineCalculator.NumPoints > 1)
            {
                AddPapules(_metaMesh);
            }

            MeshUtil.ApplyFor(_mesh, _metaMesh);
        }

        void ISplinePainter.UpdateAnimation()
        {
            var endsTime = _splineCalculator.GetTimeFor(TracingValues.EndsLength);

            // A triangle wave with a two-second period. The fraction f of 0.5·t gives |0.5 -
            // f|·0.8 + 1, which is 1.4 at t = 0, 1.0 at t = 1 and 1.4 again at t = 2. It is stored
            // so that the shines widen by the same factor.
            _scale = Mathf.Abs(0.5f - (0.5f * Time.time - (int) (0.5f * Time.time))) * 0.8f + 1f;
            UpdateBasePoints(endsTime, _scale);

            // Only the animated mesh is rebuilt. The static band and end shapes in _mesh stay as
            // UpdateView left them.
            _meshAnimated.Clear();
            _metaMesh = new MeshUtil.MetaMesh();

            UpdateBaseView();

            MeshUtil.ApplyFor(_meshAnimated, _metaMesh);
        }

        #endregion

        // ==========================================================

        #region Inner methods

        // Base view
        // ==============================

        private void UpdateBasePoints(float endsTime, float scale = 1f)
        {
            var i = 0;
            for (var time = 0f; time <= 1f; time += TracingValues.TimeStep)
            {
                // All three offsets are multiplied by the ends factor, which narrows the band near
                // the ends.
                var endsFactor = PainterUtil.CalculateEndsFactor(time, endsTime, 0);
                _basePoints[i, 0] =
                    _splineCalculator.GetSplinePoint(time, scale * TracingValues.BaseThickHalf * endsFactor);
                _basePoints[i, 1] =
                    _splineCalculator.GetSplinePoint(time, scale * -TracingValues.BaseThickHalf * endsFactor);
                // The third row lies SecondThick beyond the negative edge, so the stripe sits
                // outside the base band.
                _basePoints[i, 2] = _splineCalculator.GetSplinePoint(time,
                    scale * (-TracingValues.BaseThickHalf - TracingValues.SecondThick) * endsFactor);
                i++;
            }
        }

        private void UpdateBaseView()
        {
            PainterUtil.UpdateBaseView(_metaMesh, _basePoints, _baseColors, OnBaseViewUpdatedAt);
        }

        private void OnBaseViewUpdatedAt(int index)
        {
            // Recomputed for each row from EndsLength, matching the endsTime used to sample the
            // rows.
            var endsTime = _splineCalculator.GetTimeFor(TracingValues.EndsLength);

            // _scale is 1 until UpdateAnimation first runs. After that it holds the latest pulse
            // factor, including during later UpdateView calls.
            PainterUtil.AddShinesAt(_basePoints, index, _shinesStartsTimes, _shinesEndsTimes, _splineCalculator,
                _metaMesh, endsTime,
                0, TracingValues.TimeStep, TracingValues.ShineInNormal, TracingValues.ColorShine,
                TracingValues.ShineHalfThick, _scale);
        }

        private void AddPapules(MeshUtil.MetaMesh metaMesh)
        {
            var pos = _splineCalculator.GetSplinePoint(1f, 0f);
            // Circle of radius 0.15 centred on the last spline point.
            MeshUtil.AddCircle(metaMesh, pos, 0.15f, TracingValues.ColorBase, 16);

            pos = _splineCalculator.GetSplinePoint(0f, 0f);
            // Direction from the start into the spline, taken from a sample at time 0.01. tangent
            // is perpendicular to it.
            var normal = (_splineCalculator.GetSplinePoint(0.01f, 0f) - pos).normalized;
            var tangent = new Vector2(-normal.y, normal.x);
            // The shape sits 0.15 behind the start. It is a circle of radius 0.2 plus a quad that
            // is 0.4 wide at its base and spans 0.5 across at its slanted far edge. A 0.08-wide
            // line in the second colour runs along that far edge.
            var start = pos - normal * 0.15f;
            MeshUtil.AddCircle(metaMesh, start, 0.2f, TracingValues.ColorBase, 16);
            var p0 = start - tangent * 0.2f; //1
            var p1 = start - normal * 0.3f - tangent * 0.25f; //2
            var p2 = start - normal * 0.2f + tangent * 0.25f; //3
            var p3 = start + tangent * 0.2f; //4

            MeshUtil.AddTetragon(metaMesh, p0, p1, p2, p3, TracingValues.ColorBase);

            MeshUtil.AddLine(metaMesh, p1, p2, 0.08f, TracingValues.ColorSecond, true, 6);
        }

        // Animation
        // ==============================

        private void ProcessAnimation()
        {
            ProcessAnimationStartState();
        }
        
        private void ProcessAnimationStartState()
        {
            if (_animationStarted == false)
            {
                SoundService.PlaySound(
                    string.Format("sfx_sfx_tracing_{0}_finish", TracePainter.Type.Balloon.ToString().ToLower()),
                    SoundService.SoundType.SFX, 2, false);

                _animationStarted = true;
            }
        }

        #endregion
    }
}
