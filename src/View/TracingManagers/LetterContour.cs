using Velterel.Constants;
using Velterel.View.TracingConstants;
using Velterel.View.Utils;
using UnityEngine;

namespace Velterel.View.TracingManagers
{
    /// <summary>
    /// Класс, отвечающий за работу с контуром буквы.
    /// </summary>
    public class LetterContour
    {
        private Transform _transformRoot;   //корневой трансформ
        private Mesh _mesh;   //меш контура буквы

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="root">Корневой трансформ</param>
        public LetterContour(Transform root)
        {
            _transformRoot = root;
            // The empty mesh is created once and reused; each Show rebuilds its contents.
            CreateBlankGameObjectAndMesh();
        }

        /// <summary>
        /// Показать букву.
        /// </summary>
        /// <param name="c">Буква</param>
        public void Show(char c)
        {
            // Letters always load in the VAG font, both for the mesh and for the ring and hole
            // data.
            var mesh = MeshUtil.LoadLetterMesh(c, LetterMeshValues.Font.VAG);
            var ringsHolesData = LetterMeshValues.GetRingsHolesDataFor(c, LetterMeshValues.Font.VAG);
            UpgradeContour(mesh, ringsHolesData);
        }

        #region PRIVATE METHODS

        /// <summary>
        /// Создать пустой game object с конутром.
        /// </summary>
        private void CreateBlankGameObjectAndMesh()
        {
            var goContour = new GameObject("Letter contour");
            goContour.transform.SetParent(_transformRoot, false);
            // The contour sits at LetterZ in front of or behind other layers according to that
            // constant.
            goContour.transform.localPosition = new Vector3(0, 0, TracingValues.LetterZ);
            goContour.transform.localScale = new Vector3(1, 1, 1);
            _mesh = new Mesh();
            MeshUtil.ApplyMeshFor(_mesh, goContour, Constants.Materials.OnlyVerticesColorStencilInverse);
        }

        /// <summary>
        /// Обновить контур.
        /// </summary>
        /// <param name="mesh">Меш буквы.</param>
        /// <param name="ringsHolesData">Данные колец и дыр.</param>
        private void UpgradeContour(Mesh mesh, LetterMeshValues.RingsHolesData ringsHolesData)
        {
            // Clearing first means showing a new letter replaces the previous contour instead of
            // adding to it.
            _mesh.Clear();
            var metaMesh = new MeshUtil.MetaMesh();
            // The contour is scaled by the letter scale multiplied by the extra scale.
            LetterViewUtil.AddContour(metaMesh, mesh, ringsHolesData, TracingValues.ColorContour, TracingValues.LetterThick, TracingValues.LetterScale * TracingValues.ExtraScale);
            MeshUtil.ApplyFor(_mesh, metaMesh);

        }


        #endregion
    }
}
