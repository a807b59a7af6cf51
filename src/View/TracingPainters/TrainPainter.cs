/*
 * Draws a railway along a spline and animates a train running on it. UpdateView rebuilds the
 * static _mesh from six sampled rail-edge curves, and when the spline has more than one point it
 * also adds sleepers and round rail ends. The first UpdateAnimation call plays a sound and creates
 * the locomotive, three carriages and a chimney under the locomotive. Every call then moves those
 * parts along the spline in a loop, fades them near the ends, draws joints into _meshAnimated and
 * refills the chimney's smoke mesh. MoveTrain relies on the objects StartAnimation creates, so the
 * start check must run first.
 */
using DG.Tweening;

using Velterel.Constants;

using Velterel.Service;

using Velterel.View.TracingConstants;
using Velterel.View.TracingManagers;
using Velterel.View.TracingUtils;
using Velterel.View.Utils;

using UnityEngine;

using static Velterel.View.TracingConstants.TracingValues.Painters.TrainPainter;
using static Velterel.View.Utils.MeshUtil;
using static Velterel.View.Utils.ViewUtil;

namespace Velterel.View.TracingPainters {
    public class TrainPainter : ISplinePainter {

        private SplineCalculator _splineCalculator;
        private Mesh _mesh;
        private Mesh _meshAnimated;
        private GameObject _gameObjectTraceAnimated;

        // vars
        private Vector2[,] _basePoints;
        /// <summary>
        /// Five colors for the six columns per row. The middle entry is Color.clear, and columns 2
        /// and 3 are the inner edges of the two rails.
        /// </summary>
        private Color[] _baseColors = new Color[]{ ColorBase, ColorSecond, Color.clear, ColorBase, ColorSecond} ;
        /// <summary>
        /// Index 0 is the locomotive and 1 to 3 are the carriages. These arrays hold nulls until
        /// StartAnimation fills them on the first UpdateAnimation call.
        /// </summary>
        private GameObject[] _trainParts = new GameObject[4];
        private Mesh[] _trainMeshes = new Mesh[4];
        /// <summary>
        /// Assigned to the chimney's MeshFilter; AnimateChimney clears and refills it on every
        /// animation call.
        /// </summary>
        private Mesh _meshChimney = new Mesh();

        private bool _animationStarted = false;
        private float _animationStartTime;
        private float _animationTime;
        private MetaMesh _metaMesh;
        private MetaMesh _metaMeshAnimated;

        //init
        public TrainPainter(SplineCalculator splineCalculator, Mesh mesh, Mesh meshAnimated, GameObject gameObjectTraceAnimated) {
            _splineCalculator = splineCalculator;
            _mesh = mesh;
            _meshAnimated = meshAnimated;
            _gameObjectTraceAnimated = gameObjectTraceAnimated;

            _basePoints = new Vector2[1 + (int)(1f / TimeStep), 6];
        }

        // ISplinePainter 

        void ISplinePainter.UpdateView() {
            _mesh.Clear();
            _metaMesh = new MetaMesh();

            UpdateBasePoints();

            // Sleepers and rounded ends need a direction along the spline, and a single point
            // gives none.
            if (_splineCalculator.NumPoints > 1) {
                AddSleepers();
                AddRoundedEnds();
            }
            UpdateBaseView();

            _mesh.ApplyFor(_metaMesh);
        }

        void ISplinePainter.UpdateAnimation() {
            ProcessAnimation();
        }

        // private // base
        private void UpdateBasePoints() {
            int index = 0;
            float time = 0f;
            while (time <= 1f) {
                // Columns run from the +HalfThick side to the -HalfThick side. With HalfThick 1,
                // RailThick 0.3 and RailBorder 0.1, the offsets are 1, 0.8, 0.7, -0.7, -0.9 and
                // -1.
                _basePoints[index, 0] = _splineCalculator.GetSplinePoint(time, HalfThick);
                _basePoints[index, 1] = _splineCalculator.GetSplinePoint(time, HalfThick -RailThick + RailBorder);
                _basePoints[index, 2] = _splineCalculator.GetSplinePoint(time, HalfThick - RailThick);
                _basePoints[index, 3] = _splineCalculator.GetSplinePoint(time, -HalfThick + RailThick);
                _basePoints[index, 4] = _splineCalculator.GetSplinePoint(time, -HalfThick + RailBorder);
                _basePoints[index, 5] = _splineCalculator.GetSplinePoint(time, -HalfThick);

                index++;
                time += TimeStep;
            }
        }

        private void UpdateBaseView() {
            PainterUtil.UpdateBaseView(_metaMesh, _basePoints, _baseColors);
        }

        private void AddSleepers() {
            float totalLength = _splineCalculator.GetTotalLength();
            // Sleepers are placed by arc length. They start at three half-widths and step by
            // SleepersGap while x is short of two half-widths before the end. With half-width
            // 0.25, gap 1 and length 5, they fall at 0.75, 1.75, 2.75 and 3.75, because 4.75 is
            // not below 4.5.
            float x = SleeperHalfWidth * 3f;
            while (x < totalLength - SleeperHalfWidth * 2f) {
                float time = _splineCalculator.GetTimeFor(x);
                AddSleeper(time);
                x += SleepersGap;
            }
        }

