/*
 * Lazily builds one shared Material per stencil shader and caches it. Each shader is looked up by
 * its name from ShaderNames the first time its property is read, and later reads return the same
 * instance.
 */
using UnityEngine;

namespace Velterel.Constants
{
	public static class Materials
	{
		private static Material onlyVerticesColorStencil;
		public static Material OnlyVerticesColorStencil
		{
			get
			{
				// Unity overloads == for its objects, so a material that has been destroyed also
				// compares equal to null here and is rebuilt on the next read.
				if (onlyVerticesColorStencil == null)
				{
					var shader = Shader.Find(ShaderNames.OnlyVerticesColorStencil);
					onlyVerticesColorStencil = new Material(shader);
				}

				return onlyVerticesColorStencil;
			}
		}

		private static Material onlyVerticesColorStencilInverse;
		public static Material OnlyVerticesColorStencilInverse
		{
			get
			{
				if (onlyVerticesColorStencilInverse == null)
				{
					var shader = Shader.Find(ShaderNames.OnlyVerticesColorStencilInverse);
					onlyVerticesColorStencilInverse = new Material(shader);
				}

				return onlyVerticesColorStencilInverse;
			}
		}

		private static Material stencilMask;
		public static Material StencilMask
		{
			get
			{
				if (stencilMask == null)
				{
					var shader = Shader.Find(ShaderNames.StencilMask);
					stencilMask = new Material(shader);
				}

				return stencilMask;
			}
		}
	}
}
