// Stand-in for UnityEngine.Material and Shader: plain objects named after their shader.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		public Material(Shader shader)
		{
			name = shader != null ? shader.name : "";
		}
	}

	public sealed class Shader : Object
	{
		private static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

		private Shader(string shaderName)
		{
			name = shaderName;
		}

		/// <summary>The shader of that name (the stand-in has every shader the game names).</summary>
		public static Shader Find(string name)
		{
			Shader shader;
			if (!s_shaders.TryGetValue(name, out shader) || shader == null)
			{
				shader = new Shader(name);
				s_shaders[name] = shader;
			}
			return shader;
		}
	}
}
