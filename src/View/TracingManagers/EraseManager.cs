using System.Collections.Generic;
using DG.Tweening;
using Velterel.View.Utils;
using UnityEngine;
using MeshUtil = Velterel.View.Utils.MeshUtil;

namespace Velterel.View.TracingManagers
{
    /// <summary>
    /// Класс отвечает за ластик.
    /// </summary>
    public class EraseManager
    {
        /// <summary>
        /// The resting place is in the root's local coordinates; the rubber is put here on creation
        /// and tweened back here after each drag.
        /// </summary>
        private static Vector3 RubberPosition = new Vector3(-4.9f, 2.85f, 13);

        /// <summary>
        /// Радиус пристирания курсором ластика.
        /// </summary>
        private static float EraserHalfThick = 0.75f;

        /// <summary>
        /// Корневой трансформ.
        /// </summary>
        private Transform _transformRoot;

        /// <summary>
        /// Трансформ ластика.
        /// </summary>
        private Transform _transformRubber;

        /// <summary>
        /// Меш маски ластика.
        /// </summary>
        private Mesh _meshMask;

        /// <summary>
        /// Компонент драгговальности ластика.
        /// </summary>
        private DragItem _dragItem;

        /// <summary>
        /// Текущий экземпляр класса Spline-кальулятора.
        /// </summary>
        private SplineCalculator _currentSplineCalculator;

        /// <summary>
        /// Последняя зафиксированная позиция ластика (для того чтобы отсеивать с каким-то шагом).
        /// </summary>
        private Vector2 _lastFixedPosition;

        /// <summary>
        /// Список Spline-калькуляторов - если пристиранием прерывалось, для каждого нового прерывания добавлялся новый.
        /// </summary>
        private List<SplineCalculator> _splineCalculators = new List<SplineCalculator>();

        /// <summary>
        /// Уже происходит тварение.
        /// </summary>
        private bool _isRubberNowScaling;

        public EraseManager(Transform transformRoot)
        {
            _transformRoot = transformRoot;
        }

        /// <summary>
        /// Инициализировать.
        /// </summary>
        public void Init()
        {
            CreateMask();
            CreateRubber();
            InitDrag();
        }

        /// <summary>
        /// Создать маску.
        /// </summary>
        private void CreateMask()
        {
            _meshMask = new Mesh();
            var goMask = new GameObject("Mask");
            goMask.transform.SetParent(_transformRoot, false);
            // The mask object is pushed 200 units along local z from the root.
            goMask.transform.localPosition = 200 * Vector3.forward;
            MeshUtil.ApplyMeshFor(_meshMask, goMask, Constants.Materials.StencilMask);
        }

        /// <summary>
        /// Создать ластик.
        /// </summary>
        private void CreateRubber()
        {
            _transformRubber = RubberViewUtil.CreateRubber(new Vector3(0.05f, -0.1f)).transform;
            _transformRubber.SetParent(_transformRoot, false);
            _transformRubber.localPosition = RubberPosition;
            _transformRubber.localEulerAngles = new Vector3(0, 0, 30);
        }

        /// <summary>
        /// Инициализировать драгганутость.
        /// </summary>
        private void InitDrag()
        {
            _transformRubber.gameObject.AddComponent<BoxCollider2D>();
            _dragItem = _transformRubber.gameObject.AddComponent<DragItem>();
            _dragItem.OnDragBegin = DragBeginHandler;
            _dragItem.OnDrag = DragHandler;
            _dragItem.OnDragEnd = DragEndHandler;
        }

        /// <summary>
        /// Начать новый калькулятор кривой.
        /// </summary>
        private void StartNewSplineCalculator()
        {
            // Each drag, and each overflow past 50 points, gets its own curve; all of them stay in
            // the list until the drag ends.
            _currentSplineCalculator = new SplineCalculator(100);
            _splineCalculators.Add(_currentSplineCalculator);
            // Only x and y are kept because the mask is built in the plane; the rubber's z is
            // ignored.
            _lastFixedPosition = new Vector2(_transformRubber.position.x, _transformRubber.position.y);
            _currentSplineCalculator.AddPoint(_lastFixedPosition);
            // The start point is added twice so the new curve has a point to evaluate at t = 0 and
            // a circle is drawn even if the eraser then never moves past the step threshold.
            _currentSplineCalculator.AddPoint(_lastFixedPosition);
        }

