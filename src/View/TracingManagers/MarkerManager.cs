/*
 * Lets the player paint yellow translucent strokes on the paper by dragging a marker, after first
 * dragging its cap onto it. Init builds, in order, a stencil mask, a vertex-coloured paint layer,
 * the marker with a child anchor at its tip, and the cap, then wires drag callbacks onto both.
 * While the marker is dragged, the anchor's world position feeds a chain of SplineCalculator
 * instances, and the whole paint mesh is rebuilt from them on every drag event. Releasing either
 * object tweens it back to its rest position. A per-object flag stops its scale pulse from
 * restarting while one is already running.
 */
using System.Collections.Generic;
using DG.Tweening;
using Velterel.Constants;
using Velterel.Service;
using Velterel.View.TracingConstants;
using Velterel.View.Utils;
using UnityEngine;

namespace Velterel.View.TracingManagers
{
    public class MarkerManager
    {
        /// <summary>
        /// Rest positions are static but set in the constructor, so every instance shares them and
        /// the last one constructed wins.
        /// </summary>
        private static Vector3 MarkerPosition;
        private static Vector3 MarkerCapPosition;
        private static Vector3 MarkerCapTarget;
        /// <summary>
        /// Yellow at half alpha; each quad of a stroke is given this vertex colour.
        /// </summary>
        private static Color ColorPaint = new Color(1f, 1f, 0f, 0.5f);
        /// <summary>
        /// Each stroke extends this far to either side of the spline along its normals, so strokes
        /// are 0.6 units wide.
        /// </summary>
        private static float PaintHalfThick = 0.3f;

        private Transform _transformRoot;
        private Transform _transformMarker;
        private Transform _transformMarkerAnchor;
        private Transform _transformMarkerCap;
        private DragItem _markerDragItem;
        private DragItem _markerCapDragItem;
        private bool _isMarkerNowScaling;
        private bool _isMarkerCapNowScaling;

        private Mesh _meshPaintLayer;
        private List<SplineCalculator> _splineCalculators = new List<SplineCalculator>();
        private SplineCalculator _currentSplineCalculator;
        /// <summary>
        /// Anchor position at the last committed spline point; the distance from it decides whether
        /// a drag event moves the tail point or commits a new one.
        /// </summary>
        private Vector2 _lastFixedPosition;
        
        public MarkerManager(Transform transformRoot)
        {
            _transformRoot = transformRoot;
            // The marker's x depends on the view width so it keeps to the right edge whatever the
            // screen size.
            MarkerPosition = new Vector3(ViewValues.ViewWidthHalf - 1.2f, -3.9f, 3f);
            MarkerCapPosition = new Vector3(2.15f, 4.5f, 2f);
            MarkerCapTarget = new Vector3(0f, 2.55f, -1f);
        }

        public void Init()
        {
            // The order matters: each Create step fills a field that later steps read, such as
            // _transformMarker, which the anchor is parented to, and the transforms that get
            // colliders in the Init*Drag steps.
            CreateMask();
            CreatePaintLayer();
            CreateMarker();
            CreateMarkerAnchor();
            CreateMarkerCap();
            InitMarkerDrag();
            InitMarkerCapDrag();
        }

        private void CreateMask()
        {
            Mesh meshMask = PaperViewUtil.CreatePaperMesh(Color.clear);
            GameObject goMask = new GameObject("Paint Mask");
            goMask.transform.SetParent(_transformRoot, false);
            // The mask sits one unit further along z than the paint layer at 15, and uses the
            // stencil-mask material, so paint is drawn only where the paper mesh wrote the
            // stencil.
            goMask.transform.localPosition = 16f * Vector3.forward;
            goMask.transform.localEulerAngles = Vector3.forward * TracingValues.Paper.RotationZ;
            MeshUtil.ApplyMeshFor(meshMask, goMask, Materials.StencilMask, false);
        }

        private void CreatePaintLayer()
        {
            _meshPaintLayer = new Mesh();
            GameObject goPaintLayer = new GameObject("Paint Layer");
            goPaintLayer.transform.SetParent(_transformRoot, false);
            goPaintLayer.transform.localPosition = 15f * Vector3.forward;
            MeshUtil.ApplyMeshFor(_meshPaintLayer, goPaintLayer, Materials.OnlyVerticesColorStencil, false);
        }

        private void CreateMarker()
        {
            _transformMarker = MarkerViewUtil.CreateMarker(new Vector2(0.08f, -0.1f)).transform;
            _transformMarker.SetParent(_transformRoot, false);
            _transformMarker.localPosition = MarkerPosition;
            // The 15-degree tilt is kept for the whole session; the cap is rotated to the same 15
            // degrees before it is snapped on.
            _transformMarker.localEulerAngles = new Vector3(0f, 0f, 15f);
        }

