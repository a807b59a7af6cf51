/*
 * Builds guide geometry for tracing a letter from the serialized parts, where each part holds
 * subparts and each subpart holds point objects. Init must run once before use: it fits one spline
 * per part through the points, records where each subpart starts and ends on it by segment
 * fraction and by length, resamples each subpart into evenly spaced waypoints, and then rebuilds
 * the part splines from those waypoints. InitViewFor must then run for a part before ShowFor is
 * called for it, since it fills the per-subpart circle and per-part z dictionaries that ShowFor
 * and the z-switching methods read. While a subpart is shown, Update redraws moving arrows along
 * its stretch of the part spline every frame until Hide clears the current subpart.
 */
using System.Collections.Generic;
using Velterel.Constants;
using Velterel.View.Utils;
using Velterel.View.TracingVO;
using UnityEngine;

namespace Velterel.View.TracingManagers
{
    /// <summary>
    /// Класс, управляющий точками на слое обводки.
    /// </summary>
    public class GuidePointsManager : MonoBehaviour
    {
        /// <summary>
        /// Parts in the order set in the inspector; Init and the arrow and debug views read the
        /// first point of the first subpart of the first part, so the list must not be empty.
        /// </summary>
        [SerializeField] private List<Part> _parts;
        /// <summary>
        /// Части буквы.
        /// </summary>
        public List<Part> Parts
        {
            get
            {
                // Returns the live list, so callers can change the parts this manager walks.
                return _parts;
            }
        }

        private Part _currentPart;      //текущая часть, которую обводит ребенок
        private SubPart _currentSubPart;  //текущая сабпарта, которую обводит ребенок
        /// <summary>
        /// One spline per part; it is first fitted to the point objects and then swapped for one
        /// fitted to the waypoints.
        /// </summary>
        private Dictionary<Part, SplineCalculator> _splineCalculatorByPart = new Dictionary<Part, SplineCalculator>();
        /// <summary>
        /// Position range of each subpart on its part spline, computed once against the first,
        /// point-based spline.
        /// </summary>
        private Dictionary<SubPart, SplineLenghtsAndTimes> _splineLenghtsAndTimesBySubPart =
            new Dictionary<SubPart, SplineLenghtsAndTimes>();

        /// <summary>
        /// Вэйпоинты для сабпарта.
        /// </summary>
        private Dictionary<SubPart, List<Vector2>> _waypointsBySubPart = new Dictionary<SubPart, List<Vector2>>();
        /// <summary>
        /// Z of each part as passed to InitViewFor; ShowFor and both z-switching methods throw a
        /// KeyNotFoundException for a part that never went through InitViewFor.
        /// </summary>
        private Dictionary<Part, float> _zByPart = new Dictionary<Part, float>();

        /// <summary>
        /// Круги начала рисования.
        /// </summary>
        private List<GameObject> _startCircles = new List<GameObject>();

        /// <summary>
        /// Круги фиолетового цвета - конец рисования.
        /// </summary>
        private List<GameObject> _endCircles = new List<GameObject>();

        /// <summary>
        /// Круги начала рисования по саб-партам.
        /// </summary>
        private Dictionary<SubPart, GameObject> _startCircleBySubPart = new Dictionary<SubPart, GameObject>();

        /// <summary>
        /// Круги конца рисования по саб-партам.
        /// </summary>
        private Dictionary<SubPart, GameObject> _endCircleBySubPart = new Dictionary<SubPart, GameObject>();

        /// <summary>
        /// Holder of the arrow mesh; ShowFor and the z-switching methods move it only along z.
        /// </summary>
        private GameObject _goArrows;

        /// <summary>
        /// Rebuilt each frame by DrawArrows and emptied by Hide.
        /// </summary>
        private Mesh _meshArrows;

        /// <summary>
        /// Инициализировать: сплайны, вэйпоинты и стрелочки.
        /// </summary>
        public void Init(float deltaBetweenWaypoints)
        {
            // The order of these calls matters: each step reads the dictionaries filled by the
            // step before it.
            InitSplines();
            InitSubPartsLenghtsAndTimes();
            GenerateWaypoints(deltaBetweenWaypoints);
            UpdateSplinesForWaypoints();
            InitArrowsView();

            // Starts with every point and circle hidden until ShowFor picks a subpart.
            HidePoints();
        }