        /// <summary>
        /// Обновить маску ластика.
        /// </summary>
        private void UpdateMask()
        {
            _meshMask.Clear();
            var metaMesh = new MeshUtil.MetaMesh();

            _splineCalculators.ForEach(sc => AddSpline(sc, metaMesh));
            MeshUtil.ApplyFor(_meshMask, metaMesh);
        }

        /// <summary>
        /// Добавить в меш полосу вдоль кривой с кругами на концах.
        /// </summary>
        private void AddSpline(SplineCalculator splineCalculator, MeshUtil.MetaMesh metaMesh)
        {
            // Сначала закрашиваем круг
            Vector2 p1 = splineCalculator.GetSplinePoint(0, -EraserHalfThick);
            Vector2 p2 = splineCalculator.GetSplinePoint(0, EraserHalfThick);
            // The start cap is centred on the midpoint of the two offset points, which is the
            // curve point itself, so the strip and the circle line up.
            MeshUtil.AddCircle(metaMesh, (p1 + p2) / 2, EraserHalfThick, Color.black, 20);

            // Теперь закрашиваем соответствующие сегменты
            for (float t = 0.005f; t <= 1; t += 0.005f)
            {
                Vector2 p3 = splineCalculator.GetSplinePoint(t, EraserHalfThick); //point in Right direction
                Vector2 p4 = splineCalculator.GetSplinePoint(t, -EraserHalfThick);
                MeshUtil.AddTetragon(metaMesh, p1, p2, p3, p4, Color.black);
                // The far edge of this quad becomes the near edge of the next, so neighbouring
                // quads share vertices and leave no gaps.
                p1 = p4;
                p2 = p3;
            }

            // Закрашиваем круг на конце
            MeshUtil.AddCircle(metaMesh, (p1 + p2) / 2, EraserHalfThick, Color.black, 20);
        }

        /// <summary>
        /// Добавить тварение если сейчас не происходит тварения.
        /// </summary>
        private void ScaleUnscaleRubberIfNotNow()
        {
            // Prevents a second scale pulse from starting while one is running, for example when a
            // drag begins during the pulse after the return move.
            if (_isRubberNowScaling)
            {
                return;
            }
            _isRubberNowScaling = true;

            TweensUtil.DoSimpleScaleUnscale(_transformRubber);
            // Rotating to the current angle changes nothing visibly; it only serves as a 1 second
            // timer that clears the flag.
            _transformRubber.DOLocalRotate(_transformRubber.localEulerAngles, 1f)
                .OnComplete(() =>
                {
                    _isRubberNowScaling = false;
                });
        }

        #region EVENT HANDLERS

        /// <summary>
        /// Перетаскивание началось - тварим ластик и начинаем новый калькулятор.
        /// </summary>
        private void DragBeginHandler()
        {
            ScaleUnscaleRubberIfNotNow();
            StartNewSplineCalculator();
        }

        /// <summary>
        /// Перетаскивается - добавить точку в калькуляторе.
        /// </summary>
        private void DragHandler()
        {
            var newPoint = new Vector2(_transformRubber.position.x, _transformRubber.position.y);

            // Добавляем точки через определенный шаг в пространстве, чтобы оптимизировать количество точек
            if ((newPoint - _lastFixedPosition).magnitude > 0.6f)
            {
                _currentSplineCalculator.AddPoint(newPoint);
                _lastFixedPosition = newPoint;

                // Ограничение количества сегментов в одной кривой
                if (_currentSplineCalculator.NumPoints > 50)
                {
                    StartNewSplineCalculator();
                }
            }

            // The whole mask is rebuilt from every curve on each drag event, so the cost grows
            // with the length of the drag.
            UpdateMask();
        }

        /// <summary>
        /// Перетаскивание закончилось: очищаем меш и спланы, двигаем ластик в исходное положение.
        /// </summary>
        private void DragEndHandler()
        {
            // Releasing the eraser removes all wiped area at once; the mask only exists while
            // dragging.
            _meshMask.Clear();
            _splineCalculators.Clear();

            // X moves linearly while Y eases in, so the rubber returns along a curved path, and
            // the pulse plays once it arrives.
            _transformRubber.DOLocalMoveX(RubberPosition.x, 0.4f);
            _transformRubber.DOLocalMoveY(RubberPosition.y, 0.4f)
                .SetEase(Ease.InQuad)
                .OnComplete(() => ScaleUnscaleRubberIfNotNow());
        }

        #endregion
    }
}
