/*
 * Draws a road along a spline into a static mesh and animates cars driving along it in a second
 * mesh. UpdateView samples the spline into seven rows of offset edge points, hands them to
 * PainterUtil.UpdateBaseView with six band colours, and adds centre-line dashes through a per-row
 * callback. UpdateAnimation rebuilds the animated mesh each frame: three cars staggered by 1.5 s
 * loop along the spline every 5 s and emit short-lived smoke puffs. The animation clock and the
 * sound start on the first UpdateAnimation call. The smoke list and each car's previous bounce
 * phase are kept between frames.
 */
using Velterel.View.TracingManagers;
using Velterel.View.Utils;
using System.Collections.Generic;
using UnityEngine;
using Velterel.View.TracingUtils;
using Velterel.View.TracingConstants;
using System;
using Velterel.Service;

namespace Velterel.View.TracingPainters
{
    public class RoadPainter : ISplinePainter
    {
        /// <summary>
        /// Records one smoke puff: the animation-relative time it was spawned, plus the car centre
        /// and the car's tangent and normal at that moment, so the puff keeps drifting in that
        /// frame after the car moves on.
        /// </summary>
        private class Smoke
        {
            public Smoke(float startTime, Vector2 startPosition, Vector2 tangent, Vector2 normal)
            {
                StartTime = startTime;
                StartPosition = startPosition;
                Tangent = tangent;
                Normal = normal;
            }

            public float StartTime { get; private set; }
            public Vector2 StartPosition { get; private set; }
            public Vector2 Tangent { get; private set; }
            public Vector2 Normal { get; private set; }
        }

        private SplineCalculator _splineCalculator;
        private Mesh _mesh;
        private Mesh _meshAnimated;

        /// <summary>
        /// One row per spline sample step and seven columns of edge points: columns 0 to 5 are
        /// offsets across the road, and column 6 is column 5 moved by ShadowOffset.
        /// </summary>
        private Vector2[,] _basePoints;

        /// <summary>
        /// Six colours for seven point columns, one fewer than the columns, as passed to
        /// PainterUtil.UpdateBaseView.
        /// </summary>
        private Color[] _baseColors = new Color[]
        {
            TracingValues.Painters.RoadPainter.ColorBorder,
            TracingValues.Painters.RoadPainter.ColorSubBorder1,
            TracingValues.Painters.RoadPainter.ColorMiddle,
            TracingValues.Painters.RoadPainter.ColorBorder,
            TracingValues.Painters.RoadPainter.ColorSubBorder2,
            TracingValues.Painters.RoadPainter.ColorShadow
        };

        /// <summary>
        /// Parallel lists, filled by RecalculateLinesTimes: entry i holds the spline times where
        /// centre dash i ends and starts.
        /// </summary>
        private List<float> _linesEndsTimes = new List<float>();
        private List<float> _linesStartTimes = new List<float>();

        /// <summary>
        /// Spline times for EndsLength, EndsSecondStart and EndsSecondStart + EndsSecondLength,
        /// used as ends-factor bounds when sampling the edges.
        /// </summary>
        private float _endsTime0, _endsTime1, _endsTime2;

        private bool _animationStarted;
        private float _animationStartTime;
        /// <summary>
        /// Bounce phase each car had on the previous frame; AddCar compares it with the current
        /// phase to detect threshold crossings that spawn smoke.
        /// </summary>
        private float _carIntroTimePrev1, _carIntroTimePrev2, _carIntroTimePrev3;
        private List<Smoke> _smokes = new List<Smoke>();

        private MeshUtil.MetaMesh _metaMesh;

        public RoadPainter(SplineCalculator splineCalculator, Mesh mesh, Mesh meshAnimated)
        {
            _splineCalculator = splineCalculator;
            _mesh = mesh;
            _meshAnimated = meshAnimated;

            // The row count assumes t runs from 0 to 1 in TimeStep increments, so a TimeStep of
            // 0.01 gives 101 rows.
            _basePoints = new Vector2[1 + (int)(1.0f / TracingValues.Painters.RoadPainter.TimeStep), 7];
        }

        #region ISplinePainter

