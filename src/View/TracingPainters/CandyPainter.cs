/*
 * Builds and animates a candy-style stroke mesh along a spline. UpdateView samples three offset
 * columns per row into _basePoints, works out shine and sweet intervals, and hands the rows to
 * PainterUtil.UpdateBaseView, whose per-index callback adds sweet strips and shines; the result is
 * then applied to _mesh. UpdateAnimation reuses the stored rows, shine intervals and _endsTime, so
 * UpdateView must run first. Each animation frame pulses the sweet color, stretches the sweet
 * spacing and rebuilds _mesh. The first animation frame plays a finish sound and stamps the start
 * time.
 */
using System.Collections.Generic;
using Velterel.View.TracingManagers;
using Velterel.View.Utils;
using UnityEngine;
using Velterel.View.TracingUtils;
using Velterel.Service;
using Velterel.View.TracingConstants;

namespace Velterel.View.TracingPainters
{
    public class CandyPainter : ISplinePainter
    {
        private Color[] _baseColors = new[] { TracingValues.Painters.CandyPainter.ColorBase, TracingValues.Painters.CandyPainter.ColorSecond };
        /// <summary>
        /// Starts at ColorSweet and is overwritten on every animation frame by ProcessAnimation.
        /// </summary>
        private Color _colorSweet = TracingValues.Painters.CandyPainter.ColorSweet;

        private Mesh _mesh;
        private Mesh _meshAnimated;

        private SplineCalculator _splineCalculator;
        /// <summary>
        /// Rows are spline samples one TimeStep apart. Columns hold offsets +BaseThickHalf,
        /// -BaseThickHalf and -(BaseThickHalf+SecondThick), all scaled by the ends factor.
        /// </summary>
        private Vector2[,] _basePoints;

        private MeshUtil.MetaMesh _metaMesh;

        private List<float> _shinesStartsTimes = new List<float>();
        private List<float> _shinesEndsTimes = new List<float>();
        /// <summary>
        /// Parallel lists: entry i of each list describes the same sweet, so they are always
        /// cleared and appended together.
        /// </summary>
        private List<float> _sweetsStartTimes = new List<float>();
        private List<float> _sweetsZeroStartTimes = new List<float>();
        private List<float> _sweetsEndTimes = new List<float>();

        /// <summary>
        /// Spline time matching EndsLength, fed to CalculateEndsFactor to narrow the stroke near
        /// its ends.
        /// </summary>
        private float _endsTime;

        private bool _animationStarted = false;
        public float _animationStartTime;

        public CandyPainter(SplineCalculator splineCalculator, Mesh mesh, Mesh meshAnimated)
        {
            _splineCalculator = splineCalculator;
            _mesh = mesh;
            _meshAnimated = meshAnimated;
            // The row count is one more than the number of whole steps in [0,1], so both time 0
            // and time 1 get a row. For example, a TimeStep of 0.25 gives 5 rows, for times 0,
            // 0.25, 0.5, 0.75 and 1.
            _basePoints = new Vector2[1 + (int)(1f / TracingValues.Painters.CandyPainter.TimeStep), 3];
        }

        void ISplinePainter.UpdateView()
        {
            // Must be computed before UpdateBasePoints and the shine callback, because both pass
            // it to CalculateEndsFactor.
            _endsTime = _splineCalculator.GetTimeFor(TracingValues.Painters.CandyPainter.EndsLength);

            _mesh.Clear();
            _meshAnimated.Clear();

            // Fresh geometry buffer; everything added through MeshUtil below accumulates here
            // until ApplyFor copies it into _mesh.
            _metaMesh = new MeshUtil.MetaMesh();

            UpdateBasePoints();
            // Shine intervals must exist before UpdateBaseView, because OnBaseViewUpdatedAt reads
            // them for each index.
            PainterUtil.RecalculateShinesTimes(_splineCalculator, TracingValues.Painters.CandyPainter.TimeStep, 0.3f,
                                     _shinesStartsTimes, _shinesEndsTimes);
            UpdateBaseView();

            MeshUtil.ApplyFor(_mesh, _metaMesh);
        }