        private void CreateMarkerAnchor()
        {
            _transformMarkerAnchor = new GameObject("Anchor").transform;
            _transformMarkerAnchor.SetParent(_transformMarker, false);
            // The anchor is the marker's drawing tip: 2.8 local units up from the marker's origin.
            // Both painting and cap snapping measure from it.
            _transformMarkerAnchor.localPosition = 2.8f * Vector3.up;
        }

        private void CreateMarkerCap()
        {
            _transformMarkerCap = MarkerCapViewUtil.CreateMarkerCap(new Vector2(0.08f, -0.08f)).transform;
            _transformMarkerCap.SetParent(_transformRoot, false);
            _transformMarkerCap.localPosition = MarkerCapPosition;
            _transformMarkerCap.localEulerAngles = new Vector3(0f, 0f, 320f);
        }

        private void InitMarkerDrag()
        {
            _transformMarker.gameObject.AddComponent<BoxCollider2D>();
            _markerDragItem = _transformMarker.gameObject.AddComponent<DragItem>();
            _markerDragItem.OnDragBegin = MarkerDragBeginHandler;
            _markerDragItem.OnDrag = MarkerDragHandler;
            _markerDragItem.OnDragEnd = MarkerDragEndHandler;
        }

        private void InitMarkerCapDrag()
        {
            _transformMarkerCap.gameObject.AddComponent<BoxCollider2D>();
            _markerCapDragItem = _transformMarkerCap.gameObject.AddComponent<DragItem>();
            _markerCapDragItem.OnDragBegin = MarkerCapDragBeginHandler;
            _markerCapDragItem.OnDrag = MarkerCapDragHandler;
            _markerCapDragItem.OnDragEnd = MarkerCapDragEndHandler;
        }

        /// <summary>
        /// Adds the current anchor position twice: the first copy is a committed point and the
        /// second is the movable tail that ProcessMarkerDrag keeps replacing until the pen has
        /// moved far enough.
        /// </summary>
        private void StartNewSplineCalculator()
        {
            _currentSplineCalculator = new SplineCalculator();
            _splineCalculators.Add(_currentSplineCalculator);
            _lastFixedPosition = new Vector2(_transformMarkerAnchor.position.x, _transformMarkerAnchor.position.y);
            _currentSplineCalculator.AddPoint(_lastFixedPosition);
            _currentSplineCalculator.AddPoint(_lastFixedPosition);
        }

        private void ProcessMarkerDrag()
        {
            Vector2 anchorPosition = new Vector2(_transformMarkerAnchor.position.x, _transformMarkerAnchor.position.y);
            
            // Closer than 1.5 units to the last committed point, the tail is swapped for the new
            // position. Example: committed at (0,0), anchor at (1,0) replaces the tail; anchor at
            // (2,0) is appended and becomes the new committed point, so the next event starts a
            // new tail.
            if ((anchorPosition - _lastFixedPosition).magnitude < 1.5f)
            {
                _currentSplineCalculator.RemovePoints(1);
                _currentSplineCalculator.AddPoint(anchorPosition);
            }
            else
            {
                _currentSplineCalculator.AddPoint(anchorPosition);
                _lastFixedPosition = anchorPosition;
            
                // The calculator's arrays default to 100 slots; past 50 points a new calculator is
                // started at the current anchor, so strokes continue without gaps and each spline
                // stays short.
                if (_currentSplineCalculator.NumPoints > 50)
                {
                    StartNewSplineCalculator();
                }
            }
            
            UpdatePaintLayer();
        }

        private void UpdatePaintLayer()
        {
            // The mesh is cleared and rebuilt from all splines on every drag event, so painting
            // cost grows with the number of splines in the current drag.
            _meshPaintLayer.Clear();
            MeshUtil.MetaMesh metaMesh = new MeshUtil.MetaMesh();
            _splineCalculators.ForEach((sc) =>
            {
                AddSpline(sc, metaMesh);
            });
            MeshUtil.ApplyFor(_meshPaintLayer, metaMesh);
            
        }