        void ISplinePainter.UpdateView()
        {
            _mesh.Clear();
            // The new MetaMesh must be stored in the field before UpdateBaseView runs, because the
            // dash callback OnBaseViewUpdatedAt writes into _metaMesh rather than into its
            // argument.
            _metaMesh = new MeshUtil.MetaMesh();

            UpdateBasePoints();
            UpdateBaseView(_metaMesh);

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
            // The ends times are refreshed on every view update, since the spline's length, and so
            // the time for a given length, may have changed.
            _endsTime0 = _splineCalculator.GetTimeFor(TracingValues.Painters.RoadPainter.EndsLength);
            _endsTime1 = _splineCalculator.GetTimeFor(TracingValues.Painters.RoadPainter.EndsSecondStart);
            _endsTime2 = _splineCalculator.GetTimeFor(TracingValues.Painters.RoadPainter.EndsSecondStart + TracingValues.Painters.RoadPainter.EndsSecondLength);

            int index = 0;
            float t = 0.0f;
            while (t <= 1.0f)
            {
                // endsFactor0 scales the outer edges (columns 0, 4 and 5) and endsFactor1 scales
                // the inner edges (columns 1 to 3), each bounded by its own ends times.
                float endsFactor0 = PainterUtil.CalculateEndsFactor((float)t, _endsTime0, 0);
                float endsFactor1 = PainterUtil.CalculateEndsFactor((float)t, _endsTime2, _endsTime1);

                // The second argument of GetSplinePoint is a signed offset; positive values build
                // the edges on one side of the road and negative values build them on the other.
                _basePoints[index, 0] = _splineCalculator.GetSplinePoint((float)t, (TracingValues.Painters.RoadPainter.MiddleHalfThick + TracingValues.Painters.RoadPainter.SubBorderThick + TracingValues.Painters.RoadPainter.BorderThick) * endsFactor0);
                _basePoints[index, 1] = _splineCalculator.GetSplinePoint((float)t, (TracingValues.Painters.RoadPainter.MiddleHalfThick + TracingValues.Painters.RoadPainter.SubBorderThick) * endsFactor1);

                _basePoints[index, 2] = _splineCalculator.GetSplinePoint((float)t, TracingValues.Painters.RoadPainter.MiddleHalfThick * endsFactor1);
                _basePoints[index, 3] = _splineCalculator.GetSplinePoint((float)t, -TracingValues.Painters.RoadPainter.MiddleHalfThick * endsFactor1);

                _basePoints[index, 4] = _splineCalculator.GetSplinePoint((float)t, (-TracingValues.Painters.RoadPainter.MiddleHalfThick - TracingValues.Painters.RoadPainter.BorderThick) * endsFactor0);
                _basePoints[index, 5] = _splineCalculator.GetSplinePoint((float)t, (-TracingValues.Painters.RoadPainter.MiddleHalfThick - TracingValues.Painters.RoadPainter.BorderThick - TracingValues.Painters.RoadPainter.SubBorderThick) * endsFactor0);

                _basePoints[index, 6] = _basePoints[index, 5] + TracingValues.Painters.RoadPainter.ShadowOffset;

                index++;
                t += TracingValues.Painters.RoadPainter.TimeStep;
            }
        }

        #region Base

        private void UpdateBaseView(MeshUtil.MetaMesh metaMesh)
        {
            // The dash times must be computed before the base view is built, because the callback
            // reads them for every row.
            RecalculateLinesTimes();

            PainterUtil.UpdateBaseView(metaMesh, _basePoints, _baseColors, OnBaseViewUpdatedAt);
        }

        private void RecalculateLinesTimes()
        {
            _linesEndsTimes.Clear();
            _linesStartTimes.Clear();

            float length = _splineCalculator.GetTotalLength();
            // Dashes are made only when the road is longer than three dash lengths. With
            // LinesLength 1 and a length of 7.5, the loop visits 2, 4 and 6 (8 exceeds 6.5) and
            // gives dashes over lengths 1–2, 3–4 and 5–6, so each gap equals one dash length.
            if (length > TracingValues.Painters.RoadPainter.LinesLength * 3.0f)
            {
                for (float currentLength = TracingValues.Painters.RoadPainter.LinesLength * 2.0f; currentLength <= length - TracingValues.Painters.RoadPainter.LinesLength; currentLength += TracingValues.Painters.RoadPainter.LinesLength * 2.0f)
                {
                    _linesEndsTimes.Add(_splineCalculator.GetTimeFor(currentLength));
                    _linesStartTimes.Add(_splineCalculator.GetTimeFor(currentLength - TracingValues.Painters.RoadPainter.LinesLength));
                }
            }
        }

