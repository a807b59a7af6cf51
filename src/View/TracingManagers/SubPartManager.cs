/*
 * Checks one continuous touch against an ordered list of waypoints and reports the trace as spline
 * point events. A touch must begin near the first waypoint, then move forward only to the current
 * or next waypoint while staying within the allowed divergence, or the attempt fails. Passing a
 * waypoint commits the closest point the finger reached to the previous one. The live finger
 * position is kept as one replaceable tail point. Failure reports exactly as many removals as this
 * attempt added and resets; reaching the last waypoint reports it and OnSuccess, then stops
 * processing touches.
 */
using System;
using System.Collections.Generic;
using Velterel.Utils;
using UnityEngine;

namespace Velterel.View.TracingManagers
{
    public class SubPartManager
    {
        public Action OnBegin = () => { };
        public Action OnFail = () => { };
        public Action OnSuccess = () => { };
        public Action<Vector2> OnPointAdded = (point) => { };
        public Action<int> OnPointsRemoved = (num) => { };

        private Transform _root;
        private float _maxDivergence = 1.5f;
        private float _deltaBetweenWaypoints = 1f;
        private List<Vector2> _waypoints = new List<Vector2>();
        /// <summary>
        /// -1 means no trace is in progress; Begin sets it to 0.
        /// </summary>
        private int _currentWaypointIndex = -1;
        private Vector2 _lastScreenPoint;
        private Vector2 _lastPoint;
        /// <summary>
        /// True while a live tail point, the last position the finger moved to, is in the reported
        /// spline and must be removed before the next one is added.
        /// </summary>
        private bool _lastPointExist;
        /// <summary>
        /// Closest point to the current waypoint seen so far; it is committed as a spline point
        /// when the next waypoint is passed.
        /// </summary>
        private Vector2 _currentNearestPoint;
        private bool _actived;
        /// <summary>
        /// Keeps a touch that stays in the begin state from being processed as a new start each
        /// frame.
        /// </summary>
        private bool _wasTouchBegin;
        
        public SubPartManager(Transform root, float maxDivergence, List<Vector2> waypoints)
        {
            _root = root;
            _maxDivergence = maxDivergence;
            _waypoints = waypoints;
            ResetUserResult();
        }
        
        public void Activate()
        {
            _actived = true;
        }
        
        public void Begin()
        {
            _currentWaypointIndex = 0;
            _currentNearestPoint = _waypoints[0];
        }

        public void Update()
        {
            if (_actived)
            {
                ProcessTouches();
            }
        }

        private void ResetUserResult()
        {
            _lastScreenPoint = Vector2.zero;
            _lastPoint = Vector2.zero;
            _lastPointExist = false;
            _currentNearestPoint = Vector2.zero;
            _currentWaypointIndex = -1;
        }
        
        private void ProcessFail()
        {
            // Removes the tail point plus one committed point for each waypoint from index 2 up to
            // the current one. Example: at index 3 with a tail point, 1 + 2 = 3 points are
            // removed.
            OnPointsRemoved((_lastPointExist ? 1 : 0) + (_currentWaypointIndex > 1 ? _currentWaypointIndex - 1 : 0));
            ResetUserResult();
            OnFail();
        }

        private void ProcessTouches()
        {
            if (TouchUtil.IsTouchBegin && !_wasTouchBegin)
            {
                _wasTouchBegin = true;
                ProcessTouchBegin();
            }
            else if (TouchUtil.IsTouchMove)
            {
                ProcessTouchMove();
            }
            else if (TouchUtil.IsTouchEnd)
            {
                ProcessTouchEnd();
                _wasTouchBegin = false;
            }
        }

        private void ProcessTouchBegin()
        {
            // A touch-begin while a trace is running is ignored.
            if (_currentWaypointIndex < 0)
            {
                _lastScreenPoint = TouchUtil.GetTouchPosition();
                _lastPoint = Camera.main.ScreenToWorldPoint(_lastScreenPoint);
                
                int nearestWaypointIndex = GetNearestWaypointIndex(_lastPoint);
                float divergence = (_waypoints[nearestWaypointIndex] - _lastPoint).magnitude;
                // At this point the search window holds only waypoint 0, so the index check always
                // passes and only the divergence decides.
                if (nearestWaypointIndex == 0 && divergence <= _maxDivergence)
                {
                    OnBegin();
                    Begin();
                    // A sub-part of two waypoints under 0.5 units apart counts as a dot and
                    // succeeds as soon as it is touched.
                    if (_waypoints.Count == 2)
                    {
                        if ((_waypoints[0] - _waypoints[1]).magnitude < 0.5f)
                        {
                            _actived = false;
                            OnPointAdded(_waypoints[_waypoints.Count - 1]);
                            OnSuccess();
                        }
                    }
                }
                else
                {
                    ProcessFail();
                }
            }
        }

