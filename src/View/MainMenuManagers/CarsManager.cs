/*
 * Builds a horizontally scrolling row of six animated car armatures under a given root and moves
 * that row as a scroll value changes. The constructor fills the per-car position table and the
 * scroll limits. SrartCars then creates the container, adds one holder object per car and places
 * the row at its scroll-zero position, so it must run before ReactOnScroll. ReactOnScroll maps a
 * scroll fraction linearly onto the container's local x, and Dispose removes each created armature
 * from WorldClock.Clock.
 */
using System.Collections.Generic;
using UnityEngine;
using Velterel.Constants;
using Velterel.View.MainMenuItems;
using Velterel.View.Utils;
using Velterel.View.MainMenuConstants;
using Biz.cylaVik.DragonBones_v_ColoredMeshes;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Animation;

namespace Velterel.View.MainMenuManagers
{
    public class CarsManager
    {
        private Transform _transformRoot;
        private Transform _transformContainer;
        private Dictionary<string, Vector3> _carsPositionsData;
        /// <summary>
        /// Order matters: AddCars treats the first two entries (BallCar and Dragon) differently
        /// from the rest, and each name is both the key into _carsPositionsData and part of the
        /// asset path.
        /// </summary>
        private readonly string[] _carsAssetNames = { BoneAnimations.Names.BallCar,
                                                    BoneAnimations.Names.Dragon,
                                                    BoneAnimations.Names.CaterpillarIn,
                                                    BoneAnimations.Names.PinkCar,
                                                    BoneAnimations.Names.Trailer,
                                                    BoneAnimations.Names.Turtle};
        private List<Armature> _carArmatures = new List<Armature>();
        private float xMax;
        private float xMin;

        public CarsManager(Transform transformRoot)
        {
            _transformRoot = transformRoot;
            InitValues();
        }

        public void SrartCars()
        {
            CreateContainer();
            AddCars();
            SetStartPosition();
        }

        public void ReactOnScroll(float scrollX)
        {
            // Scroll 0 puts the row at xMax (-ViewWidthHalf), 1 puts it at xMin (ViewWidthHalf -
            // 60), and 0.5 puts it at the midpoint -30; because the lerp is unclamped, values
            // outside 0..1 carry the row past either end.
            _transformContainer.localPosition = new Vector3(Mathf.LerpUnclamped(xMax, xMin, scrollX), 0, 50);
        }

        public void Dispose()
        {
            _carArmatures.ForEach((Armature armature) => { WorldClock.Clock.Remove(armature); });
        }

        private void InitValues()
        {
            _carsPositionsData = new Dictionary<string, Vector3>();
            _carsPositionsData[BoneAnimations.Names.BallCar] = MainMenuValues.BallCarPosition;
            _carsPositionsData[BoneAnimations.Names.Dragon] = MainMenuValues.DragonCarPosition;
            _carsPositionsData[BoneAnimations.Names.CaterpillarIn] = MainMenuValues.CaterpillarInCarPosition;
            _carsPositionsData[BoneAnimations.Names.PinkCar] = MainMenuValues.PinkCarCarPosition;
            _carsPositionsData[BoneAnimations.Names.Trailer] = MainMenuValues.TrailerCarPosition;
            _carsPositionsData[BoneAnimations.Names.Turtle] = MainMenuValues.TurtleCarPosition;
            xMax = -ViewValues.ViewWidthHalf;
            xMin = ViewValues.ViewWidthHalf - 60f;
        }

        private void CreateContainer()
        {
            var transformObj = new GameObject("CarsContainer");
            _transformContainer = transformObj.transform;
            _transformContainer.SetParent(_transformRoot);
        }

        private void AddCars()
        {
            for(int i = 0; i < _carsAssetNames.Length; i++)
            {
                GameObject transformObj = new GameObject("car_" + i.ToString() + "container");
                // Parented without keeping world position, so the local position set next is
                // relative to the container.
                transformObj.transform.SetParent(_transformContainer.transform, false);
                transformObj.transform.localPosition = _carsPositionsData[_carsAssetNames[i]];
                Armature armature = ViewUtil.CreateMeshedBoneAnimation(BoneAnimations.CarsDirectory + _carsAssetNames[i] + "/", _carsAssetNames[i], true);
                Vector2 position = armature.GetLocalBounds().size;
                armature.Display.UnityTransform.SetParent(transformObj.transform, false);
                // Cars from index 2 on are shifted left by half their bounds width, and their
                // CarItem gets a downward offset of half the height; the first two stay at their
                // holder's origin with a zero offset.
                armature.Display.UnityTransform.localPosition = new Vector3(i < 2 ? 0 : -position.x/2, 0, 0);
                _carArmatures.Add(armature);
                CarItem carItem = transformObj.AddComponent<CarItem>();
                carItem.Init(position, i < 2 ? Vector2.zero : new Vector2(0, -position.y/2), _carsAssetNames[i]);
            }
        }

        private void SetStartPosition()
        {
            _transformContainer.localPosition = new Vector3(xMax, 0, 50);
        }
    }
}