        private void OnBaseViewUpdatedAt(int index)
        {
            // The neighbouring rows' times form the window (timePrev, timeNext], two steps wide.
            // With 101 rows and index 50, the window is 0.49 to 0.51.
            float timePrev = (float)(index - 1) / (_basePoints.GetLength(0) - 1);
            float timeNext = (float)(index + 1) / (_basePoints.GetLength(0) - 1);

            for (int i = 0; i < _linesEndsTimes.Count; i++)
            {
                // A dash is drawn when its end time falls inside this row's window, from its start
                // to its end on the centre line (offset 0).
                if (_linesEndsTimes[i] > timePrev && _linesEndsTimes[i] <= timeNext)
                {
                    Vector2 start = _splineCalculator.GetSplinePoint(_linesStartTimes[i], 0.0f);
                    Vector2 end = _splineCalculator.GetSplinePoint(_linesEndsTimes[i], 0.0f);

                    MeshUtil.AddLine(_metaMesh.Vertices, _metaMesh.Triangles, _metaMesh.Colors, start, end,
                        TracingValues.Painters.RoadPainter.LinesThick, TracingValues.Painters.RoadPainter.ColorLines, true, 6);
                }
            }
        }

        #endregion // Base

        #region Animation

        private void ProcessAnimation()
        {
            ProcessAnimationStartState();

            _meshAnimated.Clear();
            MeshUtil.MetaMesh metaMesh = new MeshUtil.MetaMesh();

            // The three cars use the same clock, shifted by 0, 1.5 and 3 seconds; each out
            // parameter writes the car's new phase back into its own field for the next frame.
            AddCar(metaMesh, Time.time - _animationStartTime, TracingValues.Painters.RoadPainter.ColorCarBase1, TracingValues.Painters.RoadPainter.ColorCarLines1, _carIntroTimePrev1, out _carIntroTimePrev1);
            AddCar(metaMesh, Time.time - _animationStartTime - 1.5f, TracingValues.Painters.RoadPainter.ColorCarBase2, TracingValues.Painters.RoadPainter.ColorCarLines2, _carIntroTimePrev2, out _carIntroTimePrev2);
            AddCar(metaMesh, Time.time - _animationStartTime - 3.0f, TracingValues.Painters.RoadPainter.ColorCarBase3, TracingValues.Painters.RoadPainter.ColorCarLines3, _carIntroTimePrev3, out _carIntroTimePrev3);
            // Smoke is processed after the cars, so a puff spawned this frame is drawn at local
            // time 0 with full alpha.
            ProcessSmokes(metaMesh, Time.time - _animationStartTime);

            MeshUtil.ApplyFor(_meshAnimated, metaMesh);
        }

        private void ProcessAnimationStartState()
        {
            // Only the first call plays the finish sound and fixes the start time, so every later
            // clock value is measured from that first animation frame.
            if (!_animationStarted)
            {
                SoundService.PlaySound(string.Format("sfx_sfx_tracing_{0}_finish", TracePainter.Type.Road.ToString().ToLower()), SoundService.SoundType.SFX, 2, false);

                _animationStartTime = Time.time;
                _animationStarted = true;
            }
        }