        private void AddSleeper(float time) {
            Vector2 p0 = _splineCalculator.GetSplinePoint(time, SleeperHalfHeight);
            Vector2 p1 = _splineCalculator.GetSplinePoint(time, -SleeperHalfHeight);

            // Here tangent points across the track from p1 to p0, and normal is perpendicular to
            // it, along the track.
            Vector2 tangent = (p0 - p1).normalized;
            Vector2 normal = new Vector2(-tangent.y, tangent.x);

            float radius = Radius;
            float sHalfHeight = SleeperHalfHeight;
            float sHalfWidth = SleeperHalfWidth;

            Vector2 normalShift = normal * (sHalfWidth - radius / 2f);
            Vector2 tangentShift = tangent * radius;

            // Each sleeper is drawn twice, as a middle line plus two half-rounded side lines. The
            // ColorSleeper copy has its p1 end moved in by tangentShift, so the two colors differ
            // only at that end.
            AddLine(_metaMesh, p0, p1, (sHalfWidth- radius) * 2f, ColorSleeperSecond, false);
            AddLineHalfRounded(_metaMesh, p1 + normalShift + tangentShift, p0 + normalShift - tangentShift, radius, ColorSleeperSecond);
            AddLineHalfRounded(_metaMesh, p0 - normalShift - tangentShift, p1 - normalShift + tangentShift, radius, ColorSleeperSecond);

            AddLine(_metaMesh, p0, p1 + tangentShift, (sHalfWidth - radius) * 2f, ColorSleeper, false);
            AddLineHalfRounded(_metaMesh, p1 + tangentShift + normalShift + tangentShift, p0 + normalShift - tangentShift, radius, ColorSleeper);
            AddLineHalfRounded(_metaMesh, p0 - normalShift - tangentShift, p1 + tangentShift - normalShift + tangentShift, radius, ColorSleeper);
        }

        private void AddRoundedEnds() {
            // Both tangents point outward from the track. Each is taken between an end of the
            // spline and a point 0.01 inside it.
            Vector2 tangentBeg = (_splineCalculator.GetSplinePoint(0f, 0f) - _splineCalculator.GetSplinePoint(0.01f, 0f)).normalized;
            Vector2 tangentEnd = (_splineCalculator.GetSplinePoint(1f, 0f) - _splineCalculator.GetSplinePoint(0.99f, 0f)).normalized;
            // One call per rail and end. For the upper rail with HalfThick 1, RailThick 0.3 and
            // RailBorder 0.1, the outer circle has its center at 0.85 and radius 0.15, covering
            // 0.7 to 1. The inner circle has its center at 0.9 and radius 0.1, spanning base
            // columns 1 and 0.
            AddRoundedEnd(0f, HalfThick - RailThick / 2f, (HalfThick - (RailThick - RailBorder) / 2f), tangentBeg);
            AddRoundedEnd(1f, HalfThick - RailThick / 2f, (HalfThick - (RailThick - RailBorder) / 2f), tangentEnd); 
            AddRoundedEnd(0f, -HalfThick + RailThick / 2f, -HalfThick + (RailThick + RailBorder) / 2f, tangentBeg); 
            AddRoundedEnd(1f, -HalfThick + RailThick / 2f, -HalfThick + (RailThick + RailBorder) / 2f, tangentEnd);
        }

        private void AddRoundedEnd(float time, float inNormal0, float inNormal1, Vector2 tangent) {
            // Subtracting the outward tangent pulls the outer circle half a border back into the
            // track.
            Vector2 p0 = _splineCalculator.GetSplinePoint(time, inNormal0) - tangent * RailBorder / 2f;
            Vector2 p1 = _splineCalculator.GetSplinePoint(time, inNormal1);

            AddCircle(_metaMesh, p0, RailThick / 2f, ColorSecond);
            AddCircle(_metaMesh, p1, (RailThick -RailBorder) / 2f, ColorBase);
        }


        // private // animation
        private void ProcessAnimation() {
            ProcessAnimationStartState();
            // Seconds since the first animation call; this value drives both the train loop and
            // the chimney puffs.
            _animationTime = Time.time - _animationStartTime;

            _meshAnimated.Clear();
            _metaMeshAnimated = new MetaMesh();

            MoveTrain();

            _meshAnimated.ApplyFor(_metaMeshAnimated);
        }

