using Velterel.Constants;
using UnityEngine;

namespace Biz.cylaVik.DragonBones_v_ColoredMeshes.Materials
{
	public static class CustomMaterials
	{
		private static Material _onlyVerticesColorMaterial;

		/// <summary>
		/// Shared material drawing meshes in their vertex colours. Made on first use, and again if
		/// Unity has destroyed it.
		/// </summary>
		public static Material OnlyVerticesColorMaterial
		{
			get
			{
				if(_onlyVerticesColorMaterial == null)
				{
					_onlyVerticesColorMaterial = new Material(Shader.Find(ShaderNames.OnlyVerticesColor));
				}
				return _onlyVerticesColorMaterial;
			}
		}
	}
}