        void ISplinePainter.UpdateAnimation()
        {
            ProcessAnimation();
        }

        void UpdateBasePoints()
        {
            int index = 0;

            float time = 0f;
            while (time <= 1f)
            {
                float endsFactor = PainterUtil.CalculateEndsFactor(time, _endsTime, 0f);
                _basePoints[index, 0] = _splineCalculator.GetSplinePoint(time, TracingValues.Painters.CandyPainter.BaseThickHalf * endsFactor);
                _basePoints[index, 1] = _splineCalculator.GetSplinePoint(time, -TracingValues.Painters.CandyPainter.BaseThickHalf * endsFactor);
                // The third column lies SecondThick beyond the negative edge, forming the outer
                // band where the sweets are drawn.
                _basePoints[index, 2] = _splineCalculator.GetSplinePoint(time, (-TracingValues.Painters.CandyPainter.BaseThickHalf - TracingValues.Painters.CandyPainter.SecondThick) * endsFactor);

                index++;
                time += TracingValues.Painters.CandyPainter.TimeStep;
            }
        }

        void UpdateBaseView()
        {
            // Sweet times must be ready before PainterUtil.UpdateBaseView starts invoking
            // OnBaseViewUpdatedAt, which reads them through UpdateSweets.
            RecalculateSweetsTimes();
            PainterUtil.UpdateBaseView(_metaMesh, _basePoints, _baseColors, OnBaseViewUpdatedAt);
        }

        /// <summary>
        /// Passed to PainterUtil.UpdateBaseView as the per-index callback. Sweets are added before
        /// shines, so a row's shine geometry follows its sweet strips in the mesh.
        /// </summary>
        void OnBaseViewUpdatedAt(int index)
        {
            UpdateSweets(index);
            PainterUtil.AddShinesAt(_basePoints, index, _shinesStartsTimes, _shinesEndsTimes, _splineCalculator, _metaMesh, 
                                    _endsTime, 0f, TracingValues.Painters.CandyPainter.TimeStep,
                                    TracingValues.Painters.CandyPainter.ShineInNormal, TracingValues.Painters.CandyPainter.ColorShine, 
                                    TracingValues.Painters.CandyPainter.ShineHalfThick);
        }

        /// <summary>
        /// Places sweets at regular spacing by length along the spline, then converts each length
        /// to spline time. The spacing is SweetsGap plus SweetsLength*scale. Each sweet ends at a
        /// multiple of that spacing, starts SweetsLength*scale earlier, and has a zero-start
        /// another SweetsLength*scale before that. For example, gap 1, length 0.5, scale 1 and
        /// total length 4 give spacing 1.5, with ends at 1.5 and 3.0 (4.5 exceeds 3.5) and starts
        /// at 1.0 and 2.5. A spline no longer than SweetsGap gets no sweets.
        /// </summary>
        void RecalculateSweetsTimes(float scale = 1f)
        {
            _sweetsEndTimes.Clear();
            _sweetsStartTimes.Clear();
            _sweetsZeroStartTimes.Clear();

            float totalTime = _splineCalculator.GetTotalLength();
            
            if(totalTime > TracingValues.Painters.CandyPainter.SweetsGap)
            {
                float mul = TracingValues.Painters.CandyPainter.SweetsGap + TracingValues.Painters.CandyPainter.SweetsLength * scale;
                float length = mul;

                // The last sweet must end at least SweetsLength before the spline's total length.
                while(length <= totalTime - TracingValues.Painters.CandyPainter.SweetsLength)
                {
                    _sweetsEndTimes.Add(_splineCalculator.GetTimeFor(length));
                    _sweetsStartTimes.Add(_splineCalculator.GetTimeFor(length - TracingValues.Painters.CandyPainter.SweetsLength * scale));
                    _sweetsZeroStartTimes.Add(_splineCalculator.GetTimeFor(length - TracingValues.Painters.CandyPainter.SweetsLength * 2 * scale));
                    length += mul;
                }
            }
        }