        private void MoveTrain() {
            float totalLength = _splineCalculator.GetTotalLength();
            // xBase loops from -TrainOffset to totalLength + TrainOffset every 1 / 0.15, about 6.7
            // seconds. With length 10 and TrainOffset 2, it is -2 at the start of the loop and 5
            // halfway through.
            float xBase = -TrainOffset + (totalLength + 2f * TrainOffset) * Mathf.Repeat(_animationTime * 0.15f, 1f);

            var positions = new Vector2[4];
            var alphas = new float[4];
            var angles = new float[4];

            for (int i = 0; i < 4; i++) {
                float x = xBase + TrainPartsX[i];

                // Parts off the spline get alpha 0, and alpha ramps linearly over TrainAlphaOffset
                // at each end. With TrainAlphaOffset 1, a part at x 0.5 gets 0.5.
                float alpha = x < 0? 0f : x > totalLength? 0f : x < TrainAlphaOffset? x / TrainAlphaOffset : x > totalLength - TrainAlphaOffset? (totalLength - x) / TrainAlphaOffset : 1;
                alphas[i] = alpha;

                float time = _splineCalculator.GetTimeFor(x);
                float inNormal = 0f;
                Vector2 position = _splineCalculator.GetSplinePoint(time, inNormal);
                Vector2 positionNext = _splineCalculator.GetSplinePoint(time + 0.01f, inNormal);
                Vector2 dir = positionNext - position;
                // Vector2.Angle is unsigned, so the sign of dir.y picks the turning direction
                // about z.
                float angle = (dir.y > 0? 1 : -1) * Vector2.Angle(dir, Vector2.right);
                angles[i] = angle;

                positions[i] = position;
            }

            for (int i = 0; i < 4; i++) {
                _trainParts[i].transform.localPosition = positions[i];
                _trainParts[i].transform.localEulerAngles = new Vector3(0, 0, angles[i]);

                _trainMeshes[i].ChangeVerticesAlpha(alphas[i]);

                // Three joints link each part to the next, colored by the mean alpha of the two
                // parts.
                if (i < 3) {
                    AddLine(_metaMeshAnimated, positions[i], positions[i+1], JointsThick, Color.Lerp(ColorJointsAlpha0, ColorJoints,  (alphas[i] + alphas[i+1]) / 2), false);
                }
            }

            AnimateChimney(alphas[0]);
        }

        private void AnimateChimney(float alpha) {
            _meshChimney.Clear();
            var metaMesh = new MetaMesh();
            for (int i = 0; i < 6; i++) {
                // Six puffs share a one-second cycle, each 0.15 later in phase. Over a cycle a
                // puff drifts from x 0 to -1.4. Its radius grows from 0.1 to 0.2 at mid-cycle,
                // then shrinks to 0. y peaks at 0.25 mid-cycle, and 0.4 * y places one circle
                // above the axis and one below.
                float freq = Mathf.Repeat(_animationTime + i * 0.15f, 1f);

                float x = -1.4f * freq;
                float r = freq < 0.5f? 0.1f + 0.2f * freq : 0.4f * (1 - freq);
                float y = 0.25f - (freq - 0.5f) * (freq - 0.5f) ;

                AddCircle(metaMesh, new Vector2(x, 0.4f * y), r, new Color(1f, 1f, 1f, 0.5f * alpha));
                AddCircle(metaMesh, new Vector2(x - 0.15f, -0.4f * y), r, new Color(1f, 1f, 1f, 0.5f * alpha));
            }

            _meshChimney.ApplyFor(metaMesh);
        }

        private void ProcessAnimationStartState() {
            if (!_animationStarted) {
                // The sound name is built from the lowercased enum name, giving
                // sfx_sfx_tracing_train_finish.
                SoundService.PlaySound(string.Format("sfx_sfx_tracing_{0}_finish", TracePainter.Type.Train.ToString().ToLower()), SoundService.SoundType.SFX);

                StartAnimation();
                // The start time is taken after the objects exist, and the flag limits this setup
                // to the first call.
                _animationStartTime = Time.time;
                _animationStarted = true;
            }
        }

        private void StartAnimation() {
            _trainParts[0] = CreateSimpleMesh("Loco", MeshPathes.Tracing.Loco, _gameObjectTraceAnimated.transform);
            _trainParts[1] = CreateSimpleMesh("Carriage1", MeshPathes.Tracing.Carriage1, _gameObjectTraceAnimated.transform);
            _trainParts[2] = CreateSimpleMesh("Carriage2", MeshPathes.Tracing.Carriage2, _gameObjectTraceAnimated.transform);
            _trainParts[3] = CreateSimpleMesh("Carriage3", MeshPathes.Tracing.Carriage3, _gameObjectTraceAnimated.transform);

            for (int i = 0; i < 4; i++) {
                _trainMeshes[i] = _trainParts[i].GetComponent<MeshFilter>().mesh;
                // Each part's MeshFilter mesh is kept so MoveTrain can change its vertex alpha on
                // every call.
                _trainParts[i].GetComponent<MeshRenderer>().sharedMaterial = Materials.OnlyVerticesColorStencilInverse;
            }

            AddChimney();
        }

        private void AddChimney() {
            var chimneyGo = new GameObject("Chimney");
            // Parented to the locomotive so the smoke moves and turns with it.
            chimneyGo.transform.SetParent(_trainParts[0].transform, false);
            chimneyGo.transform.localPosition = new Vector3(0.25f, 0f, -0.1f);

            var mFilter = chimneyGo.AddComponent<MeshFilter>();
            mFilter.mesh = _meshChimney;

            var mRender = chimneyGo.AddComponent<MeshRenderer>();
            mRender.sharedMaterial = Materials.OnlyVerticesColorStencilInverse;
        }
    }
}
