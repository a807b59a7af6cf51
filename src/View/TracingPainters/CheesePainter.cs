/*
 * Builds a cheese-style stroke along a spline, with dents in one border and elliptical holes, and
 * animates it splitting apart. The constructor randomizes hole positions as lengths. UpdateView
 * converts those positions to spline times, samples six offset columns per row, adds shines
 * through the per-index callback, then draws the holes and applies the mesh. Each animation frame
 * advances _cutTime, which pushes columns away from the centerline starting at the spline's
 * beginning, and rebuilds the points, base view and holes. Hole times and _holeTimeLength come
 * from UpdateView, so it must run before UpdateAnimation.
 */
using System.Collections.Generic;
using Velterel.Service;
using Velterel.View.TracingManagers;
using Velterel.View.Utils;
using UnityEngine;
using Velterel.View.TracingUtils;
using Velterel.View.TracingConstants;

namespace Velterel.View.TracingPainters
{
    public class CheesePainter : ISplinePainter
    {
        /// <summary>
        /// X is a position as length along the spline, Y an inward offset, Scale the hole size and
        /// Scale2 an extra stretch along the spline. Time is filled in by RecalculateHolesTimes.
        /// </summary>
        public class Hole
        {
            public Hole(float scale, float x, float y = 0f, float scale2 = 0f)
            {
                Scale = scale;
                X = x;
                Y = y;
                Scale2 = scale2;
            }

            public float Scale { get; private set; }
            public float Scale2 { get; private set; }
            public float X { get; private set; }
            public float Y { get; private set; }
            public float Time { get; set; }
        }

        /// <summary>
        /// Five colors for six point columns. The third is clear, and columns 2 and 3 lie at
        /// +cutOffset and -cutOffset, so they coincide until the cut opens.
        /// </summary>
        private Color[] _baseColors = new[] { TracingValues.Painters.CheesePainter.ColorSecond, TracingValues.Painters.CheesePainter.ColorBase, Color.clear, TracingValues.Painters.CheesePainter.ColorBase, TracingValues.Painters.CheesePainter.ColorBorders };

        private Mesh _mesh;
        private Mesh _meshAnimated;

        private SplineCalculator _splineCalculator;
        private Vector2[,] _basePoints;

        private MeshUtil.MetaMesh _metaMesh;

        private List<float> _shinesStartsTimes = new List<float>();
        private List<float> _shinesEndsTimes = new List<float>();

        /// <summary>
        /// _borderHoles only dent the negative border through GetHoleOffset, while _holes are drawn
        /// as separate elliptical fans.
        /// </summary>
        private List<Hole> _borderHoles = new List<Hole>();
        private List<Hole> _holes = new List<Hole>();

        /// <summary>
        /// Spline time up to which the stroke is split. It stays 0 until the animation starts,
        /// which makes GetCutOffset return 0 everywhere.
        /// </summary>
        private float _cutTime;

        private bool _animationStarted = false;
        public float _animationStartTime;

        /// <summary>
        /// BorderHalfHole converted from length to spline-time units by dividing by the total
        /// length, which treats time as proportional to length.
        /// </summary>
        private float _holeTimeLength;

        public CheesePainter(SplineCalculator splineCalculator, Mesh mesh, Mesh meshAnimated)
        {
            _splineCalculator = splineCalculator;
            _mesh = mesh;
            _meshAnimated = meshAnimated;
            _basePoints = new Vector2[1 + (int)(1f / TracingValues.Painters.CheesePainter.TimeStep), 6];

            // Holes are generated once here, so the same random layout is reused by every
            // UpdateView and animation frame.
            GenerateHoles();
        }

