/*
 * Stores up to a fixed number of 2D control points and evaluates a Catmull-Rom curve through them,
 * optionally shifted sideways along per-point normals to give stroke edges. Each add or remove
 * recomputes the normals of the last three points and a 200-entry table of cumulative arc length
 * sampled at even time steps. The table maps between curve time (0 to 1 over all segments) and
 * distance, forwards from the start or backwards from the end. Removing points only lowers the
 * count, so callers rely on add and remove being kept in step.
 */
using UnityEngine;

namespace Velterel.View.TracingManagers
{
    public class SplineCalculator
    {
        /// <summary>
        /// Number of time samples in the arc-length table, including time 0.
        /// </summary>
        private static int NumLengthsByTime = 200;
        
        private float[] _pointsX;
        private float[] _pointsY;
        private float[] _normalsX;
        private float[] _normalsY;
        private float[] _lengthsByTime;
        private int _numPoints;

        /// <summary>
        /// Capacity is fixed; adding more points than maxPoints indexes past the arrays.
        /// </summary>
        public SplineCalculator(int maxPoints = 100)
        {
            _pointsX = new float[maxPoints];
            _pointsY = new float[maxPoints];
            _normalsX = new float[maxPoints];
            _normalsY = new float[maxPoints];
            _lengthsByTime = new float[NumLengthsByTime];
            _numPoints = 0;
        }
        
        public int NumPoints
        {
            get { return _numPoints; }
        }
        
        public Vector2 GetPointAt(int index)
        {
            return new Vector2(_pointsX[index], _pointsY[index]);
        }
        
        public Vector2 GetNormalAt(int index)
        {
            return new Vector2(_normalsX[index], _normalsY[index]);
        }
        
        public Vector2 GetTangentAt(int index)
        {
            // The tangent is the normal rotated a quarter turn clockwise.
            return new Vector2(_normalsY[index], -_normalsX[index]);
        }

        public float GetLengthFor(float time)
        {
            int lastIndex = _lengthsByTime.Length - 1;
            // Rounds to the nearest table sample. Example: time 0.25 gives 0.25 × 199 = 49.75,
            // which rounds to index 50.
            int index = Mathf.RoundToInt(time * lastIndex);
            
            return _lengthsByTime[Mathf.Clamp(index, 0, lastIndex)];
        }

        public float GetTotalLength()
        {
            return _lengthsByTime[_lengthsByTime.Length - 1];
        }
        
        public float GetTimeFor(float length)
        {
            int index = 0;
            // Linear scan for the first sample whose cumulative length reaches the target, so the
            // result is rounded up to the next 1/199 step; a length beyond the total gives 1.
            while (index < _lengthsByTime.Length && _lengthsByTime[index] < length)
            {
                index++;
            }
            return Mathf.Clamp(((float) (index * 1f / (_lengthsByTime.Length - 1))), 0f, 1f);
        }
        
        public float GetTimeForReverse(float reverseLength)
        {
            int index = _lengthsByTime.Length - 1;
            var totalLength = GetTotalLength();
            // Same scan from the end, measuring the distance back from the end of the curve; a
            // reverseLength larger than the total walks to -1 and is clamped to 0.
            while (index >= 0 && totalLength - _lengthsByTime[index] < reverseLength)
            {
                index--;
            }
            return Mathf.Clamp(((float) (index * 1f / (_lengthsByTime.Length - 1))), 0f, 1f);
        }
        
        public void AddPoint(Vector2 point)
        {
            _pointsX[_numPoints] = point.x;
            _pointsY[_numPoints] = point.y;
            _numPoints++;
            UpdateNormals();
            RecalculateLengthsByTime();
        }
        
        public void RemovePoints(int num)
        {
            // Only the count changes; the stored values past it stay and are overwritten by later
            // AddPoint calls.
            _numPoints -= num;
            UpdateNormals();
            RecalculateLengthsByTime();
        }
        