        /// <summary>
        /// Инициализировать вью, передав Z части.
        /// </summary>
        /// <param name="part">Part.</param>
        /// <param name="z">Z-координата.</param>
        public void InitViewFor(Part part, float z)
        {
            // Indexer assignment, so calling this again for the same part replaces its z, although
            // new circles are still created and added.
            _zByPart[part] = z;
            part.SubParts.ForEach(sp => InitSubPartView(sp, z));
        }

        /// <summary>
        /// Получить вэйпоинты для сабпарта.
        /// </summary>
        /// <returns>Список точек.</returns>
        /// <param name="subPart">Сабпарт.</param>
        public List<Vector2> GetWaypointsFor(SubPart subPart)
        {
            // Throws a KeyNotFoundException if Init has not run or the subpart is not in any part.
            return _waypointsBySubPart[subPart];
        }

        /// <summary>
        /// Начать работу для сабпарта конкретной части.
        /// </summary>
        /// <param name="part">Часть.</param>
        /// <param name="subPart">Сабпарт.</param>
        public void ShowFor(Part part, SubPart subPart)
        {
            _currentPart = part;
            _currentSubPart = subPart;

            // Hides everything first so that only the chosen subpart's two end points and circles
            // are visible; for a one-point subpart both lines below activate the same object.
            HidePoints();
            _currentSubPart.Points[0].SetActive(true);
            _currentSubPart.Points[subPart.Points.Count - 1].SetActive(true);
            _endCircleBySubPart[_currentSubPart].SetActive(true);
            _startCircleBySubPart[_currentSubPart].SetActive(true);
            // The arrows are placed at the current part's z so they sit in the same layer as its
            // circles.
            _goArrows.transform.position = new Vector3(0, 0, _zByPart[_currentPart]);
        }

        /// <summary>
        /// Перенести z-координату для стирания, на 5 единиц ниже.
        /// </summary>
        public void ChangeZForNonDrawing()
        {
            // Needs a subpart set by ShowFor; after Hide the current subpart is null and the
            // dictionary lookup throws.
            var position = _endCircleBySubPart[_currentSubPart].transform.position;
            _endCircleBySubPart[_currentSubPart].transform.position = new Vector3(position.x, position.y, _zByPart[_currentPart] - 5);

            position = _startCircleBySubPart[_currentSubPart].transform.position;
            _startCircleBySubPart[_currentSubPart].transform.position = new Vector3(position.x, position.y, _zByPart[_currentPart] - 5);

            _goArrows.transform.position = new Vector3(0, 0, _zByPart[_currentPart] - 5);
        }

        /// <summary>
        /// Перенести Z-координату для обычного рисования.
        /// </summary>
        public void ChangeZForDrawing()
        {
            // Undoes ChangeZForNonDrawing by putting both circles and the arrows back at the
            // part's own z.
            var position = _endCircleBySubPart[_currentSubPart].transform.position;
            _endCircleBySubPart[_currentSubPart].transform.position = new Vector3(position.x, position.y, _zByPart[_currentPart]);

            position = _startCircleBySubPart[_currentSubPart].transform.position;
            _startCircleBySubPart[_currentSubPart].transform.position = new Vector3(position.x, position.y, _zByPart[_currentPart]);

            _goArrows.transform.position = new Vector3(0, 0, _zByPart[_currentPart]);
        }

        /// <summary>
        /// Спрятать все точки.
        /// </summary>
        public void Hide()
        {
            HidePoints();
            // With no current subpart, Update stops calling DrawArrows, so the mesh is cleared
            // here to remove the last drawn arrows.
            _currentSubPart = null;
            _meshArrows.Clear();
        }

        /// <summary>
        /// Update this instance. Перерисовываем стрелочки.
        /// </summary>
        private void Update()
        {
            // Unity calls this every frame; arrows are animated, so they are rebuilt each frame
            // rather than once.
            if (_currentSubPart != null)
            {
                DrawArrows();
            }
        }

        #region PRIVATE INIT METHODS

        private void InitSplines()
        {
            // Fits one spline through all points of a part, subpart after subpart.
            for (var i = 0; i < _parts.Count; i++)
            {
                var splineCalculator = new SplineCalculator(100);
                for (var j = 0; j < _parts[i].SubParts.Count; j++)
                {
                    // For every subpart after the first the loop starts at index 1, skipping its
                    // first point so the joint with the previous subpart's last point is added
                    // once.
                    for (var p = (j == 0 ? 0 : 1); p < _parts[i].SubParts[j].Points.Count; p++)
                    {
                        splineCalculator.AddPoint(_parts[i].SubParts[j].Points[p].transform.position);
                    }
                }
                _splineCalculatorByPart.Add(_parts[i], splineCalculator);
            }
        }