        void ISplinePainter.UpdateView()
        {
            _mesh.Clear();
            _meshAnimated.Clear();

            _metaMesh = new MeshUtil.MetaMesh();
            // Must be set before UpdateBasePoints, whose GetHoleOffset divides by it.
            _holeTimeLength = TracingValues.Painters.CheesePainter.BorderHalfHole / _splineCalculator.GetTotalLength();

            RecalculateHolesTimes();
            UpdateBasePoints();
            PainterUtil.RecalculateShinesTimes(_splineCalculator, TracingValues.Painters.CheesePainter.TimeStep, 0.3f,
                                     _shinesStartsTimes, _shinesEndsTimes);
            UpdateBaseView();

            MeshUtil.ApplyFor(_mesh, _metaMesh);
        }

        void ISplinePainter.UpdateAnimation()
        {
            ProcessAnimation();
        }

        private void UpdateBasePoints()
        {
            int index = 0;

            float time = 0f;
            while (time <= 1f)
            {
                float cutOffset = GetCutOffset(time);
                float holeOffset = GetHoleOffset(time);

                // Columns 0-2 shift outward by cutOffset on the positive side, and columns 3-5 by
                // -cutOffset on the negative side. holeOffset moves only the two outer negative
                // columns inward, which dents that border.
                _basePoints[index, 0] = _splineCalculator.GetSplinePoint(time, TracingValues.Painters.CheesePainter.BaseThickHalf + cutOffset);
                _basePoints[index, 1] = _splineCalculator.GetSplinePoint(time, TracingValues.Painters.CheesePainter.BaseThickHalf + cutOffset - TracingValues.Painters.CheesePainter.SecondThick);
                _basePoints[index, 2] = _splineCalculator.GetSplinePoint(time, cutOffset);
                _basePoints[index, 3] = _splineCalculator.GetSplinePoint(time, -cutOffset);
                _basePoints[index, 4] = _splineCalculator.GetSplinePoint(time, -cutOffset - TracingValues.Painters.CheesePainter.BaseThickHalf + TracingValues.Painters.CheesePainter.BorderThick + holeOffset);
                _basePoints[index, 5] = _splineCalculator.GetSplinePoint(time, -cutOffset - TracingValues.Painters.CheesePainter.BaseThickHalf + holeOffset);
                 
                index++;
                time += TracingValues.Painters.CheesePainter.TimeStep;
            }
        }

        void UpdateBaseView()
        {
            PainterUtil.UpdateBaseView(_metaMesh, _basePoints, _baseColors, OnBaseViewUpdatedAt);
            // Holes are added after the base view, so their triangles come later in the mesh than
            // the base bands.
            AddHoles();
        }

        void OnBaseViewUpdatedAt(int index)
        {
            PainterUtil.AddShinesAt(_basePoints, index, _shinesStartsTimes, _shinesEndsTimes, _splineCalculator, _metaMesh, 0f, 0f, TracingValues.Painters.CheesePainter.TimeStep,
                                    TracingValues.Painters.CheesePainter.ShineInNormal, TracingValues.Painters.CheesePainter.ColorShine,
                                    TracingValues.Painters.CheesePainter.ShineHalfThick);
        }

        /// <summary>
        /// Returns the dent depth from the first border hole within its radius of time; later
        /// overlapping holes are ignored. The profile is a parabola: the full Scale*BorderHalfHole
        /// at the hole's center, 0.75 of it halfway out, and 0 at the radius _holeTimeLength*Scale.
        /// </summary>
        float GetHoleOffset(float time)
        {
            for (int i = 0;i < _borderHoles.Count;i++)
            {
                var hole = _borderHoles[i];

                float diff = Mathf.Abs(hole.Time - time);

                if (diff < _holeTimeLength * hole.Scale)
                {
                    return hole.Scale * TracingValues.Painters.CheesePainter.BorderHalfHole * (1 - Mathf.Pow(diff / (_holeTimeLength * hole.Scale), 2));
                }
            }

            return 0;
        }

        float GetCutOffset(float time)
        {
            // Points before _cutTime are pushed apart by their distance to it, capped at 0.1. For
            // example, with _cutTime 0.5, time 0.45 gets 0.05, time 0.2 gets 0.1 and time 0.6 gets
            // 0.
            return time > _cutTime ? 0f : Mathf.Clamp(_cutTime - time, 0f, 0.1f);
        }

