/*
 * Draws a river along a spline as a static banded strip with a wavy width, plus an animated layer
 * of two boats with bubble trails and rippling wave lines. UpdateView samples the spline into
 * _basePoints and rebuilds the static mesh from them. On its first call, UpdateAnimation plays a
 * sound, creates the boats, bubble objects and wave list. Every call then redraws the moving parts
 * from the seconds elapsed since that start. Boats and bubbles use their own meshes, while waves
 * are drawn into the shared animated mesh.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Velterel.Constants;
using Velterel.Service;
using Velterel.View.TracingConstants;
using Velterel.View.TracingManagers;
using Velterel.View.TracingUtils;
using Velterel.View.Utils;
using UnityEngine;
using MeshUtil = Velterel.View.Utils.MeshUtil;
using ViewUtil = Velterel.View.Utils.ViewUtil;
using Random = UnityEngine.Random;

namespace Velterel.View.TracingPainters
{
    public class RiverPainter : ISplinePainter
    {
        private SplineCalculator _splineCalculator;
        
        private Mesh _mesh;
        private Mesh _meshAnimated;
        private GameObject _gameObjectTraceAnimated;

        /// <summary>
        /// One row per spline sample and four columns: outer edge, inner border line, mirrored
        /// inner border line, mirrored outer edge; the three bands between them use _baseColors in
        /// order.
        /// </summary>
        private Vector2[,] _basePoints;
        /// <summary>
        /// These are spline parameters converted from lengths and used as limits for
        /// CalculateEndsFactor: _endsTime0 (with 0) tapers the outer edges, and _endsTime1 with
        /// _endsTime2 tapers the inner border lines.
        /// </summary>
        private float      _endsTime0;
        private float      _endsTime1;
        private float      _endsTime2;

        private bool  _animationStarted;
        private float _animationStartTime;
        private float _animationTime;
        
        private MeshUtil.MetaMesh _metaMesh;
        private MeshUtil.MetaMesh _metaMeshAnimated;

        private readonly Color[]       _baseColors = {TracingValues.Painters.RiverPainter.ColorBorders, TracingValues.Painters.RiverPainter.ColorBase, TracingValues.Painters.RiverPainter.ColorBorders};
        
        private readonly GameObject[]  _boats     = new GameObject[2];
        private readonly Mesh[]        _boatMeshes = new Mesh[2];
        private readonly List<Wave>    _waves      = new List<Wave>();
        /// <summary>
        /// Created once and reused; AnimateBubbles clears and refills them every frame, and
        /// AddBubbles attaches them under the boats.
        /// </summary>
        private readonly Mesh[]        _bubblesMeshes = {new Mesh(), new Mesh()};

        public RiverPainter(SplineCalculator splineCalculator, Mesh mesh, Mesh meshAnimated, GameObject gameObjectTraceAnimated)
        {
            _splineCalculator = splineCalculator;
            _mesh = mesh;
            _meshAnimated = meshAnimated;
            _gameObjectTraceAnimated = gameObjectTraceAnimated;
            
            // Sized for one row per step of the loop in UpdateBasePoints; for example, a TimeStep
            // of 0.01 gives 1 + 100 = 101 rows for t from 0 to 1.
            _basePoints = new Vector2[1 + (int) (1f / TracingValues.Painters.RiverPainter.TimeStep), 4];
        }

        void ISplinePainter.UpdateView()
        {
            // Clearing and starting a fresh MetaMesh keeps geometry from piling up across repeated
            // UpdateView calls.
            _mesh.Clear();
            _metaMesh = new MeshUtil.MetaMesh();

            UpdateBasePoints();
            
            UpdateBaseView();
            
            MeshUtil.ApplyFor(_mesh, _metaMesh);
        }

        void ISplinePainter.UpdateAnimation()
        {
            ProcessAnimation();
        }

        private void UpdateBasePoints()
        {
            _endsTime0 = _splineCalculator.GetTimeFor(TracingValues.Painters.RiverPainter.EndsLength);
            _endsTime1 = _splineCalculator.GetTimeFor(TracingValues.Painters.RiverPainter.EndsSecondStart);
            _endsTime2 = _splineCalculator.GetTimeFor(TracingValues.Painters.RiverPainter.EndsSecondStart + TracingValues.Painters.RiverPainter.EndsSecondLength);

            var i = 0;
            for (var t = 0f; t <= 1f; t += TracingValues.Painters.RiverPainter.TimeStep)
            {
                var endsFactor0 = PainterUtil.CalculateEndsFactor(t, _endsTime0, 0f);
                var endsFactor1 = PainterUtil.CalculateEndsFactor(t, _endsTime2, _endsTime1);

                // The wobble is driven by arc length rather than t, so its wavelength stays even
                // in world units however unevenly t maps to distance.
                var middleInNormal = GetMiddleInNormal(_splineCalculator.GetLengthFor(t));

                // Outer edges sit at HalfThick plus the wobble, and inner lines are pulled in by
                // BorderThick; rows 2 and 3 negate the offsets of rows 1 and 0, so the strip is
                // symmetric about the centre line.
                _basePoints[i, 0] = _splineCalculator.GetSplinePoint(t, (TracingValues.Painters.RiverPainter.HalfThick + middleInNormal) * endsFactor0);
                _basePoints[i, 1] = _splineCalculator.GetSplinePoint(t, (TracingValues.Painters.RiverPainter.HalfThick + middleInNormal - TracingValues.Painters.RiverPainter.BorderThick) * endsFactor1);
                _basePoints[i, 2] = _splineCalculator.GetSplinePoint(t, (-TracingValues.Painters.RiverPainter.HalfThick - middleInNormal + TracingValues.Painters.RiverPainter.BorderThick) * endsFactor1);
                _basePoints[i, 3] = _splineCalculator.GetSplinePoint(t, (-TracingValues.Painters.RiverPainter.HalfThick - middleInNormal) * endsFactor0);
                
                i++;
            }
        }

        private float GetMiddleInNormal(float x)
        {
            // One full sine cycle per BorderPeriod of length; for example, x = BorderPeriod / 4
            // gives an angle of pi/2 and the full BorderHeight.
            var angle = Mathf.PI * 2f * x / TracingValues.Painters.RiverPainter.BorderPeriod;
            return TracingValues.Painters.RiverPainter.BorderHeight * Mathf.Sin(angle);
        }
        
        private void UpdateBaseView()
        {
            PainterUtil.UpdateBaseView(_metaMesh, _basePoints, _baseColors);
        }

        private void ProcessAnimation()
        {
            // Must run before the rest, because it sets _animationStartTime and creates the boats
            // that MoveBoats moves.
            ProcessAnimationStartState();
            
            _animationTime = Time.time - _animationStartTime;
            
            _meshAnimated.Clear();
            _metaMeshAnimated = new MeshUtil.MetaMesh();
            
            MoveBoats();
            AnimateWaves();
            
            MeshUtil.ApplyFor(_meshAnimated, _metaMeshAnimated);
        }

        private void MoveBoats()
        {
            var length = _splineCalculator.GetTotalLength();
            // Repeat(time * 0.08, 1) completes a cycle every 12.5 s, sweeping the boats from
            // -BoatsOffset to length + BoatsOffset so they enter and leave beyond the ends; at
            // 6.25 s they sit at the middle of that range.
            var xPosition = -TracingValues.Painters.RiverPainter.BoatsOffset + (length + 2f * TracingValues.Painters.RiverPainter.BoatsOffset) * Mathf.Repeat(_animationTime * 0.08f, 1f);
            // PingPong at rate 5 rises in 0.2 s and falls in 0.2 s, so the boats squash up to 10%
            // in x while stretching up to 20% in y.
            var scaleX = 1f - Mathf.PingPong(_animationTime * 5f, 1f) * 0.1f;
            var scaleY = 1f + Mathf.PingPong(_animationTime * 5f, 1f) * 0.2f;

            var positions = new Vector2[2];
            var alphas = new float[2];
            var angles = new float[2];
            
            for (var i = 0; i < 2; i++)
            {
                var x = xPosition + TracingValues.Painters.RiverPainter.BoatsX[i];
                // Alpha is 0 outside the river, ramps linearly over AlphaOffset at each end, and
                // is 1 between; with AlphaOffset 1 and x = 0.5, alpha is 0.5.
                var alpha = x < 0 ? 0f : x > length ? 0f : x < TracingValues.Painters.RiverPainter.AlphaOffset ? x / TracingValues.Painters.RiverPainter.AlphaOffset : x > length - TracingValues.Painters.RiverPainter.AlphaOffset ? (length - x) / TracingValues.Painters.RiverPainter.AlphaOffset : 1f;
                alphas[i] = alpha;
                var t = _splineCalculator.GetTimeFor(x);
                var splinePoint1 = _splineCalculator.GetSplinePoint(t, 0f);
                // The heading is estimated by a finite difference to the point 0.01 further along
                // in t.
                var splinePoint2 = _splineCalculator.GetSplinePoint(t + 0.01f, 0f);
                var direction = splinePoint2 - splinePoint1;
                // Vector2.Angle is unsigned from 0 to 180, so the sign of direction.y turns it
                // into a signed heading before the quarter-turn offset is applied.
                var angle = (direction.y > 0 ? 1 : -1) * Vector2.Angle(direction, Vector2.right);
                angles[i] = angle - 90f;
                positions[i] = splinePoint1;
            }
            
            // All values are computed first, then applied to each boat and its bubbles.
            for (var i = 0; i < 2; i++)
            {
                _boats[i].transform.localPosition = positions[i];
                _boats[i].transform.localScale = new Vector3(scaleX, scaleY, 1);
                _boats[i].transform.localEulerAngles = new Vector3(0f, 0f, angles[i]);
                MeshUtil.ChangeVerticesAlpha(_boatMeshes[i], alphas[i]);

                // The bubbles receive the same alpha as their boat, so both fade together at the
                // river ends.
                AnimateBubbles(_bubblesMeshes[i], alphas[i]);
            }
        }

        private void AnimateBubbles(Mesh mesh, float alpha)
        {
            mesh.Clear();
            var localMeshAnimated = new MeshUtil.MetaMesh();
            var color = TracingValues.Painters.RiverPainter.ColorBubbles * new Color(1f, 1f, 1f, alpha);
            for (var i = 0; i < 3; i++)
            {
                // Three puffs are 0.4 apart in phase and each completes a cycle in 0.25 s; as
                // ratio goes from 0 to 1, the puff slides from x 0 to -0.7 while its radius
                // shrinks from 0.1 to 0.05.
                var ratio = Mathf.Repeat(_animationTime * 4f + i * 0.4f, 1f);
                var x = -0.7f * ratio;
                var radius = 0.1f * (1f - ratio * 0.5f);
                MeshUtil.AddCircle(localMeshAnimated, new Vector2(x, 0f), radius, color, 12);
                MeshUtil.AddCircle(localMeshAnimated, new Vector2(x + 0.05f, 0.07f), radius, color, 12);
                MeshUtil.AddCircle(localMeshAnimated, new Vector2(x + 0.08f, 0.14f), radius, color, 12);
                MeshUtil.AddCircle(localMeshAnimated, new Vector2(x + 0.07f, -0.06f), radius, color, 12);
                MeshUtil.AddCircle(localMeshAnimated, new Vector2(x + 0.04f, -0.14f), radius, color, 12);
            }
            MeshUtil.ApplyFor(mesh, localMeshAnimated);
        }

        private void ProcessAnimationStartState()
        {
            if (!_animationStarted)
            {
                // The sound name is built from the lowercased River type name; the
                // _animationStarted guard means it plays only on the first animation frame.
                SoundService.PlaySound(string.Format("sfx_sfx_tracing_{0}_finish", TracePainter.Type.River.ToString().ToLower()), SoundService.SoundType.SFX, 2);
                StartAnimation();
                _animationStartTime = Time.time;
                _animationStarted = true;
            }
        }

        private void StartAnimation()
        {
            _boats[0] = ViewUtil.CreateSimpleMesh("Boat1", MeshPathes.Tracing.Boat1, _gameObjectTraceAnimated.transform);
            _boats[1] = ViewUtil.CreateSimpleMesh("Boat2", MeshPathes.Tracing.Boat2, _gameObjectTraceAnimated.transform);

            for (var i = 0; i < 2; i++)
            {
                // MeshFilter.mesh returns a per-object mesh instance, so changing vertex alpha on
                // one boat does not affect the other.
                _boatMeshes[i] = _boats[i].GetComponent<MeshFilter>().mesh;
                _boats[i].GetComponent<MeshRenderer>().sharedMaterial = Materials.OnlyVerticesColorStencilInverse;
                AddBubbles(i);
            }
            GenerateWaves();
        }

        private void AddBubbles(int index)
        {
            var bubbles = new GameObject("Bubbles");
            bubbles.transform.SetParent(_boats[index].transform, false);
            bubbles.transform.localPosition = Vector3.zero;
            bubbles.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
            bubbles.AddComponent<MeshFilter>().mesh = _bubblesMeshes[index];
            bubbles.AddComponent<MeshRenderer>().sharedMaterial = Materials.OnlyVerticesColorStencilInverse;
        }

        private void GenerateWaves()
        {
            // Waves are placed every WavesGap starting one gap in and stopping before the total
            // length; with a length of 10 and a gap of 3 they sit at 3, 6 and 9, each with a
            // random phase in [0, 1].
            var x = TracingValues.Painters.RiverPainter.WavesGap;
            while (x < _splineCalculator.GetTotalLength())
            {
                var wave = new Wave(x, Random.value);
                _waves.Add(wave);
                x += TracingValues.Painters.RiverPainter.WavesGap;
            }
        }

        private void AnimateWaves()
        {
            _waves.ForEach(wave =>
            {
                AnimateWave(wave);
            });
        }

        private void AnimateWave(Wave wave)
        {
            var x = wave.X;
            var t1 = _splineCalculator.GetTimeFor(x - TracingValues.Painters.RiverPainter.WaveHalfLength);
            var t2 = _splineCalculator.GetTimeFor(x + TracingValues.Painters.RiverPainter.WaveHalfLength);
            // Alpha grows by 0.1 per second, offset by t1, so waves further along the river appear
            // later; with t1 = 0.5 a wave starts showing after 4.5 s and reaches full colour at
            // 14.5 s.
            var alpha = 0.05f + _animationTime * 0.1f - t1;
            alpha = alpha < 0f ? 0f : alpha;
            var color = alpha < 1f ? TracingValues.Painters.RiverPainter.ColorBubbles * new Color(1f, 1f, 1f, alpha) : TracingValues.Painters.RiverPainter.ColorBubbles;
            var p1 = _splineCalculator.GetSplinePoint(t1, 0f);
            var p2 = _splineCalculator.GetSplinePoint(t2, 0f);
            var mainDir = (p1 - p2).normalized;
            // dir is perpendicular to the straight chord between the wave's two end points.
            var dir = new Vector2(-mainDir.y, mainDir.x);
            var lastPoint = p1;
            // The chord is split into 20 segments, each point pushed sideways by a sine that
            // travels with time and shifts 0.6 radians per segment; the wave's TimeOffset keeps
            // neighbouring waves out of step.
            for (var i = 1; i <= 20; i++)
            {
                var currentCenter =  Vector2.Lerp(p1, p2, i / 20f) + dir * Mathf.Sin(wave.TimeOffset + _animationTime * 5f + i * 0.6f) * TracingValues.Painters.RiverPainter.WavesHeight;
                MeshUtil.AddLine(_metaMeshAnimated, lastPoint, currentCenter, TracingValues.Painters.RiverPainter.WavesThick, color);
                lastPoint = currentCenter;
            }
        }

        /// <summary>
        /// Holds a wave's arc-length position and its random phase, both fixed once constructed.
        /// </summary>
        public class Wave
        {
            public float X { get; private set; }
            public float TimeOffset { get; private set; }

            public Wave(float x, float timeOffset)
            {
                X = x;
                TimeOffset = timeOffset;
            }
        }
    }
}