        /// <summary>
        /// Assigns each subpart a range of the spline parameter in proportion to its segment count,
        /// then converts both ends to lengths along the spline.
        /// </summary>
        private void InitSubPartsLenghtsAndTimes()
        {
            foreach (var part in _parts)
            {
                var spline = _splineCalculatorByPart[part];

                var numTotalSegments = 0;
                // A subpart with n points adds n - 1 segments; for subparts of 3 and 2 points the
                // total is 3.
                part.SubParts.ForEach(sp => numTotalSegments += sp.Points.Count - 1);
                var spNumSegments = 0;

                for (var k = 0; k < part.SubParts.Count; k++)
                {
                    // Continuing that example, the first subpart gets times 0 to 2/3 and the
                    // second 2/3 to 1; if every subpart has one point the total is 0 and these
                    // divisions give NaN.
                    var timeStart = (spNumSegments * 1.0f) / numTotalSegments;
                    spNumSegments += part.SubParts[k].Points.Count - 1;
                    var timeEnd = (spNumSegments * 1.0f) / numTotalSegments;

                    var lenghtStart = spline.GetLengthFor(timeStart);
                    var lenghtEnd = spline.GetLengthFor(timeEnd);

                    var val = new SplineLenghtsAndTimes(lenghtStart, lenghtEnd, timeStart, timeEnd);
                 _splineLenghtsAndTimesBySubPart.Add(part.SubParts[k], val);
                }
            }
        }

        /// <summary>
        /// Samples each subpart at equal arc-length steps by turning each length back into a spline
        /// time.
        /// </summary>
        private void GenerateWaypoints(float deltaBetweenWaypoints)
        {
            foreach (var part in _parts)
            {
                var spline = _splineCalculatorByPart[part];
                for (var j = 0; j < part.SubParts.Count; j++)
                {
                    var sp = part.SubParts[j];
                    var val = _splineLenghtsAndTimesBySubPart[sp];
                    // Two waypoints for the ends plus one per whole step: a stretch of length 1.0
                    // with delta 0.3 gives 2 + 3 = 5 waypoints, spaced 0.25 apart, so the step is
                    // never larger than the delta.
                    var num = 2 + (int)((val.LenghtEnd - val.LenghtStart) / deltaBetweenWaypoints);

                    var waypoints = new List<Vector2>();
                    for (var k = 0; k < num; k++)
                    {
                        // num is at least 2, so num - 1 is never zero and k = num - 1 lands
                        // exactly on the end length.
                        var l = Mathf.Lerp(val.LenghtStart, val.LenghtEnd, k * 1.0f / (num - 1));
                        var time = spline.GetTimeFor(l);
                        waypoints.Add(spline.GetSplinePoint(time, 0));
                    }
                    _waypointsBySubPart.Add(sp, waypoints);
                }
            }
        }

        /// <summary>
        /// Обновляет сплайны по вэйпоинтам.
        /// </summary>
        private void UpdateSplinesForWaypoints()
        {
            // Replaces each part spline with one fitted through its subparts' waypoints, adding
            // every waypoint of every subpart in order.
            for (var i = 0; i < _parts.Count; i++)
            {
                var splineCalculator = new SplineCalculator(100);
                for (var j = 0; j < _parts[i].SubParts.Count; j++)
                {
                    var waypoints = _waypointsBySubPart[_parts[i].SubParts[j]];
                    for (var k = 0; k < waypoints.Count; k++)
                    {
                        splineCalculator.AddPoint(waypoints[k]);
                    }
                }
                _splineCalculatorByPart[_parts[i]] = splineCalculator;
            }
        }


        /// <summary>
        /// Спрятать все внутренние точки массива и выделенные точки.
        /// </summary>
        private void HidePoints()
        {
            // Deactivating a point also hides any circle parented to it by InitSubPartView.
            _parts.ForEach(p => p.SubParts.ForEach(sp => sp.Points.ForEach(point => point
                .SetActive(false))));
            _startCircles.ForEach(c => c.SetActive(false));
            _endCircles.ForEach(c => c.SetActive(false));
        }

        private void InitArrowsView()
        {
            _goArrows = new GameObject("Arrows");
            // Parented like the points themselves, so the arrows share their local space.
            _goArrows.transform.SetParent(_parts[0].SubParts[0].Points[0].transform.parent, false);
            _meshArrows = new Mesh();
            MeshUtil.ApplyMeshFor(_meshArrows, _goArrows, Materials.OnlyVerticesColorStencilInverse);
        }