        void UpdateSweets(int index)
        {
            // Converts the row index to spline time. With 5 rows, index 2 gives time 0.5 and
            // timePrev 0.25; for index 0, timePrev is negative.
            float time = (index + 0) * 1f / (_basePoints.GetLength(0) - 1);
            float timePrev = (index - 1) * 1f / (_basePoints.GetLength(0) - 1);

            for(int i = 0;i < _sweetsEndTimes.Count;i++)
            {
                // A segment is drawn only when the whole step from timePrev to time lies inside
                // the sweet's interval. Overlapping sweets each add their own geometry.
                if(timePrev >= _sweetsStartTimes[i] && time <= _sweetsEndTimes[i])
                {
                    AddSweetPart(time, timePrev, _sweetsStartTimes[i], _sweetsEndTimes[i], _sweetsZeroStartTimes[i]);
                }
            }
        }

        /// <summary>
        /// Draws one step of a sweet on the negative side, between timePrev and time. Two tetragons
        /// fill the outer band from its outer edge to the base edge; the outer edge leans back in
        /// time by a fifth of sweetLength. Ten strips then sweep across the base from
        /// -BaseThickHalf to +BaseThickHalf, each leaning further back in time.
        /// </summary>
        void AddSweetPart(float time, float timePrev, float sweetStartTime, float sweetEndTime, float sweetZeroStartTime)
        {
            // Time span covered by one SweetsLength*scale just before the sweet's start; it sets
            // how far the strips lean back.
            float sweetLength = sweetStartTime - sweetZeroStartTime;

            Vector2 p0 = _splineCalculator.GetSplinePoint(timePrev - sweetLength * 0.2f, -TracingValues.Painters.CandyPainter.BaseThickHalf - TracingValues.Painters.CandyPainter.SecondThick);
            Vector2 p1 = _splineCalculator.GetSplinePoint(timePrev, -TracingValues.Painters.CandyPainter.BaseThickHalf - TracingValues.Painters.CandyPainter.SecondThick * 0.5f);
            Vector2 p2 = _splineCalculator.GetSplinePoint(time, -TracingValues.Painters.CandyPainter.BaseThickHalf - TracingValues.Painters.CandyPainter.SecondThick * 0.5f);
            Vector2 p3 = _splineCalculator.GetSplinePoint(time - sweetLength * 0.2f, -TracingValues.Painters.CandyPainter.BaseThickHalf - TracingValues.Painters.CandyPainter.SecondThick);
            MeshUtil.AddTetragon(_metaMesh, p0, p1, p2, p3, _colorSweet);

            p0 = _splineCalculator.GetSplinePoint(timePrev, -TracingValues.Painters.CandyPainter.BaseThickHalf - TracingValues.Painters.CandyPainter.SecondThick * 0.5f);
            p1 = _splineCalculator.GetSplinePoint(timePrev, -TracingValues.Painters.CandyPainter.BaseThickHalf);
            p2 = _splineCalculator.GetSplinePoint(time, -TracingValues.Painters.CandyPainter.BaseThickHalf);
            p3 = _splineCalculator.GetSplinePoint(time, -TracingValues.Painters.CandyPainter.BaseThickHalf - TracingValues.Painters.CandyPainter.SecondThick * 0.5f);
            MeshUtil.AddTetragon(_metaMesh, p0, p1, p2, p3, _colorSweet);

            float sweetStartPrevTime = sweetStartTime - sweetLength;
            float sweetStartDiffTime = sweetStartTime - sweetLength * 0.2f;
            // Target times for the far end of the strips. A step at the sweet's start targets
            // start - sweetLength, and a step at its end targets start - 0.2*sweetLength, varying
            // linearly in between.
            float p0Time = sweetStartPrevTime + (sweetStartDiffTime - sweetStartPrevTime) * (timePrev - sweetStartTime) / (sweetEndTime - sweetStartTime);
            float p2Time = sweetStartPrevTime + (sweetStartDiffTime - sweetStartPrevTime) * (time - sweetStartTime) / (sweetEndTime - sweetStartTime);

            float length = TracingValues.Painters.CandyPainter.BaseThickHalf * 2;
            float lengthSq = length * length;

            // lengthSq divides here and multiplies back in the loop, so it cancels;
            // diffTime*lengthSq is simply the time lag to the target.
            float diffTime0 = (timePrev - p0Time) / lengthSq;
            float diffTime2 = (time - p2Time) / lengthSq;

            p0 = _splineCalculator.GetSplinePoint(timePrev, -TracingValues.Painters.CandyPainter.BaseThickHalf);
            p3 = _splineCalculator.GetSplinePoint(time, -TracingValues.Painters.CandyPainter.BaseThickHalf);

            int parts = 10;

            for (int i = 1; i <= parts; i++)
            {
                // The lag grows with i squared: i*i*0.01 runs 0.01, 0.04, ... 1, so at i=10 the
                // point reaches p0Time or p2Time exactly. This gives a curved edge instead of a
                // straight one.
                float currentTimeP0 = timePrev - diffTime0 * lengthSq * i * i * 0.01f;
                float currentTimeP2 = time - diffTime2 * lengthSq * i * i * 0.01f;

                float endsFactor0 = PainterUtil.CalculateEndsFactor(currentTimeP0, _endsTime, 0f);
                float endsFactor2 = PainterUtil.CalculateEndsFactor(currentTimeP2, _endsTime, 0f);

                // The offset length*0.1*i - BaseThickHalf climbs from -0.8*BaseThickHalf at i=1 to
                // +BaseThickHalf at i=10, scaled by the ends factor.
                p1 = _splineCalculator.GetSplinePoint(currentTimeP0, endsFactor0 * (length * 0.1f * i - TracingValues.Painters.CandyPainter.BaseThickHalf));
                p2 = _splineCalculator.GetSplinePoint(currentTimeP2, endsFactor2 * (length * 0.1f * i - TracingValues.Painters.CandyPainter.BaseThickHalf));

                MeshUtil.AddTetragon(_metaMesh, p0, p1, p2, p3, _colorSweet);

                // Each strip's far edge becomes the next strip's near edge, which keeps the strips
                // joined.
                p0 = p1;
                p3 = p2;
            }
        }