        void ProcessAnimation()
        {
            ProcessAnimationStartState();

            float lifeTime = Time.time - _animationStartTime;

            // The cut advances 0.2 time units per second and reaches the spline's end after 5
            // seconds. Every time in [0,1] has the full 0.1 offset from 5.5 seconds on, and the
            // clamp holds _cutTime at 2.
            _cutTime = Mathf.Clamp(lifeTime * 0.2f, 0f, 2f);

            _mesh.Clear();
            _metaMesh = new MeshUtil.MetaMesh();

            // Base points are recomputed each frame because cutOffset changes them; hole times and
            // shine intervals are kept from the last UpdateView.
            UpdateBasePoints();
            UpdateBaseView();
            MeshUtil.ApplyFor(_mesh, _metaMesh);
        }

        void ProcessAnimationStartState()
        {
            if (!_animationStarted)
            {
                SoundService.PlaySound(string.Format("sfx_sfx_tracing_{0}_finish", TracePainter.Type.Cheese.ToString().ToLower()), SoundService.SoundType.SFX);
                _animationStartTime = Time.time;
                _animationStarted = true;
            }
        }

        void GenerateHoles()
        {
            // Creates 20 border holes at full scale and 16 interior holes, with positions drawn
            // between 0.3 and 20 length units along the spline.
            for (int i = 0; i < 20; i++)
            {
                Hole hole = new Hole(1f, Random.Range(0.3f, 20f));
                _borderHoles.Add(hole);
            }

            for (int i = 0; i < 16; i++)
            {
                Hole hole = new Hole(Random.Range(0.7f, 1f), Random.Range(0.3f, 20f), Random.Range(0.2f, 0.37f), Random.Range(1f, 1.5f));
                _holes.Add(hole);
            }
        }

        void RecalculateHolesTimes()
        {
            _borderHoles.ForEach(hole => hole.Time = _splineCalculator.GetTimeFor(hole.X));
            _holes.ForEach(hole => hole.Time = _splineCalculator.GetTimeFor(hole.X));
        }

        void AddHoles()
        {
            _holes.ForEach(hole =>
            {
                // Holes at time 0.95 or later are skipped. The inward offset -Y is shifted by
                // -cutOffset so each hole moves with the negative half of the split stroke.
                if (hole.Time < 0.95f)
                {
                    float cutOffset = GetCutOffset(hole.Time);
                    AddHole(hole.Time, -hole.Y - cutOffset, hole.Scale, hole.Scale2);
                }
            });
        }

        /// <summary>
        /// Draws a filled ellipse as a fan of ten triangles around p0 at (time, inNormal). Its
        /// semi-axes are length along the spline and width along the normal. angle = 0.2πi steps by
        /// 36° from 36° to 360°, and p2 starts at angle 0, so each triangle joins the center to two
        /// consecutive rim points and the tenth closes the loop.
        /// </summary>
        void AddHole(float time, float inNormal, float scale, float scale2)
        {
            Vector2 p0 = _splineCalculator.GetSplinePoint(time, inNormal);
            float length = _holeTimeLength * scale * scale2;
            float width = TracingValues.Painters.CheesePainter.BorderHalfHole * scale;

            Vector2 p2 = _splineCalculator.GetSplinePoint(time + length, inNormal);

            int parts = 10;

            for (int i = 1; i <= parts; i++)
            {
                float angle = Mathf.PI * i * 0.2f;

                Vector2 p1 = _splineCalculator.GetSplinePoint(time + length * Mathf.Cos(angle), inNormal + width * Mathf.Sin(angle)); ;

                MeshUtil.AddTriangle(_metaMesh, TracingValues.Painters.CheesePainter.ColorHoles, p0, p1, p2);

                p2 = p1;
            }
        }
    }
}
