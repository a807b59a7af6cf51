using System;
using DG.Tweening;
using UnityEngine;
using Velterel.Constants;
using Velterel.View.Utils;
using Velterel.View.Components.BonusPanelConstants;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Materials;

namespace Velterel.View.Components
{
    /// <summary>
    /// The outro's progress meter of five slots. FadeIn shows the slots below the given index as
    /// filled; Play fills the slot at that index and then calls OnFinished.
    /// </summary>
    public class BonusPanel : MonoBehaviour
    {
        public Action OnFinished = () => { };

        private Mesh _slotsMesh;
        private Mesh _fillMesh;
        private GameObject _fill;

        /// <summary>
        /// index is zero-based: progress 5 shows as index 4, four filled slots and an empty one.
        /// </summary>
        public void FadeIn(int index)
        {
            var metaMesh = new MeshUtil.MetaMesh();
            for (var i = 0; i < BonusPanelValues.SlotsCount; i++)
            {
                MeshUtil.AddCircle(metaMesh, SlotCenter(i), BonusPanelValues.RadiusExternal, BonusPanelValues.ColorRing, 32);
                MeshUtil.AddCircle(metaMesh, SlotCenter(i), BonusPanelValues.RadiusInternal, i < index ? BonusPanelValues.ColorFilled : BonusPanelValues.ColorEmpty, 32);
            }
            _slotsMesh = MeshUtil.CreateMeshFrom(metaMesh);
            MeshUtil.ApplyMeshFor(_slotsMesh, gameObject, CustomMaterials.OnlyVerticesColorMaterial, false);

            var fillMetaMesh = new MeshUtil.MetaMesh();
            MeshUtil.AddCircle(fillMetaMesh, Vector2.zero, BonusPanelValues.RadiusInternal, BonusPanelValues.ColorFilled, 32);
            _fillMesh = MeshUtil.CreateMeshFrom(fillMetaMesh);
            _fill = new GameObject("Fill");
            _fill.transform.SetParent(transform, false);
            _fill.transform.localPosition = new Vector3(SlotCenter(index).x, SlotCenter(index).y, -0.1f);
            _fill.transform.localScale = Vector3.zero;
            MeshUtil.ApplyMeshFor(_fillMesh, _fill, CustomMaterials.OnlyVerticesColorMaterial, false);

            FadingUtil.FadeMeshAlpha(_slotsMesh, this, 0f, 1f, Config.FadingDuration);
        }

        /// <summary>
        /// With useExternalParticles the panel plays its own shine around the filled slot; Robots
        /// passes false because it draws its own splash.
        /// </summary>
        public void Play(bool useExternalParticles)
        {
            _fill.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
            {
                if (useExternalParticles)
                {
                    PlayShine();
                }
                else
                {
                    OnFinished();
                }
            });
        }

        /// <summary>
        /// Fades the whole meter out after delay seconds, then destroys it.
        /// </summary>
        public void FadeOutAndDestory(float delay)
        {
            FadingUtil.FadeMeshAlpha(_fillMesh, this, 1f, 0f, Config.FadingDuration, null, delay);
            FadingUtil.FadeMeshAlpha(_slotsMesh, this, 1f, 0f, Config.FadingDuration, () => Destroy(gameObject), delay);
        }

        /// <summary>
        /// A ring that grows out of the new slot and fades away before the panel reports back.
        /// </summary>
        private void PlayShine()
        {
            var metaMesh = new MeshUtil.MetaMesh();
            MeshUtil.AddRing(metaMesh, BonusPanelValues.RadiusInternal, BonusPanelValues.RadiusExternal, Color.white, 32);
            var shine = new GameObject("Shine");
            shine.transform.SetParent(_fill.transform, false);
            shine.transform.localPosition = new Vector3(0f, 0f, -0.1f);
            var mesh = MeshUtil.CreateMeshFrom(metaMesh);
            MeshUtil.ApplyMeshFor(mesh, shine, CustomMaterials.OnlyVerticesColorMaterial, false);
            shine.transform.DOScale(Vector3.one * 1.8f, 0.5f);
            FadingUtil.FadeMeshAlpha(mesh, this, 1f, 0f, 0.5f, () =>
            {
                Destroy(shine);
                OnFinished();
            });
        }

        /// <summary>
        /// Slot i shows progress i + 1; slot 4 is the top one, each lower slot is one diameter
        /// plus GapY further down.
        /// </summary>
        private static Vector2 SlotCenter(int i)
        {
            return new Vector2(ViewValues.ViewWidthHalf - BonusPanelValues.Offset.x,
                ViewValues.ViewHeightHalf - BonusPanelValues.Offset.y - (BonusPanelValues.SlotsCount - 1 - i) * (2 * BonusPanelValues.RadiusExternal + BonusPanelValues.GapY));
        }
    }
}
