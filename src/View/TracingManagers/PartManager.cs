/*
 * Runs the tracing of one Part, a sequence of SubParts each traced by its own SubPartManager
 * against waypoints from the GuidePointsManager. Only the current sub-part is activated; its point
 * added and removed events feed one shared SplineCalculator that the TracePainter draws from. When
 * a sub-part succeeds the next one is activated, and if the finger is still down it begins
 * immediately so the stroke carries on. After the last one the spline is given an extended end
 * point, guides are hidden and OnSuccess fires. View refreshes are batched through a flag and
 * applied once per Update.
 */
using System;
using System.Collections.Generic;
using Velterel.Service;
using Velterel.Utils;
using Velterel.View.TracingVO;
using UnityEngine;

namespace Velterel.View.TracingManagers
{
    public class PartManager
    {
        public Action OnSuccess = () => { };

        private Transform _root;
        private TracePainter.Type _painterType;
        /// <summary>
        /// Largest distance, in world units, the touch may stray from the nearest waypoint before a
        /// sub-part fails; passed on to every SubPartManager.
        /// </summary>
        private float _maxDivergence = 1.5f;
        private SplineCalculator _splineCalculator = new SplineCalculator();
        private GuidePointsManager _guidePointsManager;
        private Part _part;
        private List<SubPartManager> _subPartManagers = new List<SubPartManager>();
        private int _currentSubPartIndex = -1;
        private TracePainter _tracePainter;
        /// <summary>
        /// Set by each spline change and cleared after one UpdateView call, so several changes
        /// within a frame cause one redraw.
        /// </summary>
        private bool _mustUpdateTraceView;

        private bool _finished;
        private bool _animationActived;
        private bool _isTouched;
        
        public PartManager(Transform root, float z, TracePainter.Type painterType, float maxDivergence, GuidePointsManager guidePointsManager, Part part)
        {
            _root = root;
            _painterType = painterType;
            _maxDivergence = maxDivergence;
            _guidePointsManager = guidePointsManager;
            _part = part;

            // The painter is placed one unit in front of the guides' z and reads the same
            // SplineCalculator that the sub-part events modify.
            _tracePainter = new TracePainter(root, painterType, z - 1f, _splineCalculator);
            guidePointsManager.InitViewFor(part, z);
            AddSubPartManagers();
            
            // The start point must be added before GoSubPart, since sub-part points are appended
            // after it.
            ActivateAnimationImmediatelyIfNeed();
            AddStartSplinePoint();
            GoSubPart(0);
        }

        public void Update()
        {
            if (!_finished)
            {
                // Every sub-part manager is updated, but only activated ones process touches.
                _subPartManagers.ForEach(sm => sm.Update());
                UpdateTouchState();
            }
            // Trace view and animation keep updating after _finished so the final spline and
            // animation still show.
            UpdateTraceViewIfMust();
            UpdateTraceAnimationIfMust();
        }

        public void ActivateAnimation()
        {
            _animationActived = true;
        }

        public void Destroy()
        {
            _tracePainter.Destroy();
            _finished = true;
        }

        public void ActivateAnimationImmediatelyIfNeed()
        {
            if (_painterType == TracePainter.Type.Garden || _painterType == TracePainter.Type.Doughnut)
            {
                ActivateAnimation();
            }
        }
        
        private void UpdateTouchState()
        {
            // Tracks whether a finger is down across sub-part changes, so GoSubPart can decide
            // whether the next sub-part starts right away.
            if (TouchUtil.IsTouchBegin && !_isTouched)
            {
                _isTouched = true;
            }
            else if (TouchUtil.IsTouchEnd)
            {
                // Sound ID 1 is the one the tracing sound is played with in SubPartBeginHandler.
                SoundService.StopSoundEffectByID(1, false);
                _isTouched = false;
            }
        }
        
        private void UpdateTraceViewIfMust()
        {
            if (_mustUpdateTraceView)
            {
                _tracePainter.UpdateView();
                _mustUpdateTraceView = false;
            }
        }
        
        private void UpdateTraceAnimationIfMust()
        {
            if (_animationActived)
            {
                _tracePainter.UpdateAnimation();
            }
        }
        
