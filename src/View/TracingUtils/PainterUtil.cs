/*
 * Shared geometry helpers for spline painters that write into a MeshUtil.MetaMesh.
 * CalculateEndsFactor gives the 0-to-1 width multiplier that rounds off stroke ends, and the other
 * drawing helpers here use it. UpdateBaseView lays colored bands between columns of precomputed
 * edge points, and AddCustomPath draws a capped strip along a parameter range.
 * RecalculateShinesTimes fills three highlight ranges, which AddShinesAt then draws one sample
 * step at a time.
 */
using System;
using System.Collections.Generic;
using Velterel.View.TracingManagers;
using Velterel.View.Utils;
using UnityEngine;

namespace Velterel.View.TracingUtils
{
    public static class PainterUtil
    {
        /// <summary>
        /// Returns the width multiplier along the spline parameter: 0 up to timeStart, then a
        /// quarter-circle rise to 1 at timeEnds, 1 in the middle, and the mirrored fall near 1.
        /// Both section bounds are capped at 0.5. For example, with timeStart 0 and timeEnds 0.1,
        /// time 0.05 gives value 0.5 and sqrt(0.75) ≈ 0.87, and time 0.95 gives the same result at
        /// the far end.
        /// </summary>
        public static float CalculateEndsFactor(float time, float timeEnds, float timeStart = 0f)
        {
            // A zero taper length means full width everywhere, including at the very ends.
            if (timeEnds == 0f)
            {
                return 1f;
            }

            var sectionEnds = timeEnds > 0.5f ? 0.5f : timeEnds;
            var sectionStart = timeStart > 0.5f ? 0.5f : timeStart;
            // Equal start and end sections would divide by zero in the formulas below, so the
            // width is 0 in that case.
            if (time <= sectionStart || time >= 1f - sectionStart || sectionEnds == sectionStart)
            {
                return 0f;
            }

            if (time < sectionEnds)
            {
                var value = 1 - (time - sectionStart) / (sectionEnds - sectionStart);
                return Mathf.Sqrt(1 - value * value);
            }

            if (time >= 1f - sectionEnds)
            {
                var value = (time + sectionEnds - 1) / (sectionEnds - sectionStart);
                return Mathf.Sqrt(1 - value * value);
            }

            return 1f;
        }
        
        /// <summary>
        /// For each pair of adjacent rows, adds one quad per color between columns c and c+1, so
        /// basePoints needs colors.Length + 1 columns, and n rows give n - 1 segments. After a
        /// segment's bands are added, OnUpdatedAt receives that segment's first row index, letting
        /// painters add further geometry per segment.
        /// </summary>
        public static void UpdateBaseView(MeshUtil.MetaMesh metaMesh, Vector2[,] basePoints, 
            Color[] colors, Action<int> OnUpdatedAt = null)
        {
            var points = basePoints;
            for (var i = 0; i < points.GetLength(0) - 1; i++)
            {
                for (var colorIndex = 0; colorIndex < colors.Length; colorIndex++)
                {
                    MeshUtil.AddTetragon(metaMesh, points[i, colorIndex + 1],
                        points[i, colorIndex], points[i + 1, colorIndex], points[i + 1, colorIndex + 1],
                        colors[colorIndex]);
                }

                OnUpdatedAt?.Invoke(i);
            }
        }

        /// <summary>
        /// Draws a strip of width 2·halfThick, centered NormalInByTime(elapsed) off the spline from
        /// timeStart to timeEnd, with round caps sized by the local taper. Both bounds are first
        /// snapped down to a multiple of timeStep; for example, a step of 0.01 turns 0.237 into
        /// about 0.23. Nothing is drawn unless the snapped start lies strictly between 0 and 1 and
        /// the end is past it.
        /// </summary>
        public static void AddCustomPath(SplineCalculator splineCalculator, MeshUtil.MetaMesh metaMesh, 
            float endsTime, float timeStep, float timeStart, float timeEnd, Color color, float halfThick,
            NormalInByTime NormalInByTime)
        {
            timeStart = (int) (timeStart / timeStep) * timeStep;
            timeEnd = (int) (timeEnd / timeStep) * timeStep;
            if (timeStart > 0f && timeStart < 1f && timeEnd > timeStart)
            {
                timeEnd = timeEnd < 1f ? timeEnd : 1f;
                var endsFactor = CalculateEndsFactor(timeStart, endsTime);
                var inNormal = NormalInByTime(0f);
                var start1 = splineCalculator.GetSplinePoint(timeStart, (inNormal - halfThick) * endsFactor);
                var start2 = splineCalculator.GetSplinePoint(timeStart, (inNormal + halfThick) * endsFactor);
                MeshUtil.AddCircle(metaMesh, (start1 + start2) / 2f, halfThick * endsFactor, color);
                // Each step reuses the previous step's far edge as its near edge, so the strip is
                // continuous.
                for (var time = timeStart; time <= timeEnd; time += timeStep)
                {
                    endsFactor = CalculateEndsFactor(time, endsTime);
                    inNormal = NormalInByTime(time - timeStart);

                    var end2 = splineCalculator.GetSplinePoint(time, (inNormal + halfThick) * endsFactor);
                    var end1 = splineCalculator.GetSplinePoint(time, (inNormal - halfThick) * endsFactor);
                    MeshUtil.AddTetragon(metaMesh, start1, start2, end2, end1, color);

                    start1 = end1;
                    start2 = end2;
                }

                MeshUtil.AddCircle(metaMesh, (start1 + start2) / 2f, halfThick * endsFactor, color);
            }
        }
        