        private void AddSpline(SplineCalculator splineCalculator, MeshUtil.MetaMesh metaMesh)
        {
            Vector2 prevP0 = splineCalculator.GetSplinePoint(0f, -PaintHalfThick);
            Vector2 prevP1 = splineCalculator.GetSplinePoint(0f, PaintHalfThick);
            
            // Samples the spline at steps of 0.005, roughly 200 segments, building one quad
            // between consecutive left-edge and right-edge samples.
            for (float time = 0.005f; time <= 1; time += 0.005f)
            {
                Vector2 p1 = splineCalculator.GetSplinePoint(time, PaintHalfThick);
                Vector2 p0 = splineCalculator.GetSplinePoint(time, -PaintHalfThick);

                MeshUtil.AddTetragon(metaMesh, prevP0, prevP1, p1, p0, ColorPaint);

                prevP0 = p0;
                prevP1 = p1;
            }
        }

        private void MarkerDragBeginHandler()
        {
            ScaleUnscaleMarkerIfCan();
            StartNewSplineCalculator();
            
        }
    
        private void MarkerDragHandler()
        {
            // Painting happens only while the cap's drag item reports IsInteractable; dragging the
            // marker still moves it otherwise.
            if (_markerCapDragItem.IsInteractable)
            {
                ProcessMarkerDrag();
            }
        }

        private void MarkerDragEndHandler()
        {
            // Ending a drag erases every stroke painted during it.
            _meshPaintLayer.Clear();
            _splineCalculators.Clear();
            // X and Y are tweened separately so the return follows a curve: X eases with the
            // default ease and Y with InQuad over the same 0.4 s.
            _transformMarker.DOLocalMoveX(MarkerPosition.x, 0.4f);
            _transformMarker.DOLocalMoveY(MarkerPosition.y, 0.4f).SetEase(Ease.InQuad)
                            .OnComplete(() => 
                            {
                                ScaleUnscaleMarkerIfCan();
                            });
        }

        private void MarkerCapDragBeginHandler()
        {
            ScaleUnscaleMarkerCapIfCan();

        }

        private void MarkerCapDragHandler()
        {
            Vector2 diff = new Vector2(_transformMarkerAnchor.position.x - _transformMarkerCap.position.x,
                                       _transformMarkerAnchor.position.y - _transformMarkerCap.position.y);
            
            // The cap snaps onto the marker when its centre comes within 1.5 units of the marker
            // tip; the drag item is deactivated first and running tweens are killed so the snap
            // sequence runs undisturbed.
            if (diff.magnitude < 1.5f)
            {
                _markerCapDragItem.Deactivate();
                _transformMarkerCap.DOKill();
                // Sequence: rotate to the marker's 15-degree tilt, reparent to the marker, rise to
                // 2 units above the target, play the click sound, then settle onto
                // MarkerCapTarget.
                _transformMarkerCap.DORotate(15f * Vector3.forward, 0.3f).OnComplete(() =>
                {
                    // SetParent without a second argument keeps the world position, so the
                    // following local move starts from where the cap is now.
                    _transformMarkerCap.SetParent(_transformMarker);
                    _transformMarkerCap.DOLocalMove(MarkerCapTarget + Vector3.up * 2f, 0.2f).OnComplete(() =>
                    {
                        SoundService.PlaySound("sfx_ui_tab_select_02", SoundService.SoundType.SFX, -1, false);
                        _transformMarkerCap.DOLocalMove(MarkerCapTarget, 0.2f);
                    });
                });
            }
        }

        private void MarkerCapDragEndHandler()
        {
            _transformMarkerCap.DOLocalMoveX(MarkerCapPosition.x, 0.4f);
            _transformMarkerCap.DOLocalMoveY(MarkerCapPosition.y, 0.4f).SetEase(Ease.InQuad)
                               .OnComplete(() =>
                               {
                                   ScaleUnscaleMarkerCapIfCan();
                               });
        }
        
        private void ScaleUnscaleMarkerIfCan()
        {
            // The flag blocks a second pulse; the 1-second rotate to the current angles changes
            // nothing visible and only serves as a timer that clears the flag.
            if (!_isMarkerNowScaling)
            {
                _isMarkerNowScaling = true;
                _transformMarker.DoSimpleScaleUnscale();
                _transformMarker.DOLocalRotate(_transformMarker.localEulerAngles, 1f).OnComplete(() => _isMarkerNowScaling = false);
            }
        }

        private void ScaleUnscaleMarkerCapIfCan()
        {
            if (!_isMarkerCapNowScaling)
            {
                _isMarkerCapNowScaling = true;
                _transformMarkerCap.DoSimpleScaleUnscale();
                _transformMarkerCap.DOLocalRotate(_transformMarkerCap.localEulerAngles, 1f).OnComplete(() => _isMarkerCapNowScaling = false);
            }
        }
    }
}
