/*
 * Builds one drawn trace in a chosen style. The constructor creates two child GameObjects under
 * the root, each with its own new Mesh, then picks the ISplinePainter that matches the style and
 * hands it both meshes and the shared SplineCalculator. Callers then drive drawing through
 * UpdateView and UpdateAnimation, which forward to that painter, and Destroy removes both
 * GameObjects. The painter is given the meshes when it is constructed, so they must exist first,
 * which fixes the order of steps in the constructor. Only the Garden and Doughnut styles respond
 * to a sub-guide success; every other style ignores it.
 */
using Velterel.Constants;
using Velterel.Service;
using Velterel.View.Utils;
using UnityEngine;
using Velterel.View.TracingPainters;


namespace Velterel.View.TracingManagers
{
    public class TracePainter
    {

        #region Public fields

        // ==========================================================

        public enum Type
        {
            /// <summary>
            /// Each value selects one painter class in InitSplinePainter. A new value needs a
            /// matching case there, or _splinePainter stays null.
            /// </summary>
            Toothpaste,
            Rainbow,
            Hotdog,
            Road,
            Garden,
            Balloon,
            Candy,
            Doughnut,
            Zebra,
            Scarf,
            Aqueduct,
            Cheese,
            Liana,
            Train,
            River
        }

        #endregion

        // ==========================================================

        #region Private fields

        private Transform _transformRoot;
        private Type _type;

        /// <summary>
        /// Parent of _mesh, placed at the z passed to the constructor.
        /// </summary>
        private GameObject _gameObjectTrace;
        /// <summary>
        /// Parent of _meshAnimated, one unit lower in local z. The Train and River painters also
        /// receive this object itself.
        /// </summary>
        private GameObject _gameObjectTraceAnimated;
        private Mesh _mesh;
        private Mesh _meshAnimated;

        /// <summary>
        /// Set once in the constructor, and every update call goes through it.
        /// </summary>
        private ISplinePainter _splinePainter = null;

        #endregion

        // ==========================================================

        #region Constructor

        public TracePainter(Transform root, Type type, float z, SplineCalculator splineCalculator)
        {
            _transformRoot = root;
            _type = type;

            // Must come before InitSplinePainter: the painters are built with _mesh and
            // _meshAnimated, which are null until CreateBlankTrace runs.
            CreateBlankTrace(z);

            InitSplinePainter(type, splineCalculator);
        }

        #endregion

        // ==========================================================

        #region in / out

        public Type type
        {
            get { return _type; }
        }

        public void UpdateView()
        {
            _splinePainter.UpdateView();
        }

        public void UpdateAnimation()
        {
            // Stops the sound effect with ID 1 on every animation call, before the painter updates
            // its geometry.
            SoundService.StopSoundEffectByID(1, false);
            _splinePainter.UpdateAnimation();
        }

        public void Destroy()
        {
            // Removes both child GameObjects made in CreateTraceObject.
            Object.Destroy(_gameObjectTrace);
            Object.Destroy(_gameObjectTraceAnimated);
        }

        public void ReactOnSubGuideSuccess()
        {

            // The casts hold because InitSplinePainter creates a GardenPainter or a
            // DoughnutPainter for exactly these two types. For any other type this call does
            // nothing.
            if (_type == Type.Garden)
            {
                ((GardenPainter)_splinePainter).ReactOnSubGuideSuccess();
            }
            else if (_type == Type.Doughnut)
            {
                ((DoughnutPainter)_splinePainter).ReactOnSubGuideSuccess();
            }
        }

        #endregion

        // ==========================================================

        #region Inner methods

        private void InitSplinePainter(Type type, SplineCalculator splineCalculator)
        {
            // There is one case per enum value. The Train and River painters also get the animated
            // GameObject.
            switch (type)
            {
                case Type.Toothpaste:
                    _splinePainter = new ToothpastePainter(splineCalculator, _mesh, _meshAnimated);
                    break;
                case Type.Rainbow:
                    _splinePainter = new RainbowPainter(splineCalculator, _mesh, _meshAnimated);
                    break;
                case Type.Hotdog:
                    _splinePainter = new HotdogPainter(splineCalculator, _mesh, _meshAnimated);
                    break;
                case Type.Road:
                    _splinePainter = new RoadPainter(splineCalculator, _mesh, _meshAnimated);
                    break;
                case Type.Garden:
                    _splinePainter = new GardenPainter(splineCalculator, _mesh, _meshAnimated);
                    break;
                case Type.Balloon:
                    _splinePainter = new BalloonPainter(splineCalculator, _mesh, _meshAnimated);
                    break;
                case Type.Candy:
                    _splinePainter = new CandyPainter(splineCalculator, _mesh, _meshAnimated);
                    break;
                case Type.Doughnut:
                    _splinePainter = new DoughnutPainter(splineCalculator, _mesh, _meshAnimated);
                    break;
                case Type.Zebra:
                    _splinePainter = new ZebraPainter(splineCalculator, _mesh, _meshAnimated);
                    break;
                case Type.Scarf:
                    _splinePainter = new ScarfPainter(splineCalculator, _mesh, _meshAnimated);
                    break;
                case Type.Aqueduct:
                    _splinePainter = new AqueductPainter(splineCalculator, _mesh, _meshAnimated);
                    break;
                case Type.Cheese:
                    _splinePainter = new CheesePainter(splineCalculator, _mesh, _meshAnimated);
                    break;
                case Type.Liana:
                    _splinePainter = new LianaPainter(splineCalculator, _mesh, _meshAnimated);
                    break;
                case Type.Train:
                    _splinePainter = new TrainPainter(splineCalculator, _mesh, _meshAnimated, _gameObjectTraceAnimated);
                    break;
                case Type.River:
                    _splinePainter = new RiverPainter(splineCalculator, _mesh, _meshAnimated, _gameObjectTraceAnimated);
                    break;
            }
        }

        #endregion

        // ==========================================================

        #region Legacy

        private void CreateBlankTrace(float z)
        {
            CreateTraceObject(out _gameObjectTrace, out _mesh, "Trace", z);
            // The animated copy sits one unit lower in z under the same root. For example, z = 5
            // puts "Trace" at 5 and "Trace Animated" at 4.
            CreateTraceObject(out _gameObjectTraceAnimated, out _meshAnimated, "Trace Animated", z - 1f);
        }

        private void CreateTraceObject(out GameObject go, out Mesh mesh, string name, float z)
        {
            go = new GameObject(name);

            // worldPositionStays is false, so the local position set next is measured from the
            // root.
            go.transform.SetParent(_transformRoot, false);
            go.transform.localPosition = new Vector3(0f, 0f, z);

            mesh = new Mesh();
            // Attaches the new mesh to the object with the vertex-colour stencil material, which
            // both trace objects share.
            MeshUtil.ApplyMeshFor(mesh, go, Materials.OnlyVerticesColorStencilInverse, false);
        }

        #endregion
    }
}