        /// <summary>
        /// Clears both lists and fills them with three highlight ranges, each snapped down to a
        /// multiple of timeStep. The first is 0.05 long and starts at startLength, the middle one
        /// runs from startLength + 0.3 to the reverse lookup of that length, and the last ends at
        /// the reverse lookup of startLength. When two lookups return the same parameter, one is
        /// moved by one step (three for the middle start), so ranges do not collapse or touch.
        /// </summary>
        public static void RecalculateShinesTimes(SplineCalculator splineCalculator, float timeStep, float startLength,
            List<float> shinesStartsTimes, List<float> shinesEndsTimes)
        {
            var start = splineCalculator.GetTimeFor(startLength);
            var end = splineCalculator.GetTimeFor(startLength + 0.05f);
            end = start == end ? start + timeStep : end;
            var startReverse = splineCalculator.GetTimeForReverse(startLength);
            var endReverse = splineCalculator.GetTimeForReverse(startLength + 0.05f);
            endReverse = startReverse == endReverse ? startReverse - timeStep : endReverse;

            var start2 = splineCalculator.GetTimeFor(startLength + 0.3f);
            var start2Reverse = splineCalculator.GetTimeForReverse(startLength + 0.3f);
            start2 = start2 == end ? end + 3 * timeStep : start2;
            start2Reverse = start2Reverse == endReverse ? endReverse - 3 * timeStep : start2Reverse;

            shinesStartsTimes.Clear();
            shinesEndsTimes.Clear();

            shinesStartsTimes.Add(timeStep * (int) (start / timeStep));
            shinesEndsTimes.Add(timeStep * (int) (end / timeStep));

            shinesStartsTimes.Add(timeStep * (int) (start2 / timeStep));
            shinesEndsTimes.Add(timeStep * (int) (start2Reverse / timeStep));

            shinesStartsTimes.Add(timeStep * (int) (endReverse / timeStep));
            shinesEndsTimes.Add(timeStep * (int) (startReverse / timeStep));
        }
        
        /// <summary>
        /// Adds the part of each highlight range that overlaps the step from timePrev to time, as a
        /// quad centered inNormal·scale off the spline with each end tapered by its own ends
        /// factor. A round cap is added at a range boundary when that boundary plus windowSize
        /// falls in (time, timeNext], so as index advances each boundary gets at most one cap. The
        /// cap radius uses the taper at time.
        /// </summary>
        public static void AddShinesAt(Vector2[,] basePoints, int index,
            List<float> shinesStartsTimes, List<float> shinesEndsTimes,
            SplineCalculator splineCalculator, MeshUtil.MetaMesh metaMesh,
            float endsTime, float endsStartTime, float timeStep, float inNormal
            , Color color, float halfThick, float scale = 1f)
        {
            var windowSize = 0.01f;
            var time = index * 1f / (basePoints.GetLength(0) - 1);
            var timePrev = (index - 1) * 1f / (basePoints.GetLength(0) - 1);
            var timeNext = (index + 1) * 1f / (basePoints.GetLength(0) - 1);
            var endsFactor = CalculateEndsFactor(time, endsTime, endsStartTime);

            for (var i = 0; i < shinesEndsTimes.Count; i++)
            {
                if (time > shinesStartsTimes[i] && timePrev < shinesEndsTimes[i])
                {
                    var start = timePrev < shinesStartsTimes[i] ? shinesStartsTimes[i] : timePrev;
                    var end = time > shinesEndsTimes[i] ? shinesEndsTimes[i] : time;
                    var endsFactorStart = CalculateEndsFactor(start, endsTime);
                    var endsFactorEnd = CalculateEndsFactor(end, endsTime);
                    var v0 = splineCalculator.GetSplinePoint(start,
                        (inNormal * scale - halfThick) * endsFactorStart);
                    var v1 = splineCalculator.GetSplinePoint(start,
                        (inNormal * scale + halfThick) * endsFactorStart);
                    var v2 = splineCalculator.GetSplinePoint(end,
                        (inNormal * scale + halfThick) * endsFactorEnd);
                    var v3 = splineCalculator.GetSplinePoint(end,
                        (inNormal * scale - halfThick) * endsFactorEnd);
                    MeshUtil.AddTetragon(metaMesh, v0, v1, v2, v3, color);
                }

                if (shinesStartsTimes[i] + windowSize > time &&
                    shinesStartsTimes[i] + windowSize <= timeNext)
                {
                    var circle1 =
                        splineCalculator.GetSplinePoint(shinesStartsTimes[i],
                            inNormal * scale * CalculateEndsFactor(shinesStartsTimes[i],
                                endsTime));
                    MeshUtil.AddCircle(metaMesh, circle1, halfThick * endsFactor, color);
                }

                if (shinesEndsTimes[i] + windowSize > time &&
                    shinesEndsTimes[i] + windowSize <= timeNext)
                {
                    var circle1 =
                        splineCalculator.GetSplinePoint(shinesEndsTimes[i],
                            inNormal * scale * CalculateEndsFactor(shinesEndsTimes[i],
                                endsTime));
                    MeshUtil.AddCircle(metaMesh, circle1, halfThick * endsFactor, color);
                }
            }
        }
        
        /// <summary>
        /// Returns the normal offset for a given time elapsed since the start of a path drawn by
        /// AddCustomPath.
        /// </summary>
        public delegate float NormalInByTime(float time);
    }
}