        /// <summary>
        /// Инициализировать вью сабпарта.
        /// </summary>
        /// <param name="subPart">Сабпарт.</param>
        /// <param name="z">Z-координата сабпарта.</param>
        private void InitSubPartView(SubPart subPart, float z)
        {
            // A subpart's first and last points mark where tracing starts and ends.
            var goPointStart = subPart.Points[0];
            var goPointEnd = subPart.Points[subPart.Points.Count - 1];

            var goCircleStart = GuideViewUtil.CreateGuideStart(TracingConstants.TracingValues.Guide.HintRadius0,
                TracingConstants.TracingValues.Guide.HintRadius1,
                TracingConstants.TracingValues.Guide.ColorYellow, TracingConstants.TracingValues.Guide.ColorViolet);
            var goCircleEnd = GuideViewUtil.CreateGuideEnd(TracingConstants.TracingValues.Guide.HintRadius0, TracingConstants.TracingValues.Guide.HintRadius1,
                TracingConstants.TracingValues.Guide.ColorViolet);

            // The point's own renderer is turned off so only the guide circle shows at that spot.
            goPointStart.GetComponent<MeshRenderer>().enabled = false;
            goPointEnd.GetComponent<MeshRenderer>().enabled = false;
            // The circles become children of the points, so moving or deactivating a point moves
            // or hides its circle.
            goCircleStart.transform.SetParent(goPointStart.transform, false);
            goCircleEnd.transform.SetParent(goPointEnd.transform, false);
            // Only z changes; x and y of the end points keep their positions from the scene.
            goPointStart.transform.position = new Vector3(goPointStart.transform.position.x, goPointStart.transform.position.y, z);
            goPointEnd.transform.position = new Vector3(goPointEnd.transform.position.x, goPointEnd.transform.position.y, z);

            // Each circle is stored both in a flat list for HidePoints and by subpart for ShowFor
            // and the z switches.
            _startCircles.Add(goCircleStart);
            _startCircleBySubPart[subPart] = goCircleStart;
            _endCircles.Add(goCircleEnd);
            _endCircleBySubPart[subPart] = goCircleEnd;
        }


        #endregion

        #region DEBUG METHODS

        /// <summary>
        /// Нарисовать сплайны частей. Только для отладки.
        /// </summary>
        private void DrawSplines(Color color)
        {
            // Debug only: each call creates a new game object per part and never removes the old
            // ones.
            foreach (var part in _parts)
            {
                var spline = _splineCalculatorByPart[part];
                var metaMesh = new MeshUtil.MetaMesh();
                // Draws 100 short lines of width 0.1 between spline samples 0.01 apart in time.
                for (var i = 0f; i <= 0.99f; i += 0.01f)
                {
                    var p0 = spline.GetSplinePoint(i, 0);
                    var p1 = spline.GetSplinePoint(i + 0.01f, 0);
                    MeshUtil.AddLine(metaMesh, p0, p1, 0.1f, color);
                }

                var goSpline = new GameObject("Spline");
                goSpline.transform.SetParent(_parts[0].SubParts[0].Points[0].transform.parent, false);
                goSpline.transform.localPosition = new Vector3(0, 0, 0);

                var meshTemp = new Mesh();
                MeshUtil.ApplyFor(meshTemp, metaMesh);
                MeshUtil.ApplyMeshFor(meshTemp, goSpline, Biz.cylaVik.DragonBones_v_ColoredMeshes.Materials.CustomMaterials.OnlyVerticesColorMaterial);
            }

        }

        /// <summary>
        /// Создать вэйпоинты. Только для отладки.
        /// </summary>
        private void DrawWaypoints()
        {
            // Debug only: places a small plane, scaled to 0.1, at every waypoint.
            foreach (var part in _parts)
            {
                foreach (var subPart in part.SubParts)
                {
                    var waypoints = _waypointsBySubPart[subPart];
                    for (var i = 0; i < waypoints.Count; i++)
                    {
                        var goWaypoint = GameObject.CreatePrimitive(PrimitiveType.Plane);
                        goWaypoint.transform.localScale = Vector3.one * 0.1f;
                        goWaypoint.transform.position = waypoints[i];
                        goWaypoint.name = "Waypoint_" + i;
                        // SetParent with false keeps the local values, so the world waypoint
                        // coordinates set above end up read as positions local to the parent.
                        goWaypoint.transform.SetParent(_parts[0].SubParts[0].Points[0].transform.parent, false);
                    }
                }

            }

        }

