/*
 * Draws an arbitrary Mesh as a UI graphic, scaling its vertices uniformly so the mesh bounds fit
 * inside the pixel-adjusted rect. Vertex colours are multiplied by the graphic colour, and
 * triangles are copied in groups of three indices.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Velterel.View.Components
{
    [ExecuteInEditMode]
    public class UIMesh : Graphic
    {
        [SerializeField]
        private Mesh _mesh;

        /// <summary>
        /// Only stores the mesh; nothing here marks the graphic dirty, so the new mesh appears on
        /// the next repopulation.
        /// </summary>
        public void SetMesh(Mesh mesh)
        {
            _mesh = mesh;
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            if (_mesh != null)
            {
                vh.Clear();
                var neededScale = GetNeededMeshScale();
                AddVertices(vh, _mesh.vertices, _mesh.colors32, neededScale);
                AddTriangles(vh, _mesh.triangles);
            }
        }

        private float GetNeededMeshScale()
        {
            var rect = GetPixelAdjustedRect();
            var rectSize = new Vector2(rect.width, rect.height);
            var meshSize = (Vector2)_mesh.bounds.size;
            var scaleX = rectSize.x / meshSize.x;
            var scaleY = rectSize.y / meshSize.y;

            // Takes the smaller axis ratio so both axes fit. For example, a 200x100 rect and a 4x1
            // mesh give ratios of 50 and 100, so the scale is 50.
            return (scaleX > scaleY) ? scaleY : scaleX;
        }

        /// <summary>
        /// Vertices without a matching entry in colors32, such as on a mesh with no vertex colours,
        /// use the graphic colour untinted.
        /// </summary>
        private void AddVertices(VertexHelper vh, Vector3[] vertices, Color32[] colors32, float neededScale)
        {            
            for (var i = 0; i < vertices.Length; i++)
            {
                vh.AddVert(neededScale * vertices[i], color * (i < colors32.Length ? (Color)colors32[i] : Color.white), Vector2.zero);
            }
        }

        private void AddTriangles(VertexHelper vh, int[] triangles)
        {           
            // Integer division drops any trailing one or two indices that do not form a full
            // triangle.
            for (var i = 0; i < triangles.Length / 3; i++)
            {
                vh.AddTriangle(triangles[i * 3], triangles[i * 3 + 1], triangles[i * 3 + 2]);
            }
        }
    }
}
