/*
 * Builds a static striped band along a spline into _mesh. For each time step it samples six curves
 * offset sideways from the spline, then passes them with five colors to
 * PainterUtil.UpdateBaseView, whose per-row callback adds shines. UpdateView rebuilds the mesh
 * from scratch on each call. The shine start and end lists persist in the fields and are
 * recalculated only for splines longer than 3.5. UpdateAnimation does nothing.
 */
using System.Collections.Generic;

using Velterel.View.TracingConstants;
using Velterel.View.TracingManagers;
using Velterel.View.TracingUtils;

using UnityEngine;

using static Velterel.View.TracingConstants.TracingValues.Painters.ToothpastePainter;
using static Velterel.View.Utils.MeshUtil;

namespace Velterel.View.TracingPainters {
    public class ToothpastePainter : ISplinePainter {

        private SplineCalculator _splineCalculator;
        private Mesh _mesh;
        private Mesh _meshAnimated;

        // vars
        private Vector2[,] _basePoints;
        private Color[] _baseColors = new Color[]{ ColorRed, ColorWhite, ColorBlue, ColorDarkBlue, ColorShadow };
        private MetaMesh _metaMesh;

        private List<float> _shinesStartsTimes = new List<float>();
        private List<float> _shinesEndsTimes = new List<float>();

        //init
        public ToothpastePainter(SplineCalculator splineCalculator, Mesh mesh, Mesh meshAnimated) {
            _splineCalculator = splineCalculator;
            _mesh = mesh;
            _meshAnimated = meshAnimated;

            // One row per sampled time from 0 up to 1, with six columns of offset points per row;
            // a TimeStep of 0.1 gives 11 rows.
            _basePoints = new Vector2[1 + (int)(1f / TimeStep), 6];
        }

        // ISplinePainter
        void ISplinePainter.UpdateView() {
            float totalLength = _splineCalculator.GetTotalLength();
            // Turns EndsLength into a fraction of the spline: for EndsLength 1, total length 9.9
            // and TimeStep 0.1 it is 1 / 10 = 0.1. Adding TimeStep keeps the divisor above zero
            // for a zero-length spline.
            float endsTime = EndsLength / (totalLength + TimeStep);

            _mesh.Clear();
            _metaMesh = new MetaMesh();

            UpdateBasePoints(endsTime);

            if (totalLength > 3.5f) {
                PainterUtil.RecalculateShinesTimes(_splineCalculator, TimeStep, 1.5f, _shinesStartsTimes, _shinesEndsTimes);
            }

            UpdateBaseView();

            _mesh.ApplyFor(_metaMesh);
        }

        void ISplinePainter.UpdateAnimation() {
            
        }

        // private // base
        private void UpdateBasePoints(float endsTime) {
            int index = 0;
            float time = 0f;
            while (time <= 1f) {
                // This factor multiplies every sideways offset below, so the width of the whole
                // band follows it along the curve.
                float endsFactor = PainterUtil.CalculateEndsFactor(time, endsTime, 0f);

                _basePoints[index, 0] = _splineCalculator.GetSplinePoint(time, (WhiteThickHalf + RedThick) * endsFactor);
                _basePoints[index, 1] = _splineCalculator.GetSplinePoint(time, WhiteThickHalf * endsFactor);
                _basePoints[index, 2] = _splineCalculator.GetSplinePoint(time, -WhiteThickHalf * endsFactor);
                _basePoints[index, 3] = _splineCalculator.GetSplinePoint(time, (-WhiteThickHalf - BlueThick) * endsFactor);
                _basePoints[index, 4] = _splineCalculator.GetSplinePoint(time, (-WhiteThickHalf -BlueThick - DarkBlueThick) * endsFactor);
                // The shadow column is the outermost blue edge moved by the fixed ShadowOffset,
                // not a further spline offset.
                _basePoints[index, 5] = _basePoints[index, 4] + ShadowOffset;

                index++;
                time += TimeStep;
            }
        }

        private void UpdateBaseView() {
            PainterUtil.UpdateBaseView(_metaMesh, _basePoints, _baseColors, OnBaseViewUpdatedAt);
        }

        private void OnBaseViewUpdatedAt(int index) {
            // The ends length is converted through GetTimeFor here, not through the ratio used in
            // UpdateView, and it is recomputed for each row index the callback receives.
            float shinesEndsTime = _splineCalculator.GetTimeFor(EndsLength);
            PainterUtil.AddShinesAt(_basePoints, index, _shinesStartsTimes, _shinesEndsTimes, _splineCalculator, _metaMesh, shinesEndsTime,
                0f, TimeStep, ShineInNormal, ColorShine, ShineHalfThick, 1f);
        }
    }
}