        private void AddCar(MeshUtil.MetaMesh metaMesh, float time, Color colorBase, Color colorLines, float introTimePrevValue, out float introTimePrev)
        {
            // A car whose shifted time is not yet positive draws nothing and reports phase 0.
            introTimePrev = 0;
            if (time > 0)
            {
                // currentTime is time modulo 5 (the lap) and introTime is time modulo 0.5 (the
                // bounce). For example, time 7.3 gives currentTime 2.3 and introTime 0.3.
                float currentTime = time - 5 * (int)(time / 5);
                float introTime = time - 0.5f * (int)(time / 0.5f);

                introTimePrev = introTime;

                // Over one 5 s lap the car moves from spline time 0.05 to 0.95. At currentTime 2.3
                // it is at 0.464, and a second point 0.01 ahead gives its heading.
                Vector2 center = _splineCalculator.GetSplinePoint(0.05f + currentTime * 0.18f, 0.0f);
                Vector2 pointNext = _splineCalculator.GetSplinePoint(0.06f + currentTime * 0.18f, 0.0f);

                Vector2 tangent = (pointNext - center).normalized;
                // The normal is the tangent rotated 90° counter-clockwise and is used for every
                // sideways offset of the car.
                Vector2 normal = new Vector2(-tangent.y, tangent.x);

                // The bounce squashes the car over 0.2 s to scaleX 0.8 (across, along the normal)
                // and scaleY 1.2 (along the tangent), then restores it over 0.3 s. At introTime
                // 0.3 this gives 0.867 and 1.133.
                float scaleX = introTime < 0.2f ? Mathf.Lerp(1.0f, 0.8f, introTime / 0.2f) : Mathf.Lerp(0.8f, 1.0f, (introTime - 0.2f) / 0.3f);
                float scaleY = introTime < 0.2f ? Mathf.Lerp(1.0f, 1.2f, introTime / 0.2f) : Mathf.Lerp(1.2f, 1.0f, (introTime - 0.2f) / 0.3f);

                // The car fades in over the first half second of each lap and out over the last.
                // At currentTime 4.75, alpha is 10 − 9.5 = 0.5.
                float colorAlpha = currentTime < 0.5f ? currentTime * 2.0f : currentTime > 4.5f ? (10.0f - currentTime * 2.0f) : 1.0f;
                Color colorAlphaColor = new Color(1.0f, 1.0f, 1.0f, colorAlpha);

                // Wheels sit 0.18 ahead of and behind the centre, and 0.27 to each side, scaled by
                // the bounce.
                AddWheel(metaMesh, center - 0.18f * scaleY * tangent - 0.27f * scaleX * normal, scaleX, scaleY, colorAlphaColor, tangent, normal);
                AddWheel(metaMesh, center - 0.18f * scaleY * tangent + 0.27f * scaleX * normal, scaleX, scaleY, colorAlphaColor, tangent, normal);
                AddWheel(metaMesh, center + 0.18f * scaleY * tangent - 0.27f * scaleX * normal, scaleX, scaleY, colorAlphaColor, tangent, normal);
                AddWheel(metaMesh, center + 0.18f * scaleY * tangent + 0.27f * scaleX * normal, scaleX, scaleY, colorAlphaColor, tangent, normal);

                // The body is two rounded side strips plus a filled quad 0.8 long and 0.3 wide,
                // all tinted by the fade alpha.
                MeshUtil.AddLine(metaMesh.Vertices, metaMesh.Triangles, metaMesh.Colors, center + 0.3f * scaleY * tangent - 0.15f * scaleX * normal, center - 0.3f * scaleY * tangent - 0.15f * scaleX * normal, 0.2f, colorBase * colorAlphaColor, true, 10);
                MeshUtil.AddLine(metaMesh.Vertices, metaMesh.Triangles, metaMesh.Colors, center + 0.3f * scaleY * tangent + 0.15f * scaleX * normal, center - 0.3f * scaleY * tangent + 0.15f * scaleX * normal, 0.2f, colorBase * colorAlphaColor, true, 10);
                MeshUtil.AddTetragon(metaMesh, center + 0.4f * scaleY * tangent - 0.15f * scaleX * normal, center - 0.4f * scaleY * tangent - 0.15f * scaleX * normal, center - 0.4f * scaleY * tangent + 0.15f * scaleX * normal, center + 0.4f * scaleY * tangent + 0.15f * scaleX * normal, colorBase * colorAlphaColor);

                MeshUtil.AddLine(metaMesh.Vertices, metaMesh.Triangles, metaMesh.Colors, center - 0.2f * scaleY * tangent - 0.11f * scaleX * normal, center - 0.2f * scaleY * tangent + 0.11f * scaleX * normal, 0.08f, colorLines * colorAlphaColor, true, 6);
                MeshUtil.AddLine(metaMesh.Vertices, metaMesh.Triangles, metaMesh.Colors, center - 0.11f * scaleY * tangent - 0.16f * scaleX * normal, center + 0.11f * scaleY * tangent - 0.16f * scaleX * normal, 0.08f, colorLines * colorAlphaColor, true, 6);
                MeshUtil.AddLine(metaMesh.Vertices, metaMesh.Triangles, metaMesh.Colors, center - 0.11f * scaleY * tangent + 0.16f * scaleX * normal, center + 0.11f * scaleY * tangent + 0.16f * scaleX * normal, 0.08f, colorLines * colorAlphaColor, true, 6);

                MeshUtil.AddLine(metaMesh.Vertices, metaMesh.Triangles, metaMesh.Colors, center + 0.25f * scaleY * tangent + 0.12f * scaleX * normal, center + 0.25f * scaleY * tangent - 0.12f * scaleX * normal, 0.08f, colorLines * colorAlphaColor, false, 12);
                MeshUtil.AddLine(metaMesh.Vertices, metaMesh.Triangles, metaMesh.Colors, center + 0.25f * scaleY * tangent + 0.12f * scaleX * normal, center + 0.21f * scaleY * tangent + 0.16f * scaleX * normal, 0.08f, colorLines * colorAlphaColor, true, 6);
                MeshUtil.AddLine(metaMesh.Vertices, metaMesh.Triangles, metaMesh.Colors, center + 0.25f * scaleY * tangent - 0.12f * scaleX * normal, center + 0.21f * scaleY * tangent - 0.16f * scaleX * normal, 0.08f, colorLines * colorAlphaColor, true, 6);

                // Smoke is spawned only while the car is fully opaque. It appears when the bounce
                // phase passes 0.15, 0.3 or 0.45 since the last frame, which gives at most three
                // puffs per 0.5 s bounce. Several thresholds skipped in one frame still add only
                // one puff.
                if (currentTime > 0.5f && currentTime < 4.5f)
                {
                    if ((introTime >= 0.15f && introTimePrevValue < 0.15f) || (introTime >= 0.3f && introTimePrevValue < 0.3f) || (introTime >= 0.45f && introTimePrevValue < 0.45f))
                    {
                        AddSmoke(center, tangent, normal);
                    }
                }
            }
        }

