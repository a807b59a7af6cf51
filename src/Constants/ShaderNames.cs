/*
 * Shader names looked up with Shader.Find. Each string must match the name a shader declares
 * exactly, and Materials reads three of them.
 */
namespace Velterel.Constants
{
	public static class ShaderNames
	{
		public static string OnlyVerticesColor = "cylaVik/Only Vertices Color";
		public static string TextureAndVerticesColor = "cylaVik/Texture And Vertices Color";
		public static string OnlyVerticesColorStencil = "cylaVik/Only Vertices Color Stencil";
		public static string OnlyVerticesColorStencilInverse = "cylaVik/Only Vertices Color Stencil Inverse";
		public static string StencilMask = "cylaVik/Stencil Mask";
	}
}