        /// <summary>
        /// inNormal shifts every control point along its normal before interpolating, so opposite
        /// signs give the two edges of a stroke.
        /// </summary>
        public Vector2 GetSplinePoint(float time, float inNormal)
        {
            if (_numPoints == 0)
            {
                return Vector2.zero;
            }

            if (_numPoints == 1)
            {
                return new Vector2(_pointsX[0], _pointsY[0]);
            }

            time = float.IsNaN(time) ? 0f : time;
            time = time < 0f ? 0f : time > 1f ? 1f : time;

            int lastIndex = _numPoints - 1;
            // Time spans all segments evenly. Example: 5 points, time 0.6 gives 4 × 0.6 = 2.4, so
            // p1 = 2 and local time lt = 0.4, with p0 = 1, p2 = 3, p3 = 4.
            int p1 = (int) (lastIndex * time);
            float lt = lastIndex * time - p1;

            // At the ends the missing neighbours are replaced by the end point itself, so the
            // curve still starts and finishes exactly on the first and last points.
            int p0 = p1 > 0 ? p1 - 1 : 0;
            int p2 = p1 < lastIndex ? p1 + 1 : lastIndex;
            int p3 = p1 < lastIndex - 1 ? p1 + 2 : lastIndex;

            float p0x = _pointsX[p0] + _normalsX[p0] * inNormal;
            float p1x = _pointsX[p1] + _normalsX[p1] * inNormal;
            float p2x = _pointsX[p2] + _normalsX[p2] * inNormal;
            float p3x = _pointsX[p3] + _normalsX[p3] * inNormal;

            float p0y = _pointsY[p0] + _normalsY[p0] * inNormal;
            float p1y = _pointsY[p1] + _normalsY[p1] * inNormal;
            float p2y = _pointsY[p2] + _normalsY[p2] * inNormal;
            float p3y = _pointsY[p3] + _normalsY[p3] * inNormal;
            
            return new Vector2(GetCatmullRom(p0x, p1x, p2x, p3x, lt), GetCatmullRom(p0y, p1y, p2y, p3y, lt));
        }
        
        private void RecalculateLengthsByTime()
        {
            float sumLength = 0f;
            _lengthsByTime[0] = 0f;

            // Cumulative straight-line distance between consecutive samples; the last entry is the
            // total length used by the time-for-length lookups.
            Vector2 prevPoint = GetSplinePoint(0, 0f);
            
            for (int i = 1; i < _lengthsByTime.Length; i++)
            {
                float time = i * 1f / (_lengthsByTime.Length - 1);
                Vector2 point = GetSplinePoint(time, 0f);
                float distance = (point - prevPoint).magnitude;
                prevPoint = point;
                sumLength += distance;
                _lengthsByTime[i] = sumLength;
            }
        }

        private void UpdateNormals()
        {
            // A new point only affects the normals of points up to two indices before it, so only
            // the last three are recomputed.
            for (int index = (_numPoints > 3 ? _numPoints - 3 : 0); index < _numPoints; index++)
            {
                UpdateNormal(index);
            }
        }

        private void UpdateNormal(int index)
        {
            int lastIndex = _numPoints - 1;

            int index0 = index > 1 ? index - 2 : 0;
            int index1 = index > 0 ? index - 1 : 0;
            int index2 = index < lastIndex ? index + 1 : lastIndex;
            int index3 = index < lastIndex - 1 ? index + 2 : lastIndex;

            // Samples the curve just before the point (0.99 along the previous segment) and just
            // after (0.01 along the next) to estimate the local direction.
            float p0x = GetCatmullRom(_pointsX[index0], _pointsX[index1], _pointsX[index], _pointsX[index2], 0.99f);
            float p0y = GetCatmullRom(_pointsY[index0], _pointsY[index1], _pointsY[index], _pointsY[index2], 0.99f);

            float p1x = GetCatmullRom(_pointsX[index1], _pointsX[index], _pointsX[index2], _pointsX[index3], 0.01f);
            float p1y = GetCatmullRom(_pointsY[index1], _pointsY[index], _pointsY[index2], _pointsY[index3], 0.01f);

            // (x, y) is the direction p0→p1 rotated a quarter turn counter-clockwise, so normals
            // point to the left of the travel direction.
            float x = p0y - p1y;
            float y = p1x - p0x;
            float length = Mathf.Sqrt(x * x + y * y);

            // Coincident samples, as with the duplicated starting point, give a zero normal
            // instead of dividing by zero.
            _normalsX[index] = length > 0f ? x / length : 0f;
            _normalsY[index] = length > 0f ? y / length : 0f;
        }

        /// <summary>
        /// Uniform Catmull-Rom: returns f1 at time 0 and f2 at time 1, with tangents set by the
        /// outer neighbours.
        /// </summary>
        private float GetCatmullRom(float f0, float f1, float f2, float f3, float time)
        {
            float cr0 = f1;
            float cr1 = 0.5f * (f2 - f0);
            float cr2 = 0.5f * (2f * f0 - 5f * f1 + 4f * f2 - f3);
            float cr3 = 0.5f * (-f0 + 3f * f1 - 3f * f2 + f3);
            
            return cr0 + cr1 * time + cr2 * time * time + cr3 * time * time * time;
        }
    }
}
