/*
 * A tap-to-play tracing demo. On Awake it builds a spline from all but the last three serialized
 * anchors and draws the stroke through TracePainter into the mesh shown by _tracing. The first
 * click fades the guide and tweens the hand through the last three anchors in turn. On every tween
 * update the spline's last point is replaced with the hand's position and the mesh is rebuilt, so
 * the stroke grows with the hand. After the third move the hand fades out and OnWantDownload
 * fires.
 */
using DG.Tweening;
using Velterel.Constants;
using Velterel.View.Components;
using Velterel.View.Popups.CrossPromoManagers;
using Velterel.View.TracingManagers;
using Velterel.View.Utils;
using System;
using UnityEngine;
using UnityEngine.UI;
using TracePainter = Velterel.View.Popups.CrossPromoManagers.TracePainter;

namespace Velterel.View.Popups.CrossPromoSubviews
{
    public class TracingSubview : MonoBehaviour
    {
        #region Fields

        [SerializeField]
        private RectTransform _rectHand;

        [SerializeField]
        private RectTransform _rectTracing;

        [SerializeField]
        private UIMesh _drawGuide;

        [SerializeField]
        private UIMesh _tracing;

        [SerializeField]
        private UIMesh _hand;

        [SerializeField]
        private RectTransform[] _anchors;

        private Mesh _mesh;

        private SplineCalculator _splineCalculator;
        private TracePainter _tracePainter;

        /// <summary>
        /// Set by the first click and never cleared, so the animation runs at most once per
        /// instance.
        /// </summary>
        private bool _isAnimate = false;

        public Action OnWantDownload = () => { };

        #endregion

        #region UI

        public void OnClick()
        {
            if (!_isAnimate)
            {
                _isAnimate = true;
                Animate();
            }
        }

        #endregion

        #region Unity lifecycle

        private void Awake()
        {
            // Order matters: the painter needs the spline, and InitMesh draws immediately through
            // the painter.
            InitSplineCalculator();
            InitTracePainter();
            InitMesh();
        }

        #endregion

        #region Private functions

        #region Init

        private void InitSplineCalculator()
        {
            _splineCalculator = new SplineCalculator(100);
            // The last three anchors stay out of the initial spline because they are the hand's
            // targets in AnimateStep. With three or fewer anchors, no point is added.
            for (int i = 0; i < _anchors.Length - 3; ++i)
            {
                _splineCalculator.AddPoint(_anchors[i].localPosition);
            }
        }

        private void InitTracePainter()
        {
            _tracePainter = new TracePainter(_splineCalculator);
        }

        private void InitMesh()
        {
            _mesh = new Mesh();
            _tracing.SetMesh(_mesh);
            UpdateMesh();
        }

        #endregion

        private void UpdateMesh()
        {
            _mesh.Clear();
            var mesh = new MeshUtil.MetaMesh();

            // A transparent rectangle the size of _rectTracing is added first, so the mesh always
            // spans that area even where no stroke is drawn.
            MeshUtil.AddRect(mesh, Vector3.zero, _rectTracing.sizeDelta.x, _rectTracing.sizeDelta.y, Color.clear);

            DrawTracing(mesh);

            // Copies the built data into _mesh; SetVerticesDirty makes the UI graphic rebuild from
            // it.
            MeshUtil.ApplyFor(_mesh, mesh);
            _tracing.SetVerticesDirty();
        }

        private void DrawTracing(MeshUtil.MetaMesh metaMesh)
        {
            _tracePainter.UpdateView(metaMesh);
        }

        #region Animate

        private void Animate()
        {
            _drawGuide.DOFade(0f, 0.3f);
            AnimateStep(0);
        }

        private void AnimateStep(int step)
        {
            // Step 0, 1 and 2 target anchors Length-3, Length-2 and Length-1. Only x and y come
            // from the anchor; z keeps the hand's own value.
            _rectHand.DOMove(new Vector3(_anchors[_anchors.Length - 3 + step].position.x, _anchors[_anchors.Length - 3 + step].position.y, _rectHand.position.z), 0.3f)
                .OnComplete(() =>
                {
                    // Step 2 is the last move: no point is added, the hand fades out, and
                    // OnWantDownload runs after the fade.
                    if (step == 2)
                    {
                        _hand.DOFade(0f, 0.3f).OnComplete(() => OnWantDownload());
                    }
                    else
                    {
                        // Adds one extra point, so the next step's per-update replacement leaves
                        // the point reached here in the spline.
                        _splineCalculator.AddPoint(_rectHand.localPosition);
                        AnimateStep(step + 1);
                    }
                })
                .OnUpdate(() =>
                {
                    // Replaces the spline's last point with the hand's current local position,
                    // then rebuilds the whole mesh on every tween frame.
                    _splineCalculator.RemovePoints(1);
                    _splineCalculator.AddPoint(_rectHand.localPosition);
                    UpdateMesh();
                })
                .SetEase(Ease.Linear);
        }

        #endregion

        #endregion
    }
}