        #endregion

        /// <summary>
        /// Отрисовать стрелочки.
        /// </summary>
        private void DrawArrows()
        {
            var spline = _splineCalculatorByPart[_currentPart];
            var guidePointsValue = _splineLenghtsAndTimesBySubPart[_currentSubPart];
            // The arrow range is narrowed by one HintRadius1 at the start and by two at the end of
            // the subpart's stretch.
            var lenghtStart = guidePointsValue.LenghtStart + TracingConstants.TracingValues.Guide.HintRadius1;
            var lenghtEnd = guidePointsValue.LenghtEnd - 2*TracingConstants.TracingValues.Guide.HintRadius1;

            var metaMesh = new MeshUtil.MetaMesh();
            // Time.time % 1 repeats every second, so the arrows slide forward by one ArrowsGap per
            // second and then jump back, which reads as continuous motion.
            var timeOffset = GuideViewUtil.ArrowsGap * (Time.time % 1);
            var lenght = lenghtStart + timeOffset;
            while (lenght < lenghtEnd)
            {
                // Distance in length to the nearer end of the range; with alpha * 2 capped at 1 by
                // Lerp, arrows within 0.5 of an end fade, for example 0.2 away gives alpha 0.4.
                var alpha = Mathf.Min(Mathf.Abs(lenght - lenghtStart), Mathf.Abs(lenght - lenghtEnd));
                var alphFactor = Mathf.Lerp(0, 1, alpha * 2);
                // Multiplying by a white color with that alpha scales only the alpha channel of
                // the violet.
                var color = alphFactor == 1 ? GuideViewUtil.ColorViolet : GuideViewUtil.ColorViolet * new Color(1, 1, 1, alphFactor);

                // The arc length is turned into a spline time so arrows are evenly spaced along
                // the curve rather than in time.
                var time = spline.GetTimeFor(lenght);
                var p0 = spline.GetSplinePoint(time, 0);
                var p1 = spline.GetSplinePoint(time + 0.01f, 0);
                // The direction comes from a second sample 0.01 later in time, and perp is that
                // direction turned a quarter turn counterclockwise.
                var line = (p1 - p0).normalized;
                var perp = new Vector2(-line.y, line.x);
                // Each arrow point is placed with its x along perp and its y against the path
                // direction, so the shape follows the curve; points 1, 2, 3 and 0 form one quad.
                MeshUtil.AddTetragon(metaMesh,
                p0 + GuideViewUtil.ArrowPoints[1].x * perp - GuideViewUtil.ArrowPoints[1].y * line,
                    p0 + GuideViewUtil.ArrowPoints[2].x * perp - GuideViewUtil.ArrowPoints[2].y * line,
                    p0 + GuideViewUtil.ArrowPoints[3].x * perp - GuideViewUtil.ArrowPoints[3].y * line,
                    p0 + GuideViewUtil.ArrowPoints[0].x * perp - GuideViewUtil.ArrowPoints[0].y * line, color);
                // Points 4 and 5 add the second part of the same arrow.
                MeshUtil.AddTetragonTo(metaMesh,
                    p0 + GuideViewUtil.ArrowPoints[4].x * perp - GuideViewUtil.ArrowPoints[4].y * line,
                    p0 + GuideViewUtil.ArrowPoints[5].x * perp - GuideViewUtil.ArrowPoints[5].y * line,
                    color);

                lenght += GuideViewUtil.ArrowsGap;
            }
            // The old arrows are cleared only after the new geometry is built, then replaced in
            // one call.
            _meshArrows.Clear();
            MeshUtil.ApplyFor(_meshArrows, metaMesh);
        }

        /// <summary>
        /// Fixed start and end of a subpart on its part spline, both as a length and as a spline
        /// time.
        /// </summary>
        private class SplineLenghtsAndTimes
        {
            public SplineLenghtsAndTimes(float lenghtStart, float lenghtEnd, float timeStart, float timeEnd)
            {
                LenghtStart = lenghtStart;
                LenghtEnd = lenghtEnd;
                TimeStart = timeStart;
                TimeEnd = timeEnd;
            }

            public float LenghtStart { get; private set; }
            public float LenghtEnd { get; private set; }
            public float TimeStart { get; private set; }
            public float TimeEnd { get; private set; }
        }
    }
}