        void ProcessAnimation()
        {
            ProcessAnimationStartState();

            float lifeTime = Time.time - _animationStartTime;
            // PingPong of half the elapsed time rises from 0 to 1 over the first 2 seconds, falls
            // back over the next 2, and repeats.
            float pingPongTime = Mathf.PingPong(lifeTime * 0.5f, 1f);

            _colorSweet = Color.Lerp(TracingValues.Painters.CandyPainter.ColorSweet, TracingValues.Painters.CandyPainter.ColorSweetAlpha, pingPongTime);

            // The scale runs from 1 to 2, lengthening every sweet and widening their spacing, so
            // fewer sweets fit as it grows.
            RecalculateSweetsTimes(1 + pingPongTime);

            _mesh.Clear();
            // _basePoints, _endsTime and the shine intervals are not recomputed here; they come
            // from the last UpdateView.
            _metaMesh = new MeshUtil.MetaMesh();

            PainterUtil.UpdateBaseView(_metaMesh, _basePoints, _baseColors, OnBaseViewUpdatedAt);
            MeshUtil.ApplyFor(_mesh, _metaMesh);
        }

        void ProcessAnimationStartState()
        {
            if (!_animationStarted)
            {
                // The sound name is formatted from the Candy enum value in lower case.
                SoundService.PlaySound(string.Format("sfx_sfx_tracing_{0}_finish", TracePainter.Type.Candy.ToString().ToLower()), SoundService.SoundType.SFX);
                _animationStartTime = Time.time;
                // No shown code clears this flag, so the sound plays and the start time is set
                // once per painter.
                _animationStarted = true;
            }
        }
    }
}