        private void AddSubPartManagers()
        {
            for (int i = 0; i < _part.SubParts.Count; i++)
            {
                var subPartManager = new SubPartManager(_root, _maxDivergence, _guidePointsManager.GetWaypointsFor(_part.SubParts[i]));
                subPartManager.OnBegin = SubPartBeginHandler;
                subPartManager.OnFail = SubPartFailHandler;
                subPartManager.OnSuccess = SubPartSuccessHandler;
                subPartManager.OnPointAdded = SubPartPointAddedHandler;
                subPartManager.OnPointsRemoved = SubPartPointsRemovedHandler;
                
                _subPartManagers.Add(subPartManager);
            }
        }
        
        private void AddStartSplinePoint()
        {
            List<Vector2> startPoints = _guidePointsManager.GetWaypointsFor(_part.SubParts[0]);
            Vector2 pos1 = startPoints[0];
            Vector2 pos2 = startPoints[1];
            
            // Extends the spline 0.6 units before the first waypoint, away from the second.
            // Example: waypoints (0,0) and (1,0) give a start point at (-0.6,0).
            _splineCalculator.AddPoint(pos1 + (pos1 - pos2).normalized * 0.6f);
        }
        
        private void AddFinishSplinePoint()
        {
            List<Vector2> startPoints = _guidePointsManager.GetWaypointsFor(_part.SubParts[_part.SubParts.Count - 1]);
            Vector2 pos1 = startPoints[startPoints.Count - 1];
            Vector2 pos2 = startPoints[startPoints.Count - 2];
            
            // Adds an end point 0.6 units past the last waypoint along the direction from the
            // second-to-last waypoint to the last.
            _splineCalculator.AddPoint(pos1 + (pos1 - pos2).normalized * 0.6f);
        }
        
        private void GoSubPart(int index)
        {
            _currentSubPartIndex = index;
            _subPartManagers[index].Activate();
            _guidePointsManager.ShowFor(_part, _part.SubParts[index]);
            
            if (_isTouched)
            {
                _guidePointsManager.ChangeZForDrawing();
            }
            
            // The first sub-part waits for its own touch-begin check; later ones begin at once if
            // the finger is still down, so a continuous stroke carries into them.
            if (index > 0)
            {
                if (_isTouched)
                {
                    _subPartManagers[index].Begin();
                }
            }
        }

        private void SubPartBeginHandler()
        {
            // Picks one of three sound variants, as the int overload of Random.Range excludes its
            // upper bound; the name is built from the painter type in lower case.
            SoundService.PlaySound($"sfx_sfx_tracing_{_tracePainter.type.ToString().ToLower()}_0{UnityEngine.Random.Range(1,4)}", SoundService.SoundType.SFX, 1, true);
            _guidePointsManager.ChangeZForDrawing();
        }
        
        private void SubPartFailHandler()
        {
            SoundService.StopSoundEffectByID(1, false);
            _guidePointsManager.ChangeZForNonDrawing();
        }
        
        private void SubPartSuccessHandler()
        {
            _tracePainter.ReactOnSubGuideSuccess();

            // Moves on while sub-parts remain; after the last one the part is finished.
            if (_currentSubPartIndex < _part.SubParts.Count - 1)
            {
                GoSubPart(_currentSubPartIndex + 1);
            }
            else
            {
                _finished = true;
                // Drops the last spline point, which the final sub-part added as its end waypoint,
                // and replaces it with the extended finish point.
                _splineCalculator.RemovePoints(1);
                AddFinishSplinePoint();
                _mustUpdateTraceView = true;
                _guidePointsManager.Hide();
                OnSuccess.Invoke();
                SoundService.StopSoundEffectByID(1, false);
            }
        }

        private void SubPartPointAddedHandler(Vector2 point)
        {
            // Sub-part events mirror every added or removed tracing point into the shared spline.
            _splineCalculator.AddPoint(point);
            _mustUpdateTraceView = true;
        }
        
        private void SubPartPointsRemovedHandler(int num)
        {
            _splineCalculator.RemovePoints(num);
            _mustUpdateTraceView = true;
        }
    }
}