        private void ProcessTouchMove()
        {
            if (_currentWaypointIndex >= 0)
            {
                var screenPosition = TouchUtil.GetTouchPosition();
                // Moves of one screen pixel or less are ignored.
                if ((screenPosition - _lastScreenPoint).magnitude > 1f)
                {
                    _lastScreenPoint = screenPosition;
                    ProcessMoving();
                }
            }
        }

        private void ProcessTouchEnd()
        {
            if (_currentWaypointIndex >= 0)
            {
                ProcessFail();
            }
        }

        private void ProcessMoving()
        {
            Vector2 point = Camera.main.ScreenToWorldPoint(_lastScreenPoint);
            int nearestWaypointIndex = GetNearestWaypointIndex(point);
            float divergence = (_waypoints[nearestWaypointIndex] - point).magnitude;
            
            // The nearest waypoint is searched only among the current and next ones, so any index
            // found is current or later; straying past _maxDivergence from it fails the attempt.
            if (nearestWaypointIndex >= _currentWaypointIndex && divergence <= _maxDivergence)
            {
                ProcessNearestWaypointIndex(nearestWaypointIndex, _lastPoint, point);
                _lastPoint = point;
                ProcessPathChangedOrSuccess();
            }
            else
            {
                ProcessFail();
            }
        }
        
        private void ProcessNearestWaypointIndex(int index, Vector2 lastPoint, Vector2 point)
        {
            if (index == _currentWaypointIndex)
            {
                UpdateCurrentNearestPoint(index, _lastPoint, point);
            }
            else if (index >= _currentWaypointIndex + 1)
            {
                ChangeWaypoint(index, _lastPoint, point);
            }
        }

        private void UpdateCurrentNearestPoint(int index, Vector2 lastPoint, Vector2 point)
        {
            // The chosen point lies on the segment from the previous to the current finger
            // position, placed by the ratio of their distances to the waypoint. Example: distances
            // 1 and 3 place it 0.25 along from the previous position.
            Vector2 nearestPoint = GetNearestPointTo(_waypoints[index], _lastPoint, point);
            // Only a point closer to the waypoint replaces the stored one, so the closest approach
            // is kept.
            if ((nearestPoint - _waypoints[index]).magnitude < (_currentNearestPoint - _waypoints[index]).magnitude)
            {
                _currentNearestPoint = nearestPoint;
            }
        }

        private void ChangeWaypoint(int index, Vector2 lastPoint, Vector2 point)
        {
            RemoveLastPointIfExist();
            // Commits the best approach to each passed waypoint before moving on; the first and
            // the current one add nothing here.
            for (int i = _currentWaypointIndex + 1; i <= index; i++)
            {
                // Ignore first point
                if (i > 1)
                {
                    UpdateCurrentNearestPoint(i - 1, _lastPoint, point);
                    OnPointAdded(this._currentNearestPoint);
                }
            }
            _currentWaypointIndex = index;
            // Starts the closest-approach tracking for the newly reached waypoint from this move
            // segment.
            UpdateCurrentNearestPoint(_currentWaypointIndex, _lastPoint, point);
        }
        
        private void ProcessPathChangedOrSuccess()
        {
            // Reaching the last waypoint counts as success; its exact position is reported instead
            // of the finger position.
            if (_currentWaypointIndex == _waypoints.Count - 1)
            {
                _actived = false;
                OnPointAdded(_waypoints[_waypoints.Count - 1]);
                OnSuccess();
            }
            else
            {
                // The previous tail is removed and the new finger position is added, so the spline
                // follows the finger with one moving end point.
                RemoveLastPointIfExist();
                OnPointAdded(_lastPoint);
                _lastPointExist = true;
            }
        }
        
        private void RemoveLastPointIfExist()
        {
            if (_lastPointExist)
            {
                OnPointsRemoved(1);
                _lastPointExist = false;
            }
        }
        
        private Vector2 GetNearestPointTo(Vector2 point, Vector2 p0, Vector2 p1)
        {
            float length1 = (point - p0).magnitude;
            float length2 = (point - p1).magnitude;
            // Weights are the distances to each end, so the result lies nearer the end closer to
            // the waypoint.
            return Vector2.Lerp(p0, p1, length1 / (length1 + length2));
        }

        private int GetNearestWaypointIndex(Vector2 point)
        {
            int nearestIndex = 0;
            float minDistance = float.MaxValue;
            // The window is the current and next waypoint; with index -1 it is waypoint 0 alone.
            for (int i = Mathf.Max(_currentWaypointIndex, 0); i < Mathf.Min(_currentWaypointIndex + 2, _waypoints.Count); i++)
            {
                float distance = (point - _waypoints[i]).magnitude;
                if (distance < minDistance)  
                {
                    minDistance = distance;
                    nearestIndex = i;
                }
            }  
            return nearestIndex;
        }
    }
}