        private void AddWheel(MeshUtil.MetaMesh metaMesh, Vector2 pos, float scaleX, float scaleY, Color colorAlpha, Vector2 tangent, Vector2 normal)
        {
            MeshUtil.AddLine(metaMesh.Vertices, metaMesh.Triangles, metaMesh.Colors, pos + 0.1f * scaleY * tangent, pos - 0.1f * scaleY * tangent, 0.1f, TracingValues.Painters.RoadPainter.ColorCarWheels * colorAlpha, true, 10);
        }

        private void AddSmoke(Vector2 pos, Vector2 tangent, Vector2 normal)
        {
            // The spawn time is stored relative to the animation start so that ProcessSmokes can
            // compare it with the same clock.
            Smoke smoke = new Smoke(Time.time - _animationStartTime, pos, tangent, normal);
            _smokes.Add(smoke);
        }

        private void ProcessSmokes(MeshUtil.MetaMesh metaMesh, float time)
        {
            // Puffs older than 0.5 s are removed first. After RemoveAt, i is decremented so that
            // the element shifted into slot i is not skipped.
            for (int i = 0; i < _smokes.Count; i++)
            {
                if (time > _smokes[i].StartTime + 0.5f)
                {
                    _smokes.RemoveAt(i);
                    i--;
                }
            }

            foreach (Smoke smoke in _smokes)
            {
                float timeLocal = time - smoke.StartTime;

                // The alpha falls linearly from 1 at spawn to 0 at 0.5 s, which is exactly when
                // the puff is removed.
                Color colorAlpha = new Color(1.0f, 1.0f, 1.0f, 1.0f - timeLocal * 2.0f);

                // The puff centre starts 0.7 behind the car's centre along the stored tangent and
                // drifts back to 1.2 over its life.
                float size2 = -0.7f - timeLocal;

                // The puff turns one full revolution per second of its life.
                float angle = (float)(2.0f * Math.PI) * timeLocal;

                Vector2 zero = smoke.StartPosition;
                Vector2 tangent = smoke.Tangent;
                Vector2 normal = smoke.Normal;

                // Three points sit 120° apart on a circle of radius 0.2 and rotate with the angle.
                Vector2 p0 = zero + size2 * tangent - 0.2f * Mathf.Cos(angle) * tangent - 0.2f * Mathf.Sin(angle) * normal;
                Vector2 p1 = zero + size2 * tangent - 0.2f * Mathf.Cos((angle - Mathf.PI * 2.0f / 3.0f)) * tangent - 0.2f * Mathf.Sin((angle - Mathf.PI * 2.0f / 3.0f)) * normal;
                Vector2 p2 = zero + size2 * tangent - 0.2f * Mathf.Cos((angle + Mathf.PI * 2.0f / 3.0f)) * tangent - 0.2f * Mathf.Sin((angle + Mathf.PI * 2.0f / 3.0f)) * normal;

                // Each blob is a full 0–360° sweep centred midway between two of the points, with
                // half their distance as radius. For points on a 0.2 circle this is about 0.173,
                // and the midpoint lies 0.1 from the puff centre.
                MeshUtil.AddCorner(metaMesh, (p0 + p1) / 2.0f, 0.0f, 360.0f,
                    (p0 - p1).magnitude / 2.0f, 8, TracingValues.Painters.RoadPainter.ColorCarSmoke * colorAlpha);
                MeshUtil.AddCorner(metaMesh, (p1 + p2) / 2.0f, 0.0f, 360.0f,
                    (p1 - p2).magnitude / 2.0f, 8, TracingValues.Painters.RoadPainter.ColorCarSmoke * colorAlpha);
                MeshUtil.AddCorner(metaMesh, (p2 + p0) / 2.0f, 0.0f, 360.0f,
                    (p2 - p0).magnitude / 2.0f, 8, TracingValues.Painters.RoadPainter.ColorCarSmoke * colorAlpha);
            }
        }

        #endregion // Animation

        #endregion // Logic
    }
}
